/*
 * CodeMatch helpers for Harmony transpilers that accept both the long and short form of a branch
 * opcode, so a match holds whichever encoding the IL uses. Each property builds a new matcher on
 * every access.
 */
using HarmonyLib;
using System.Linq;
using System.Reflection.Emit;

namespace GBCompat
{
    // Instruction-match helpers.
    static class Op
    {
        static CodeMatch Any(params OpCode[] codes) => new CodeMatch(inst => codes.Contains(inst.opcode));

        internal static CodeMatch Br => Any(OpCodes.Br, OpCodes.Br_S);
        internal static CodeMatch BrTrue => Any(OpCodes.Brtrue, OpCodes.Brtrue_S);
        internal static CodeMatch BrFalse => Any(OpCodes.Brfalse, OpCodes.Brfalse_S);
        internal static CodeMatch Beq => Any(OpCodes.Beq, OpCodes.Beq_S);
        internal static CodeMatch BneUn => Any(OpCodes.Bne_Un, OpCodes.Bne_Un_S);
        internal static CodeMatch Bge => Any(OpCodes.Bge, OpCodes.Bge_S);
        internal static CodeMatch BgtUn => Any(OpCodes.Bgt_Un, OpCodes.Bgt_Un_S);
        internal static CodeMatch Add => Any(OpCodes.Add);
        internal static CodeMatch Sub => Any(OpCodes.Sub);
        /// <summary>
        /// IsLdloc covers every local-load form rather than one opcode.
        /// </summary>
        internal static CodeMatch LdLoc => new CodeMatch(inst => inst.IsLdloc());
    }
}
