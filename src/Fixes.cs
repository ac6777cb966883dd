using HarmonyLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace GBCompat
{
    static class Fixes
    {
        // The GenesisBook build these fixes are for. Anything else is left untouched.
        internal const string For = "3.2.3";

        internal static void Apply(Assembly genesis)
        {
            // A missing type or field yields null, which never equals For, so that case also
            // patches nothing.
            string version = genesis.GetType("ProjectGenesis.ProjectGenesis")?.GetField("VERSION")?.GetValue(null) as string;
            if (version != For)
            {
                Plugin.Log.LogInfo($"GenesisBook {version} is not {For}, nothing patched");
                return;
            }

            Harmony harmony = new Harmony(Plugin.Guid);
            try
            {
                // Any mismatch in RedirectAll throws, so the catch below undoes everything patched
                // so far.
                int redirected = RedirectAll(harmony, genesis, typeof(Upstream));
                harmony.PatchAll(typeof(Additions));
                // Set only once both steps have succeeded, so a failed install leaves Replaced at
                // -1.
                Replaced = redirected;
                Plugin.Log.LogInfo($"GenesisBook {version}: {redirected} patch methods replaced with their corrected versions");
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError($"GenesisBook {version} could not be patched, it is left as it is. {ex}");
                try
                {
                    harmony.UnpatchSelf();
                }
                catch (Exception removal)
                {
                    Plugin.Log.LogError($"Removing the partial patches failed: {removal.Message}");
                }
                // Cleared after unpatching so no entry outlives its patch.
                Redirects.Clear();
            }
        }

        // Make every method of Upstream, a copy of the GenesisBook class with the same name, run in
        // its place wherever GenesisBook registered the class of that name.
        internal static int RedirectAll(Harmony harmony, Assembly genesis, Type replacements)
        {
            int count = 0;
            foreach (Type replacing in replacements.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
            {
                // A replacement class with no GenesisBook counterpart aborts the whole install.
                Type target = genesis.GetType("ProjectGenesis.Patches." + replacing.Name)
                    ?? throw new TypeLoadException("ProjectGenesis.Patches." + replacing.Name);

                foreach (MethodInfo patch in replacing.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
                {
                    Type[] parameterTypes = patch.GetParameters().Select(p => p.ParameterType).ToArray();
                    // Matched by name and exact parameter types. DeclaredOnly keeps inherited
                    // methods out on both sides.
                    MethodInfo original = AccessTools.DeclaredMethod(target, patch.Name, parameterTypes);
                    // The original must be static with the same return type, because
                    // CallReplacement forwards the arguments unshifted and returns the
                    // replacement's value as its own.
                    if (original == null || !original.IsStatic || original.ReturnType != patch.ReturnType)
                    {
                        throw new MissingMethodException(target.FullName, patch.Name);
                    }
                    // Must be stored before Patch, since Harmony runs CallReplacement during Patch
                    // and it looks the original up here.
                    Redirects[original] = patch;
                    harmony.Patch(original, transpiler: new HarmonyMethod(typeof(Fixes), nameof(CallReplacement)));
                    count++;
                }
            }
            return count;
        }

        // Forwards the original's arguments to the replacement and returns its result. Harmony
        // needs the instructions parameter of a transpiler, though it is not used here.
        static IEnumerable<CodeInstruction> CallReplacement(IEnumerable<CodeInstruction> instructions, MethodBase original)
        {
            MethodInfo replacement = Redirects[original];
            for (int i = 0; i < replacement.GetParameters().Length; i++)
            {
                // Argument i of the original becomes argument i of the replacement. The original
                // body is discarded entirely.
                yield return new CodeInstruction(OpCodes.Ldarg_S, (byte)i);
            }
            yield return new CodeInstruction(OpCodes.Call, replacement);
            yield return new CodeInstruction(OpCodes.Ret);
        }

        static readonly Dictionary<MethodBase, MethodInfo> Redirects = new Dictionary<MethodBase, MethodInfo>();

        // How many methods were replaced when the compatibility was installed; -1 means it was not.
        internal static int Replaced = -1;
    }
}
