/*
 * Builds the whole scanning tree from a target set and holds the groupers, highlighter and
 * activator every node reaches through its tree.
 */
using System.Linq;
using SyreVan.Grids.Input.Targets;

namespace SyreVan.Grids.Input.Processors.GroupScanning.ScanGrouping
{
	public class ScanGroupTree {
		private readonly ScanGrouperCollection _scanGroupers;
		private readonly Highlighter _highlighter;
		private readonly IActivator _activator;

		private readonly ScanGroup _rootGroup;
		
		public ScanGrouperCollection ScanGroupers {
			get { return _scanGroupers; }
		}

		public Highlighter Highlighter {
			get { return _highlighter; }
		}

		public IActivator Activator {
			get { return _activator; }
		}

		public ScanGroup RootGroup {
			get { return _rootGroup; }
		}
		
		public ScanGroupTree(ScanGrouperCollection scanGroupers, Highlighter highlighter, IActivator activator, TargetCollection ungroupedTargets) {
			_scanGroupers = scanGroupers ?? new ScanGrouperCollection(null, null, false);
			_highlighter = highlighter;
			_activator = activator;
			// All scan groupings are children of the root group
			_rootGroup = new ScanGroup(this, null, ungroupedTargets, null, ProgressDirection.Right, false, false);
			// If no grouper splits the targets, one child with the same targets is added; its
			// Parent is null, not the root.
			if(!_rootGroup.ChildGroups.Any()) {
				_rootGroup.ChildGroups.Add(new ScanGroup(this, null, ungroupedTargets, null, ProgressDirection.Right, false, false));
			}
		}
	}
}
