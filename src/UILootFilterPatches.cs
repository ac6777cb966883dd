/*
 * Adapts the loot filter window to the tabs registered with CommonAPI's TabSystem, with tab index
 * 2 treated as the drop page. Create makes one button per registered tab and keeps them in a list
 * shared with the content mod's own loot filter patches, which RefreshWindow_Postfix later shows
 * or hides. The transpilers rewrite IL so that row and column counts are 14 on the drop tab and 17
 * elsewhere, range tests on currentType become equality tests against 2, and the icon page comes
 * from GetPickPage. OnTypeClicked_Prefix keeps showAll in step with the clicked tab.
 */
using HarmonyLib;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using CommonAPI.Systems;
using UnityEngine;

namespace GBCompat
{
    internal static partial class Upstream
    {
        public static class UILootFilterPatches
        {
            /// <summary>
            /// Cached so that CurrentType and PickPage can match ldfld currentType instructions.
            /// </summary>
            private static readonly FieldInfo currentTypeField =
                AccessTools.Field(typeof(UILootFilter), nameof(UILootFilter.currentType));

            private const int DropType = 2;

            // Tabs is shared with ProjectGenesis.Patches.UILootFilterPatches
            private static List<UITabButton> Tabs { get => ProjectGenesis.Patches.UILootFilterPatches._tabs; set => ProjectGenesis.Patches.UILootFilterPatches._tabs = value; }

            public static void Create(UILootFilter __instance)
            {
                TabData[] tabDatas = TabSystem.GetAllTabs();
                // A fresh list on each call, so buttons from an earlier call are no longer tracked
                // here.
                Tabs = new List<UITabButton>();
                // Starting at DropType keeps the selected-only button past index 2 even with no
                // tabs; tabs at indexes 1 to 4 give 4 and an x of 5 * 70 - 54 = 296.
                int maxTabIndex = DropType;

                if (tabDatas != null)
                {
                    foreach (TabData tabData in tabDatas)
                    {
                        if (tabData == null) continue;
                        if (tabData.tabIndex > maxTabIndex) maxTabIndex = tabData.tabIndex;

                        // Parented to filterTrans without keeping the world position, so the
                        // anchored position is local: index 3 lands at x = 3 * 70 - 54 = 156.
                        GameObject tabObj = Object.Instantiate(TabSystem.GetTabPrefab(), __instance.filterTrans, false);
                        ((RectTransform)tabObj.transform).anchoredPosition = new Vector2(tabData.tabIndex * 70 - 54, -72f);
                        UITabButton filterButton = tabObj.GetComponent<UITabButton>();
                        Sprite icon = Resources.Load<Sprite>(tabData.tabIconPath);
                        // Clicks call the window's own OnTypeButtonClick with the tab index as the
                        // type, which is the value the prefix and the transpilers compare with
                        // DropType.
                        filterButton.Init(icon, tabData.tabName, tabData.tabIndex, __instance.OnTypeButtonClick);
                        Tabs.Add(filterButton);
                    }
                }

                // the "selected only" tab sits right after the last tab
                __instance.typeButton3.transform.localPosition = new Vector3((maxTabIndex + 1) * 70 - 54, -40f, 0f);
            }

            /// <summary>
            /// As a prefix it runs before the click handler, so that handler already sees showAll
            /// true for type 2 and false for any other type.
            /// </summary>
            public static void OnTypeClicked_Prefix(int type)
            {
                UILootFilter.showAll = type == DropType;
            }

            // row length is 14 on the drop tab and 17 elsewhere
            private static IEnumerable<CodeInstruction> RowLength(IEnumerable<CodeInstruction> instructions, int times)
            {
                CodeMatcher matcher = new CodeMatcher(instructions);

                // row length 14
                for (int i = 0; i < times; i++)
                {
                    matcher.MatchForward(
                        false,
                        new CodeMatch(OpCodes.Ldc_I4_S, (sbyte)14));
                    if (matcher.IsInvalid) throw new System.InvalidOperationException("UILootFilter RowLength: expected 14 #" + (i + 1));

                    List<Label> labels = new List<Label>(matcher.Labels);
                    matcher.Labels.Clear();
                    matcher
                        .InsertAndAdvance(
                            new CodeInstruction(OpCodes.Ldarg_0).WithLabels(labels))
                        .SetInstructionAndAdvance(Transpilers.EmitDelegate<System.Func<UILootFilter, int>>(filter => filter.currentType == DropType ? 14 : 17));
                }

                return matcher.InstructionEnumeration();
            }

            public static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
            {
                // Expects at least two 14 constants in the patched method;
                // TestMouseIndex_Transpiler expects four.
                return RowLength(instructions, 2);
            }

            public static IEnumerable<CodeInstruction> TestMouseIndex_Transpiler(IEnumerable<CodeInstruction> instructions)
            {
                return RowLength(instructions, 4);
            }

            public static IEnumerable<CodeInstruction> UILootFilter_OnBoxMouseDown_currentTypeField_Transpiler(IEnumerable<CodeInstruction> instructions)
            {
                return CurrentType(instructions);
            }

            public static IEnumerable<CodeInstruction> UILootFilter_SetMaterialProps_currentTypeField_Transpiler(IEnumerable<CodeInstruction> instructions)
            {
                return CurrentType(instructions);
            }

            public static IEnumerable<CodeInstruction> UILootFilter_RefreshIcons_currentTypeField_Transpiler(IEnumerable<CodeInstruction> instructions)
            {
                return PickPage(CurrentType(instructions));
            }

            // turns "currentType < 2" into "!= 2" and "currentType >= 2" into "== 2"
            internal static IEnumerable<CodeInstruction> CurrentType(IEnumerable<CodeInstruction> instructions)
            {
                // The match ends on the branch; blt becomes bne.un and bge becomes beq, and short
                // forms stay short so their one-byte offsets still fit. With currentType 3, blt
                // did not jump because 3 < 2 is false, while bne.un jumps because 3 != 2, so tabs
                // above 2 now take the same path as 0 and 1. Only a missing first match throws,
                // and the loop ends when no further match exists.
                CodeMatcher matcher = new CodeMatcher(instructions);

                CodeMatch[] pattern = new CodeMatch[]
                {
                    new CodeMatch(OpCodes.Ldarg_0),
                    new CodeMatch(OpCodes.Ldfld, currentTypeField),
                    new CodeMatch(OpCodes.Ldc_I4_2),
                    new CodeMatch(i => i.opcode == OpCodes.Blt || i.opcode == OpCodes.Blt_S ||
                                       i.opcode == OpCodes.Bge || i.opcode == OpCodes.Bge_S),
                };

                matcher.MatchForward(true, pattern);
                if (matcher.IsInvalid) throw new System.InvalidOperationException("UILootFilter CurrentType: currentType < 2 pattern not found");

                do
                {
                    OpCode negated = matcher.Opcode;
                    if (negated == OpCodes.Blt) negated = OpCodes.Bne_Un;
                    else if (negated == OpCodes.Blt_S) negated = OpCodes.Bne_Un_S;
                    else if (negated == OpCodes.Bge) negated = OpCodes.Beq;
                    else negated = OpCodes.Beq_S;
                    matcher.SetOpcodeAndAdvance(negated);
                    matcher.MatchForward(true, pattern);
                }
                while (matcher.IsValid);

                return matcher.InstructionEnumeration();
            }

            // replaces "currentType + 1" with GetPickPage(this);
            // nop'ing the ldc.i4.1/add pair keeps every branch target intact
            private static IEnumerable<CodeInstruction> PickPage(IEnumerable<CodeInstruction> instructions)
            {
                CodeMatcher matcher = new CodeMatcher(instructions);

                matcher.MatchForward(
                    false,
                    new CodeMatch(OpCodes.Ldarg_0),
                    new CodeMatch(OpCodes.Ldfld, currentTypeField),
                    new CodeMatch(OpCodes.Ldc_I4_1),
                    Op.Add);
                if (matcher.IsInvalid) throw new System.InvalidOperationException("UILootFilter PickPage: currentType + 1 pattern not found");

                // Advance(1) keeps the ldarg.0 as the call's argument; only the first match is
                // changed.
                matcher
                    .Advance(1)
                    .SetAndAdvance(OpCodes.Call, AccessTools.Method(typeof(UILootFilterPatches), nameof(GetPickPage)))
                    .SetAndAdvance(OpCodes.Nop, null)
                    .SetAndAdvance(OpCodes.Nop, null);

                return matcher.InstructionEnumeration();
            }

            internal static int GetPickPage(UILootFilter filter)
            {
                // Indexes below 2 keep the original +1 mapping and the rest map to themselves: 0
                // gives 1, 1 gives 2, 2 gives 2, 5 gives 5.
                return filter.currentType >= DropType ? filter.currentType : filter.currentType + 1;
            }

            public static void RefreshWindow_Postfix(UILootFilter __instance)
            {
                __instance.contentTrans.sizeDelta = (__instance.currentType == DropType) ? new Vector2(644f, 414f) : new Vector2(782f, 322f);

                // the tab buttons are shown only when not limited to drops
                bool showTabs = __instance.showDropOnly == false;
                // Tabs is null until Create has run; the return skips only the toggling, because
                // the size is already set.
                if (Tabs == null) return;
                foreach (UITabButton tabButton in Tabs)
                {
                    if (tabButton != null) tabButton.gameObject.SetActive(showTabs);
                }
            }

            public static IEnumerable<CodeInstruction> UILootFilter_SetMaterialProps_Transpiler(IEnumerable<CodeInstruction> instructions)
            {
                CodeMatcher matcher = new CodeMatcher(instructions);

                // num / 8 (number of rows)
                matcher.MatchForward(
                    false,
                    new CodeMatch(OpCodes.Ldc_I4_8));
                if (matcher.IsInvalid) throw new System.InvalidOperationException("UILootFilter SetMaterialProps: row count 8 not found");
                // ldc.i4.8 and ldc.i4.7 take no operand, so swapping the opcode alone changes the
                // divisor; this count is the same on every tab, unlike the columns below.
                matcher.SetOpcodeAndAdvance(OpCodes.Ldc_I4_7);

                // num / 14 (number of columns)
                matcher.MatchForward(
                    false,
                    new CodeMatch(OpCodes.Ldc_R4, 14f));
                if (matcher.IsInvalid) throw new System.InvalidOperationException("UILootFilter SetMaterialProps: column count 14f not found");

                // The labels move to the inserted ldarg.0 as in RowLength, and the delegate
                // returns float because it stands in for an ldc.r4.
                List<Label> labels = new List<Label>(matcher.Labels);
                matcher.Labels.Clear();
                matcher
                    .InsertAndAdvance(
                        new CodeInstruction(OpCodes.Ldarg_0).WithLabels(labels))
                    .SetInstructionAndAdvance(Transpilers.EmitDelegate<System.Func<UILootFilter, float>>(filter => filter.currentType == DropType ? 14f : 17f));

                return matcher.InstructionEnumeration();
            }
        }
    }
}
