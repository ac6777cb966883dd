/*
 * Builds the birth star's planets from fixed per-index tables, creating each through
 * PlanetGen.CreatePlanet and drawing two seeds per planet from the given random generator.
 */

namespace GBCompat
{
    internal static partial class Upstream
    {
        public static class BirthStarPatches
        {
            // gives the birth star a fixed 5-planet layout
            public static void ModifyBirthStar(GalaxyData galaxy, StarData star, GameDesc gameDesc, DotNet35Random random)
            {
                star.planetCount = 5;
                // The array is sized from planetCount, and every table below is read at index i
                // for planet i, so each table must keep at least five entries.
                star.planets = new PlanetData[star.planetCount];
                int[][] veinGroups = new int[][]
                {
                    new int[] { 9 },
                    new int[] { 21 },
                    new int[] { 1 },
                    new int[] { 7 },
                    new int[] { 20 }
                };
                int[] scales = new int[] { 0, 0, 2, 2, 0 };
                int[] styles = new int[] { 1, 2, 1, 2, 3 };
                int[] themes = new int[] { 1, 2, 1, 2, 3 };
                for (int i = 0; i < 5; i++)
                {
                    // The orbit seed is drawn before the planet seed, planet by planet; reordering
                    // or adding a draw changes every later planet for the same game seed.
                    int orbitSeed = random.Next();
                    int seed = random.Next();
                    star.planets[i] = PlanetGen.CreatePlanet(
                        galaxy, star, gameDesc, veinGroups[i], i,
                        scales[i], styles[i], themes[i], i == 1, orbitSeed, seed);
                }
            }
        }
    }
}
