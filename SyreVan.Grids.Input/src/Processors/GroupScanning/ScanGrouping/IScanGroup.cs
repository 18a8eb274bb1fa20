/*
 * A node in a tree of scan groups. Each group knows its parent, its child groups and its ungrouped
 * targets. It can create a child group from a subset of those targets, with its own description,
 * progress direction and scanning mode. It can be activated with a callback, can show and remove
 * progress, and is told when it is selected or deselected.
 */
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Input.Targets;

namespace SyreVan.Grids.Input.Processors.GroupScanning.ScanGrouping;

public interface IScanGroup
{
    IScanGroup? Parent { get; }
    IScanGroupCollection ChildGroups { get; }
    bool IsLeafNode { get; }
    AudioDescription? Description { get; }
    TargetCollection UngroupedTargets { get; }
    IScanGroup CreateChildGroup(TargetCollection ungroupedTargets, AudioDescription? description, ProgressDirection progressDirection, bool isRowColumnScanning, bool isBlockScanning);
    void Activate(Action activatedCallback);
    void ShowProgress(ProgressDisplayer progressDisplayer, double progress, ScanDirection scanDirection);
    void RemoveProgress();
    void OnSelected();
    void OnDeselected();
}
