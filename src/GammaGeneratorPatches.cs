/*
 * Makes generator catalyst drain faster: a transpiler over the gamma generator tick finds the
 * catalystPoint load followed by ldc.i4.1 and sub, and replaces only the pushed 1.
 */
using HarmonyLib;
using System.Collections.Generic;
using System.Reflection.Emit;

namespace GBCompat
{
    internal static partial class Upstream
    {
        public static class GammaGeneratorPatches
        {
            public static IEnumerable<CodeInstruction> PowerGeneratorComponent_GameTick_Gamma_Transpiler(IEnumerable<CodeInstruction> instructions)
            {
                CodeMatcher matcher = new(instructions);

                matcher.MatchForward(
                    false,
                    new CodeMatch(OpCodes.Ldfld, AccessTools.Field(typeof(PowerGeneratorComponent), nameof(PowerGeneratorComponent.catalystPoint))),
                    new CodeMatch(OpCodes.Ldc_I4_1),
                    new CodeMatch(OpCodes.Sub));
                if (matcher.IsInvalid) throw new System.InvalidOperationException("GameTick_Gamma: catalystPoint decrement not found");

                // Advance(1) moves onto the ldc.i4.1, which becomes ldc.i4.s 10, so each decrement
                // subtracts 10: 3600 points drop to 3590 instead of 3599.
                matcher
                    .Advance(1)
                    .SetAndAdvance(OpCodes.Ldc_I4_S, (sbyte)10);

                return matcher.InstructionEnumeration();
            }

        }
    }
}
