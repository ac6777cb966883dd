/*
 * The option revert, the sector model render, the starmap instancing and the JSON grid indexes,
 * through the game and content mod stand-ins as the plugin patched them.
 */
using ProjectGenesis.Patches;
using ProjectGenesis.Utils;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests in one xUnit collection run one after another, which these need because they set static
/// state such as GameMain.mainPlayer, GameMain.data and the LDB tables.
/// </summary>
[Collection(nameof(Started))]
public class GameStateTests
{
    [Fact]
    public void RevertingTab4OrAllResetsTheModOptions()
    {
        // Option is set to true before each case, so the assert shows whether the revert put it
        // back to its false default: tabs 4 and -1 must reset it, tab 2 must leave it.
        foreach ((int idx, bool reset) in new[] { (4, true), (-1, true), (2, false) })
        {
            UIOptionWindowPatches.Option = true;
            new GameObject("options").AddComponent<UIOptionWindow>().OnRevertButtonClick(idx);
            Assert.Equal(!reset, UIOptionWindowPatches.Option);
        }
    }

    [Fact]
    public void SectorRenderIsSkippedWithoutABuildAction()
    {
        SectorModel model = new SectorModel();
        foreach (Player player in new[] { null, new Player(), new Player { controller = new PlayerController() } })
        {
            GameMain.mainPlayer = player;
            model.OnCameraPostRender();
        }
        PlayerAction_Build build = new PlayerAction_Build();
        GameMain.mainPlayer = new Player { controller = new PlayerController { actionBuild = build } };
        model.OnCameraPostRender();
        Assert.Equal(1, build.framesRendered);
    }

    [Fact]
    public void SectorModelFollowsANewStarmapManagerOnlyIfItHadOne()
    {
        SectorModel had = new SectorModel { starmapgpuiManager = new GPUInstancingManager() };
        GameMain.data = new GameData { spaceSector = new SpaceSector { model = had } };
        GameMain.CreateStarmapGPUInstancing();
        Assert.Same(GameMain.starmapgpuiManager, had.starmapgpuiManager);
        SectorModel none = new SectorModel();
        GameMain.data = new GameData { spaceSector = new SpaceSector { model = none } };
        GameMain.CreateStarmapGPUInstancing();
        Assert.Null(none.starmapgpuiManager);
    }

    [Fact]
    public void ImportJsonSetsGridIndexesOfPresentIds()
    {
        LDB.items.dataArray = new[] { new ItemProto { ID = 1211 }, new ItemProto { ID = 2207 } };
        LDB.recipes.dataArray = new[] { new RecipeProto { ID = 162 } };
        JsonDataUtils.ImportJson(new[] { 0, 5 });
        Assert.Equal((5717, 2115, 5717), (LDB.items.Select(1211).GridIndex, LDB.items.Select(2207).GridIndex, LDB.recipes.Select(162).GridIndex));
        // With no protos present, the same import must still finish without throwing.
        LDB.items.dataArray = new ItemProto[0];
        LDB.recipes.dataArray = new RecipeProto[0];
        JsonDataUtils.ImportJson(new[] { 0, 5 });
    }
}
