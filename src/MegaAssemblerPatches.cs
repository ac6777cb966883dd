/*
 * Lets assemblers pass the station checks in BuildTool_Path.DeterminePreviews: a transpiler finds
 * the first two reads of PrefabDesc.isStation and ORs in isAssembler from the same desc.
 */
using HarmonyLib;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;

namespace GBCompat
{
    internal static partial class Upstream
    {
        public static class MegaAssemblerPatches
        {
            public static IEnumerable<CodeInstruction> BuildTool_Path_DeterminePreviews_Transpiler(IEnumerable<CodeInstruction> instructions)
            {
                FieldInfo isStation = AccessTools.Field(typeof(PrefabDesc), nameof(PrefabDesc.isStation));
                FieldInfo isAssembler = AccessTools.Field(typeof(PrefabDesc), nameof(PrefabDesc.isAssembler));

                CodeMatcher matcher = new(instructions);

                for (int i = 0; i < 2; i++)
                {
                    matcher.MatchForward(
                        false,
                        Op.LdLoc,
                        new CodeMatch(OpCodes.Ldfld, isStation));
                    if (matcher.IsInvalid) throw new System.InvalidOperationException("BuildTool_Path.DeterminePreviews: isStation load " + (i + 1) + " not found");

                    // The desc load is copied, opcode and operand, and Advance(2) steps past the
                    // load and ldfld before inserting, so the stack holds isStation | isAssembler:
                    // false with true gives true. The second search starts after the inserted
                    // code, so it finds the next read and not the same one.
                    CodeInstruction load = matcher.Instruction;
                    matcher
                        .Advance(2)
                        .InsertAndAdvance(
                            new CodeInstruction(load.opcode, load.operand), // could be ldloc or ldloc.s
                            new CodeInstruction(OpCodes.Ldfld, isAssembler),
                            new CodeInstruction(OpCodes.Or));
                }

                return matcher.InstructionEnumeration();
            }

        }
    }
}
