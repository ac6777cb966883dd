/*
 * Edits the IL of GenerateVeins through three independent transpilers: one raises the vein type
 * loop bound, one makes a Vector3 offset of vein positions always skipped, and one sends veins
 * past a height check and a water check. Each finds a fixed pattern with CodeMatcher, edits it in
 * place and throws InvalidOperationException when the pattern is absent, so a changed game method
 * stops the patch instead of being edited in the wrong place.
 */
using HarmonyLib;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using UnityEngine;

namespace GBCompat
{
    internal static partial class Upstream
    {
        /// <summary>
        /// An sbyte because it becomes the one-byte operand of an ldc.i4.s, so it must stay within
        /// -128 to 127.
        /// </summary>
        private const sbyte VeinTypeCount = 21;

        public static class AddVeinPatches
        {
            public static IEnumerable<CodeInstruction> PlanetAlgorithm_GenerateVeins_ResizeVeinList_Transpiler(IEnumerable<CodeInstruction> instructions)
            {
                CodeMatcher matcher = new CodeMatcher(instructions);

                matcher.MatchForward(
                    false,
                    new CodeMatch(OpCodes.Ldc_I4_S, (sbyte)15),
                    Op.Bge);
                if (matcher.IsInvalid) throw new System.InvalidOperationException("GenerateVeins: vein type loop limit 15 not found");

                // Only the operand changes, so the opcode and any labels on it stay: a bound of 15
                // becomes 21.
                matcher.SetOperandAndAdvance(VeinTypeCount);

                return matcher.InstructionEnumeration();
            }

            public static IEnumerable<CodeInstruction> PlanetAlgorithm_GenerateVeins_RemoveVeinPositionBias_Transpiler(IEnumerable<CodeInstruction> instructions)
            {
                CodeMatcher matcher = new CodeMatcher(instructions);

                matcher.MatchForward(
                    false,
                    new CodeMatch(OpCodes.Ldloc_S),
                    new CodeMatch(OpCodes.Ldc_I4_7),
                    Op.Beq,
                    new CodeMatch(OpCodes.Ldloc_S),
                    new CodeMatch(OpCodes.Ldloc_S),
                    new CodeMatch(OpCodes.Call, AccessTools.Method(typeof(Vector3), "op_Addition")));
                if (matcher.IsInvalid) throw new System.InvalidOperationException("GenerateVeins: birthPoint bias check not found");

                // The load and the 7 must both become nops, since an unconditional br pops nothing
                // and a leftover value would unbalance the stack; the branch keeps its target, so
                // the addition is always skipped. Nops rather than removal keep any labels on
                // those instructions valid.
                matcher
                    .SetAndAdvance(OpCodes.Nop, null)
                    .SetAndAdvance(OpCodes.Nop, null)
                    .SetOpcodeAndAdvance(OpCodes.Br);

                return matcher.InstructionEnumeration();
            }

            public static IEnumerable<CodeInstruction> PlanetAlgorithm_GenerateVeins_RemoveHeightLimit_Transpiler(IEnumerable<CodeInstruction> instructions)
            {
                CodeMatcher matcher = new CodeMatcher(instructions);

                matcher.MatchForward(
                    true,
                    new CodeMatch(OpCodes.Callvirt, AccessTools.Method(typeof(PlanetRawData), nameof(PlanetRawData.QueryHeight))),
                    new CodeMatch(ci => ci.IsStloc()));
                if (matcher.IsInvalid) throw new System.InvalidOperationException("GenerateVeins: QueryHeight store not found");

                // jump target: the "num3 = 0" block
                CodeMatcher tooCloseLabel = matcher.Clone();
                tooCloseLabel.MatchForward(
                    false,
                    new CodeMatch(OpCodes.Ldc_I4_0),
                    new CodeMatch(OpCodes.Stloc_S));
                // The inserted branches reuse a label already on the ldc.i4.0, so the match fails
                // unless an existing branch targets it.
                if (tooCloseLabel.IsInvalid || tooCloseLabel.Labels.Count == 0) throw new System.InvalidOperationException("GenerateVeins: tooClose label not found");
                Label label = tooCloseLabel.Labels.First();

                // look further on for the while-loop condition
                CodeMatcher whileCond = tooCloseLabel;
                // whileCond is tooCloseLabel itself, not a clone, so this search moves it too;
                // that is harmless because the label was already read. Whether it matches decides
                // which branch is inserted below.
                whileCond.MatchForward(
                    false,
                    new CodeMatch(OpCodes.Ldfld, AccessTools.Field(typeof(PlanetData), nameof(PlanetData.radius))),
                    new CodeMatch(OpCodes.Ldc_R4, 1.0f),
                    Op.Sub,
                    Op.BgtUn,
                    new CodeMatch(OpCodes.Ldloc_S),
                    new CodeMatch(OpCodes.Ldc_I4_1),
                    Op.Sub,
                    new CodeMatch(OpCodes.Stloc_S),
                    new CodeMatch(OpCodes.Ldloc_S),
                    new CodeMatch(OpCodes.Ldc_I4_1),
                    Op.Add,
                    new CodeMatch(OpCodes.Stloc_S));

                matcher.Advance(1); // step past the stloc

                // branch to the label unless the vein type is 7
                if (whileCond.IsValid)
                {
                    // Searching a clone leaves matcher at the insertion point; the first local
                    // load followed by 7 is copied, opcode and operand, so the inserted test reads
                    // that same local.
                    CodeMatcher veinType = matcher.Clone().MatchForward(false, Op.LdLoc, new CodeMatch(OpCodes.Ldc_I4_7), Op.BneUn);
                    if (veinType.IsInvalid) throw new System.InvalidOperationException("GenerateVeins: eVeinType load not found");
                    CodeInstruction vt = veinType.Instruction;
                    // Placed after the height store, so that value is still saved: a value of 3
                    // jumps to the labelled block, while 7 falls through to the original checks.
                    matcher.InsertAndAdvance(
                        new CodeInstruction(vt.opcode, vt.operand),
                        new CodeInstruction(OpCodes.Ldc_I4_7),
                        new CodeInstruction(OpCodes.Bne_Un, label));
                }
                else
                {
                    // Without the loop pattern, every vein jumps to the labelled block.
                    matcher.InsertAndAdvance(new CodeInstruction(OpCodes.Br, label));
                }

                matcher.MatchForward(
                    true,
                    new CodeMatch(OpCodes.Ldfld, AccessTools.Field(typeof(PlanetData), nameof(PlanetData.waterItemId))),
                    Op.BrFalse);
                if (matcher.IsInvalid) throw new System.InvalidOperationException("GenerateVeins: waterItemId check not found");
                // The inserted pop takes the waterItemId value that the conditional branch would
                // have consumed, and the branch becomes br, so the jump is taken whatever the
                // water id is.
                matcher
                    .InsertAndAdvance(
                        new CodeInstruction(OpCodes.Pop))
                    .SetOpcodeAndAdvance(OpCodes.Br);

                return matcher.InstructionEnumeration();
            }

        }
    }
}
