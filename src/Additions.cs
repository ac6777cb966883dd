/*
 * Harmony patches that adjust the game alongside GenesisBook. The loot filter update is rewritten
 * by Upstream.UILootFilterPatches.CurrentType, and an out-of-range hover is cleared. The sector
 * model's post-render is skipped until the player can build. The starmap instancing manager is
 * re-pointed, and grid positions are reassigned after JSON import. The methods share no state.
 */
using HarmonyLib;
using ProjectGenesis.Utils;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GBCompat
{
    static class Additions
    {
        const int DarkFogGravitonLensItem = 1211;
        const int DarkFogGravitonLensRecipe = 162;
        const int AccumulatorFull = 2207;

        [HarmonyPatch(typeof(UILootFilter), "_OnUpdate")]
        [HarmonyTranspiler]
        static IEnumerable<CodeInstruction> UILootFilter_OnUpdate_currentTypeField_Transpiler(IEnumerable<CodeInstruction> instructions) => Upstream.UILootFilterPatches.CurrentType(instructions);

        [HarmonyPatch(typeof(UILootFilter), "TestMouseIndex")]
        [HarmonyPostfix]
        static void UILootFilter_TestMouseIndex_Postfix(ref int ___hoveredIndex, ItemProto[] ___protoArray, Image ___selImage)
        {
            // An index at or past the array's length has no item, so the hover resets to -1 and
            // the highlight is moved and hidden.
            if (___protoArray != null && ___hoveredIndex >= ___protoArray.Length)
            {
                ___hoveredIndex = -1;
                ___selImage.rectTransform.anchoredPosition = new Vector2(-1f, 1f);
                ___selImage.gameObject.SetActive(false);
            }
        }

        [HarmonyPatch(typeof(SectorModel), "OnCameraPostRender")]
        [HarmonyPrefix]
        static bool SectorModel_OnCameraPostRender_Prefix()
        {
            Player player = GameMain.mainPlayer;
            // Returning false makes Harmony skip the original render until player, controller and
            // build action all exist.
            return player != null && player.controller != null && player.controller.actionBuild != null;
        }

        [HarmonyPatch(typeof(GameMain), "CreateStarmapGPUInstancing")]
        [HarmonyPostfix]
        static void GameMain_CreateStarmapGPUInstancing_Postfix()
        {
            // Points the sector model at the newly created starmap instancing manager.
            SectorModel model = GameMain.data?.spaceSector?.model;
            // A model with no manager yet is left without one.
            if (model != null && model.starmapgpuiManager != null)
            {
                model.starmapgpuiManager = GameMain.starmapgpuiManager;
            }
        }

        [HarmonyPatch(typeof(JsonDataUtils), "ImportJson")]
        [HarmonyPostfix]
        static void JsonDataUtils_ImportJson_Postfix(int[] tableID)
        {
            // For example, tableID[1] of 5 gives (5 - 4) * 1000 + 4717 = 5717 for both item and
            // recipe; the Exist checks skip absent entries.
            int dataIndex = (tableID[1] - 4) * 1000 + 4717;

            if (LDB.items.Exist(DarkFogGravitonLensItem))
            {
                LDB.items.Select(DarkFogGravitonLensItem).GridIndex = dataIndex;
            }
            if (LDB.recipes.Exist(DarkFogGravitonLensRecipe))
            {
                LDB.recipes.Select(DarkFogGravitonLensRecipe).GridIndex = dataIndex;
            }

            if (LDB.items.Exist(AccumulatorFull))
            {
                LDB.items.Select(AccumulatorFull).GridIndex = 2115;
            }
        }
    }
}
