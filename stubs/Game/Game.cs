/*
 * Stand-in for the game (assembly Assembly-CSharp), not rebuilt: the types and members the plugin
 * names. Each method that a transpiler edits does small real work, written so that its compiled
 * IL holds the instruction sequences the transpiler searches for, in the order it searches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GalaxyData
{
}

public class GameDesc
{
}

public class StarData
{
    public int planetCount;
    public PlanetData[] planets;
}

public class PlanetData
{
    public float radius;
    public int waterItemId;
    public Vector3 birthPoint;
    public PlanetRawData data;
    public VeinData[] veins;
    public int rejectedVeinSpots;

    // What PlanetGen.CreatePlanet was given.
    public StarData star;
    public int[] veinGroups;
    public int index;
    public int scale;
    public int style;
    public int theme;
    public bool flag;
    public int orbitSeed;
    public int seed;
}

public class PlanetRawData
{
    // The height of the ground at each x.
    public float[] heightData;

    public float QueryHeight(Vector3 vpos) => heightData[(int)vpos.x];
}

public struct VeinData
{
    public int type;
    public Vector3 pos;
    public int amount;
}

public class DotNet35Random
{
    readonly System.Random random;

    public DotNet35Random(int seed)
    {
        random = new System.Random(seed);
    }

    public int Next() => random.Next();
}

public static class PlanetGen
{
    public static PlanetData CreatePlanet(GalaxyData galaxy, StarData star, GameDesc gameDesc, int[] veinGroups, int index,
        int scale, int style, int theme, bool flag, int orbitSeed, int seed)
    {
        return new PlanetData
        {
            star = star, veinGroups = veinGroups, index = index, scale = scale, style = style,
            theme = theme, flag = flag, orbitSeed = orbitSeed, seed = seed
        };
    }
}

public class PlanetAlgorithm
{
    public PlanetData planet;

    // One candidate spot at x = type for each vein type; the accepted spots become the veins.
    public void GenerateVeins()
    {
        PlanetData planet = this.planet;
        PlanetRawData data = planet.data;
        List<VeinData> veins = new List<VeinData>();
        int rejected = 0;
        Vector3 birthOffset = planet.birthPoint;
        for (int type = 1; ; type++)
        {
            if (type >= 15)
            {
                break;
            }
            Vector3 pos = new Vector3(type, 0f, 0f);
            // Veins keep clear of the birth point, except oil.
            if (type != 7)
            {
                pos = pos + birthOffset;
            }
            float height = data.QueryHeight(pos);
            if (height < planet.radius - 4f)
            {
                // Too low for a vein.
                rejected++;
                continue;
            }
            int amount = 0;
            int groups = 3;
            // Oil comes as a single seep.
            if (type == 7)
            {
                groups = 1;
            }
            // Lowland spots trade a group for a richer amount.
            if (height <= planet.radius - 1f)
            {
                groups--;
                amount++;
            }
            if (planet.waterItemId != 0 && height < planet.radius)
            {
                // Under water.
                rejected++;
                continue;
            }
            veins.Add(new VeinData { type = type, pos = pos, amount = amount + groups * 100 });
        }
        planet.veins = veins.ToArray();
        planet.rejectedVeinSpots = rejected;
    }
}

public class PowerGeneratorComponent
{
    public int catalystPoint;

    public void GameTick_Gamma()
    {
        if (catalystPoint > 0)
        {
            catalystPoint--;
        }
    }
}

public class PrefabDesc
{
    public bool isStation;
    public bool isAssembler;
}

public class BuildPreview
{
    public bool connected;
}

public class BuildTool_Path
{
    public PrefabDesc handPrefabDesc;
    public int pathPointCount;
    public List<BuildPreview> buildPreviews = new List<BuildPreview>();

    // One preview a path point, chained to the next; stations need room, so they take every
    // third point and stand alone.
    public void DeterminePreviews()
    {
        PrefabDesc desc = handPrefabDesc;
        buildPreviews.Clear();
        int step = desc.isStation ? 3 : 1;
        for (int i = 0; i < pathPointCount; i += step)
        {
            buildPreviews.Add(new BuildPreview { connected = !desc.isStation });
        }
    }
}

public class Proto
{
    public int ID;
}

public class ItemProto : Proto
{
    public int GridIndex;
}

public class RecipeProto : Proto
{
    public int GridIndex;
}

public class ProtoSet<T> where T : Proto
{
    public T[] dataArray = new T[0];

    public bool Exist(int id) => Select(id) != null;

    public T Select(int id) => Array.Find(dataArray, proto => proto.ID == id);
}

public static class LDB
{
    public static ProtoSet<ItemProto> items = new ProtoSet<ItemProto>();
    public static ProtoSet<RecipeProto> recipes = new ProtoSet<RecipeProto>();
}

public class UIOptionWindow : MonoBehaviour
{
    public int revertedTab = -2;

    // Puts the game's options of tab idx, or of every tab for -1, back to their defaults.
    public void OnRevertButtonClick(int idx)
    {
        revertedTab = idx;
    }
}

public class GPUInstancingManager
{
}

public class PlayerAction_Build
{
    public int framesRendered;
}

public class PlayerController
{
    public PlayerAction_Build actionBuild;
}

public class Player
{
    public PlayerController controller;
}

public class SpaceSector
{
    public SectorModel model;
}

public class GameData
{
    public SpaceSector spaceSector;
}

public class SectorModel
{
    public GPUInstancingManager starmapgpuiManager;

    // Draws the player's build previews over the sector.
    public void OnCameraPostRender()
    {
        GameMain.mainPlayer.controller.actionBuild.framesRendered++;
    }
}

public class GameMain
{
    public static Player mainPlayer;
    public static GameData data;
    public static GPUInstancingManager starmapgpuiManager;

    public static void CreateStarmapGPUInstancing()
    {
        starmapgpuiManager = new GPUInstancingManager();
    }
}
