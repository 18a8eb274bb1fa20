/*
 * Flags whether a sound plays when a cell is selected.
 */
namespace SyreVan.Grids.Input.Targets;

public interface IAudioFeedbackOverride
{
    bool PlaySoundWhenCellSelected { get; }
}
