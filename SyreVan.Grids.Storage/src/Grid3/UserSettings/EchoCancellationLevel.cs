/*
 * Phone echo cancellation strength, from 0 for none up to 3 for the strongest level.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.UserSettings;

public enum EchoCancellationLevel
{
    [Translate("No echo cancellation", "Phone")]
    None,
    [Translate("Low echo cancellation", "Phone")]
    Conservative,
    [Translate("Medium echo cancellation", "Phone")]
    Moderate,
    [Translate("High echo cancellation", "Phone")]
    Aggressive
}
