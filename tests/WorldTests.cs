/*
 * World generation and building, through the game stand-in's methods as the content mod patched
 * them with the corrected transpilers.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks world generation and building through the game methods as patched by the content mod's
/// corrected transpilers. It belongs to the Started collection, whose fixture runs Program.Main
/// once before any test.
/// </summary>
[Collection(nameof(Started))]
public class WorldTests
{
    [Fact]
    public void VeinsGetAllTypesNoBiasAndNoHeightLimitButForOil()
    {
        PlanetData planet = new PlanetData
        {
            radius = 200f,
            waterItemId = 1000,
            birthPoint = new Vector3(0f, 0f, 5f),
            data = new PlanetRawData { heightData = Enumerable.Repeat(201f, 21).ToArray() }
        };
        // Heights at indexes 3, 5 and 7 fall below the 200 radius; 5 is only half a unit under.
        planet.data.heightData[3] = 150f;
        planet.data.heightData[7] = 150f;
        planet.data.heightData[5] = 199.5f;
        new PlanetAlgorithm { planet = planet }.GenerateVeins();
        // Only type 7 is dropped, so types 3 and 5 survive despite their low heights.
        Assert.Equal(Enumerable.Range(1, 20).Where(type => type != 7), planet.veins.Select(vein => vein.type));
        // Each vein sits at (type, 0, 0), whatever the birth point.
        Assert.All(planet.veins, vein => Assert.Equal((vein.type, 0f, 0f), (vein.pos.x, vein.pos.y, vein.pos.z)));
    }

    [Fact]
    public void BirthStarGetsFiveTabledPlanets()
    {
        StarData star = new StarData();
        ProjectGenesis.Patches.BirthStarPatches.ModifyBirthStar(new GalaxyData(), star, new GameDesc(), new DotNet35Random(42));
        Assert.Equal(5, star.planetCount);
        // Each tuple lists one planet's single vein group, then its scale, style, theme and flag,
        // in planet order.
        Assert.Equal(
            new[] { (9, 0, 1, 1, false), (21, 0, 2, 2, true), (1, 2, 1, 1, false), (7, 2, 2, 2, false), (20, 0, 3, 3, false) },
            star.planets.Select(planet => (planet.veinGroups.Single(), planet.scale, planet.style, planet.theme, planet.flag)));
        Assert.Equal(Enumerable.Range(0, 5), star.planets.Select(planet => planet.index));
        Assert.All(star.planets, planet => Assert.Same(star, planet.star));
        Random random = new Random(42);
        // The seeds are the first ten System.Random values for seed 42, read per planet with
        // orbitSeed before seed.
        Assert.Equal(Enumerable.Range(0, 10).Select(_ => random.Next()), star.planets.SelectMany(planet => new[] { planet.orbitSeed, planet.seed }));
    }

    [Fact]
    public void GammaTickTakesTenCatalystPoints()
    {
        PowerGeneratorComponent generator = new PowerGeneratorComponent { catalystPoint = 3600 };
        generator.GameTick_Gamma();
        // One tick takes 10 points: 3600 becomes 3590.
        Assert.Equal(3590, generator.catalystPoint);
    }

    [Fact]
    public void AssemblerPathIsTreatedAsStation()
    {
        BuildTool_Path tool = new BuildTool_Path { handPrefabDesc = new PrefabDesc { isAssembler = true }, pathPointCount = 7 };
        tool.DeterminePreviews();
        // Seven path points with an assembler in hand yield three previews, none of them
        // connected.
        Assert.Equal(3, tool.buildPreviews.Count);
        Assert.All(tool.buildPreviews, preview => Assert.False(preview.connected));
    }
}
