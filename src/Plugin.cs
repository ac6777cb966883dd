using BepInEx;
using BepInEx.Logging;
using System;
using System.Reflection;

namespace GBCompat
{
    [BepInPlugin(Guid, "NorviMex", Version)]
    public class Plugin : BaseUnityPlugin
    {
        public const string Guid = "aaa.bug.dsp.gbcompat";
        public const string Version = "1.0.2";

        internal static ManualLogSource Log;

        void Awake()
        {
            Log = Logger;
            // GenesisBook patches during its own load. Depending on the start order of the two
            // plugins it may already be applied, and missing its patches rather than replacing the
            // defects would be silent.
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // In that case the handler is never subscribed, so Fixes.Apply never runs in this
                // session.
                if (IsGenesisBook(assembly))
                {
                    Log.LogError("GenesisBook was loaded before NorviMex, so its patches are already in place; nothing changed");
                    return;
                }
            }
            AppDomain.CurrentDomain.AssemblyLoad += OnAssemblyLoad;
        }

        static void OnAssemblyLoad(object sender, AssemblyLoadEventArgs e)
        {
            if (!IsGenesisBook(e.LoadedAssembly))
            {
                return;
            }
            // This runs before GenesisBook's own patch points are collected, which lets them be
            // redirected to corrected versions instead of patched over them.
            AppDomain.CurrentDomain.AssemblyLoad -= OnAssemblyLoad;
            Fixes.Apply(e.LoadedAssembly);
        }

        /// <summary>
        /// Identified by simple assembly name only, whatever its version.
        /// </summary>
        static bool IsGenesisBook(Assembly assembly) => assembly.GetName().Name == "ProjectGenesis";
    }
}
