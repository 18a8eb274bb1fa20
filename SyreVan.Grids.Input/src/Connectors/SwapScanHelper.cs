/*
 * Holds a toggle that swaps the next-item and previous-item switch actions; all other actions pass
 * through unchanged.
 */
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Input.Connectors
{
    public class SwapScanHelper
    {
        public bool IsSwapped { get; private set; }

        public void Swap()
        {
            // Each call flips the state, so two calls restore the original mapping.
            this.IsSwapped = !IsSwapped;
        }

        public void Reset()
        {
            IsSwapped = false;
        }

        public SwitchAction GetAction(SwitchAction action)
        {
            // Only GoToNextItem and GoToPreviousItem are remapped; any other action falls through
            // to the unchanged return.
            if (IsSwapped)
            {
                switch (action)
                {
                    case SwitchAction.GoToNextItem:
                        return SwitchAction.GoToPreviousItem;
                    case SwitchAction.GoToPreviousItem:
                        return SwitchAction.GoToNextItem;
                }
            }

            return action;
        }
    }
}
