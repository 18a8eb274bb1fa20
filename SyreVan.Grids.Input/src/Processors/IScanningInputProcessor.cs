/*
 * Scanning is driven by two actions, accept and advance. Each has an availability flag and methods
 * to show and remove its progress, and advance progress also carries a scan direction. Direction
 * changes are announced through ScanDirectionChanged.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Input.Targets;

namespace SyreVan.Grids.Input.Processors;

public interface IScanningInputProcessor : IInputProcessor
{
    void Accept();
    bool IsAcceptAvailable { get; }
    void ShowAcceptProgress(ProgressDisplayer progressDisplayer, double progress);
    void RemoveAcceptProgress();

    bool Advance();
    bool IsAdvanceAvailable { get; }
    void ShowAdvanceProgress(ProgressDisplayer progressDisplayer, double progress, ScanDirection direction);
    void RemoveAdvanceProgress();

    event EventHandler<ValueEventArgs<ScanDirection>> ScanDirectionChanged;
}
