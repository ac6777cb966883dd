/*
 * After the option window's revert handler runs, calls the content mod's options Reset when the
 * reverted index is 4 or -1.
 */

namespace GBCompat
{
    internal static partial class Upstream
    {
        public static class UIOptionWindowPatches
        {
            public static void UIOptionWindow_OnRevertButtonClick_Postfix(int idx)
            {
                if (idx == 4 || idx == -1)
                {
                    ProjectGenesis.Patches.UIOptionWindowPatches.Reset();
                }
            }
        }
    }
}
