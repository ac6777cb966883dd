/*
 * Stand-in for the four HarmonyX members the plugin calls that Lib.Harmony lacks, as extension
 * members handing on to Lib.Harmony, which does all the real work.
 */
namespace HarmonyLib
{
    public static class HarmonyXExtensions
    {
        extension(CodeMatcher matcher)
        {
            public CodeMatcher MatchForward(bool useEnd, params CodeMatch[] matches) =>
                useEnd ? matcher.MatchEndForward(matches) : matcher.MatchStartForward(matches);
        }

        extension(Transpilers)
        {
            public static CodeInstruction EmitDelegate<T>(T action) where T : System.Delegate => CodeInstruction.CallClosure(action);
        }

        extension(Harmony harmony)
        {
            public void UnpatchSelf() => harmony.UnpatchAll(harmony.Id);

            // Applies the method-level [HarmonyPatch] attributes of one class.
            public void PatchAll(System.Type type) => harmony.CreateClassProcessor(type).Patch();
        }
    }
}
