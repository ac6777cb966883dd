/*
 * Stand-in for the content mod (assembly ProjectGenesis), not rebuilt: its plugin class, which
 * applies its patch classes to the game when it starts, and each patch method that the plugin
 * redirects, with the same signature as the corrected copy in GBCompat.Upstream and a plain body:
 * a transpiler passes its instructions through unchanged, a prefix or postfix does nothing.
 */
using System.Collections.Generic;
using BepInEx;
using CommonAPI.Systems;
using HarmonyLib;

namespace ProjectGenesis
{
    [BepInPlugin(GUID, "GenesisBook", VERSION)]
    public class ProjectGenesis : BaseUnityPlugin
    {
        public const string GUID = "standin.genesisbook";
        public const string VERSION = "3.2.3";

        void Awake()
        {
            new Harmony(GUID).PatchAll(typeof(ProjectGenesis).Assembly);
        }
    }
}

namespace ProjectGenesis.Utils
{
    public static class JsonDataUtils
    {
        public static void ImportJson(int[] tableID)
        {
        }
    }
}

namespace ProjectGenesis.Patches
{
    [HarmonyPatch]
    public static class AddVeinPatches
    {
        [HarmonyPatch(typeof(PlanetAlgorithm), nameof(PlanetAlgorithm.GenerateVeins))]
        [HarmonyTranspiler]
        public static IEnumerable<CodeInstruction> PlanetAlgorithm_GenerateVeins_ResizeVeinList_Transpiler(IEnumerable<CodeInstruction> instructions) => instructions;

        [HarmonyPatch(typeof(PlanetAlgorithm), nameof(PlanetAlgorithm.GenerateVeins))]
        [HarmonyTranspiler]
        public static IEnumerable<CodeInstruction> PlanetAlgorithm_GenerateVeins_RemoveVeinPositionBias_Transpiler(IEnumerable<CodeInstruction> instructions) => instructions;

        [HarmonyPatch(typeof(PlanetAlgorithm), nameof(PlanetAlgorithm.GenerateVeins))]
        [HarmonyTranspiler]
        public static IEnumerable<CodeInstruction> PlanetAlgorithm_GenerateVeins_RemoveHeightLimit_Transpiler(IEnumerable<CodeInstruction> instructions) => instructions;
    }

    public static class BirthStarPatches
    {
        public static void ModifyBirthStar(GalaxyData galaxy, StarData star, GameDesc gameDesc, DotNet35Random random)
        {
        }
    }

    [HarmonyPatch]
    public static class GammaGeneratorPatches
    {
        [HarmonyPatch(typeof(PowerGeneratorComponent), nameof(PowerGeneratorComponent.GameTick_Gamma))]
        [HarmonyTranspiler]
        public static IEnumerable<CodeInstruction> PowerGeneratorComponent_GameTick_Gamma_Transpiler(IEnumerable<CodeInstruction> instructions) => instructions;
    }

    [HarmonyPatch]
    public static class MegaAssemblerPatches
    {
        [HarmonyPatch(typeof(BuildTool_Path), nameof(BuildTool_Path.DeterminePreviews))]
        [HarmonyTranspiler]
        public static IEnumerable<CodeInstruction> BuildTool_Path_DeterminePreviews_Transpiler(IEnumerable<CodeInstruction> instructions) => instructions;
    }

    [HarmonyPatch]
    public static class UILootFilterPatches
    {
        public static List<UITabButton> _tabs;

        [HarmonyPatch(typeof(UILootFilter), nameof(UILootFilter._OnCreate))]
        [HarmonyPostfix]
        public static void Create(UILootFilter __instance)
        {
        }

        [HarmonyPatch(typeof(UILootFilter), nameof(UILootFilter.OnTypeButtonClick))]
        [HarmonyPrefix]
        public static void OnTypeClicked_Prefix(int type)
        {
        }

        [HarmonyPatch(typeof(UILootFilter), nameof(UILootFilter.RefreshIcons))]
        [HarmonyTranspiler]
        public static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions) => instructions;

        [HarmonyPatch(typeof(UILootFilter), nameof(UILootFilter.TestMouseIndex))]
        [HarmonyTranspiler]
        public static IEnumerable<CodeInstruction> TestMouseIndex_Transpiler(IEnumerable<CodeInstruction> instructions) => instructions;

        [HarmonyPatch(typeof(UILootFilter), nameof(UILootFilter.OnBoxMouseDown))]
        [HarmonyTranspiler]
        public static IEnumerable<CodeInstruction> UILootFilter_OnBoxMouseDown_currentTypeField_Transpiler(IEnumerable<CodeInstruction> instructions) => instructions;

        [HarmonyPatch(typeof(UILootFilter), nameof(UILootFilter.SetMaterialProps))]
        [HarmonyTranspiler]
        public static IEnumerable<CodeInstruction> UILootFilter_SetMaterialProps_currentTypeField_Transpiler(IEnumerable<CodeInstruction> instructions) => instructions;

        [HarmonyPatch(typeof(UILootFilter), nameof(UILootFilter.RefreshIcons))]
        [HarmonyTranspiler]
        public static IEnumerable<CodeInstruction> UILootFilter_RefreshIcons_currentTypeField_Transpiler(IEnumerable<CodeInstruction> instructions) => instructions;

        [HarmonyPatch(typeof(UILootFilter), nameof(UILootFilter.RefreshWindow))]
        [HarmonyPostfix]
        public static void RefreshWindow_Postfix(UILootFilter __instance)
        {
        }

        [HarmonyPatch(typeof(UILootFilter), nameof(UILootFilter.SetMaterialProps))]
        [HarmonyTranspiler]
        public static IEnumerable<CodeInstruction> UILootFilter_SetMaterialProps_Transpiler(IEnumerable<CodeInstruction> instructions) => instructions;
    }

    [HarmonyPatch]
    public static class UIOptionWindowPatches
    {
        // The mod's one option on the option window's tab 4.
        public const bool OptionDefault = false;
        public static bool Option = OptionDefault;

        [HarmonyPatch(typeof(UIOptionWindow), nameof(UIOptionWindow.OnRevertButtonClick))]
        [HarmonyPostfix]
        public static void UIOptionWindow_OnRevertButtonClick_Postfix(int idx)
        {
        }

        public static void Reset()
        {
            Option = OptionDefault;
        }
    }
}
