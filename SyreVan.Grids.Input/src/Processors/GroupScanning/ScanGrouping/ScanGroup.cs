/*
 * Builds and drives one node of a scanning tree over a set of targets. Constructing a node at once
 * asks the tree's grouper collection to split its targets into child nodes. Each child's
 * constructor does the same, so the whole subtree exists once the root is built. Selecting a node
 * highlights its targets and deselecting clears them. Activating either fires the single remaining
 * target or narrows highlighting to this node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Common;
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Input.Targets;

namespace SyreVan.Grids.Input.Processors.GroupScanning.ScanGrouping {
	public class ScanGroup : IScanGroup {
		private readonly ScanGroupTree _tree;
		private readonly ScanGroup _parent;
		private readonly IScanGroupCollection _nodes;
		private readonly TargetCollection _ungroupedTargets;
		private readonly ProgressDirection _progressDirection;
		private readonly AudioDescription _description;
		private readonly bool _isRowColumnScanning;
		private readonly bool _isBlockScanning;

		public IScanGroup Parent {
			get { return _parent; }
		}

		public IScanGroupCollection ChildGroups {
			get { return _nodes; }
		}

		public TargetCollection UngroupedTargets {
			get { return _ungroupedTargets; }
		}

		/// <summary>
		/// True only for exactly one target; a node with no targets is not a leaf.
		/// </summary>
		public bool IsLeafNode {
			get { return UngroupedTargets.Count() == 1; }
		}

		public ProgressDirection ProgressDirection {
			get { return _progressDirection; }
		}

		public AudioDescription Description {
			get { return _description; }
		}

		private IEnumerable<IScanGroup> SiblingGroups {
			get {
				if(Parent == null) {
					return new List<IScanGroup>();
				}
				return Parent.ChildGroups.Where(x => x != this);
			}
		}

		public ScanGroup(ScanGroupTree tree, ScanGroup parent, TargetCollection ungroupedTargets, AudioDescription description, ProgressDirection progressDirection, bool isRowColumnScanning, bool isBlockScanning) {
			_tree = tree;
			_parent = parent;
			_ungroupedTargets = ungroupedTargets;
			_progressDirection = progressDirection;
			_description = description;
			// Comes after the targets, description and direction are assigned because groupers
			// read this node's targets while building its children. A null tree gives an empty
			// child set, so no subtree is built.
			_nodes = _tree == null ? new ScanGroupCollection() : tree.ScanGroupers.GroupTargets(this);
			_isRowColumnScanning = isRowColumnScanning;
			_isBlockScanning = isBlockScanning;
		}

		public IScanGroup CreateChildGroup(TargetCollection ungroupedTargets, AudioDescription description, ProgressDirection progressDirection, bool isRowColumnScanning, bool isBlockScanning) {
			return new ScanGroup(_tree, this, ungroupedTargets, description, progressDirection, isRowColumnScanning, isBlockScanning);
		}

		/// <summary>
		/// Only a leaf hands the callback on, to the activator with its single target; otherwise
		/// the callback is not used here and only highlighting changes.
		/// </summary>
		public void Activate(Action activatedCallback) {
			if(IsLeafNode) {
				// Single target remaining; activate it
				_tree.Activator.Activate(UngroupedTargets.Single(), activatedCallback);
			} else {
				// Unhighlight sibling subgroups
				foreach(IScanGroup otherGroup in Parent.ChildGroups.Where(t => t != this)) {
					// Targets shared with this node are excluded, so a target spanning several
					// sibling groups keeps its highlight.
					_tree.Highlighter.UnhighlightMany(otherGroup.UngroupedTargets.Except(UngroupedTargets).OfType<IHighlightable>());
				}
				// Clear all highlights for targets in this group
				_tree.Highlighter.ClearHighlights(UngroupedTargets.OfType<IHighlightable>());
			}
		}

		public void ShowProgress(ProgressDisplayer progressDisplayer, double progress, ScanDirection scanDirection) {
			if(_isBlockScanning) {
				return;
			}

			progressDisplayer.ProgressDirection = _progressDirection;
			if(_isRowColumnScanning) {
				// One entry per target of the parent, recording which of the parent's child groups
				// before and after this node also contain it.
				IEnumerable<ProgressInfo> siblingTargets = Parent.UngroupedTargets.Select(t => new ProgressInfo(t, this, Parent)).ToList();

				// Determine ScreenBounds of each group
				Dictionary<IScanGroup, Rect> groupBounds = new Dictionary<IScanGroup, Rect>();
				foreach(IScanGroup group in Parent.ChildGroups) {
					List<ProgressInfo> siblingTargetsInThisGroup = siblingTargets.Where(p => group.UngroupedTargets.Contains(p.Target)).ToList();
					if(siblingTargetsInThisGroup.Any()) {
						// The largest left/top and smallest right/bottom give the overlap of the
						// group's targets; only the axis of the progress direction is read below.
						// Groups holding none of the parent's targets get no entry.
						double left = siblingTargetsInThisGroup.Max(pT => pT.Left);
						double top = siblingTargetsInThisGroup.Max(pT => pT.Top);
						double right = siblingTargetsInThisGroup.Min(pT => pT.Right);
						double bottom = siblingTargetsInThisGroup.Min(pT => pT.Bottom);
						groupBounds.Add(group, new Rect(left, top, right - left, bottom - top));
					}
				}

				// Progressing: the group of targets being considered and the target is in this group
				// Progressed: the group's position is before the group of targets being considered
				// ToProgress: the group's position is after of the group of targets being considered, and the target is in the other group
				// All: the group of targets being considered
				foreach(ProgressInfo pT in siblingTargets.Where(p => UngroupedTargets.Contains(p.Target)).ToList()) {
					// Distance along the progress axis from the start of the first earlier group
					// holding this target to the start of this node; zero when the target starts
					// here.
					double progressedBounds = 0;
					if(pT.Progressed.Any()) {
						Rect progressedFirstChildBounds = groupBounds[pT.Progressed.First()];
						double progressedFirstChildContentInset = IsVertical(_progressDirection) ? progressedFirstChildBounds.Y : progressedFirstChildBounds.X;
						progressedBounds = (
							IsVertical(_progressDirection) ? groupBounds[this].Y : groupBounds[this].X
							) - progressedFirstChildContentInset;
					}
					double toProgressBounds = pT.ToProgress.Select(g => groupBounds[g]).Sum(bounds => IsVertical(_progressDirection) ? bounds.Height : bounds.Width);
					double allBounds = IsVertical(_progressDirection) ? groupBounds[this].Height : groupBounds[this].Width;
					double allInset = IsVertical(_progressDirection) ? pT.Target.ScreenBounds.Height : pT.Target.ScreenBounds.Width;
					// Progress as a fraction of the target's own length. Example, vertical: target
					// height 200, first earlier group at Y 0, this node at Y 100 with height 100,
					// progress 0.5 gives 100/200 + (100/200)*0.5 = 0.75.
					double scalar = (progressedBounds / allInset) + ((allBounds / allInset) * progress);
					progressDisplayer.ShowProgress(pT.Target, scalar, scanDirection);
				}
			} else {
				progressDisplayer.ShowProgressAll(UngroupedTargets, progress, scanDirection);
			}
		}

		public void RemoveProgress() {
			UngroupedTargets.RemoveProgress();
		}

		public void OnSelected() {
			// One target is announced with its own audio description, any other count with the
			// node's description.
			bool isGroup = UngroupedTargets.Count != 1;
			_tree.Highlighter.HighlightMany(UngroupedTargets.OfType<IHighlightable>(), isGroup ? Description : UngroupedTargets[0].AudioDescription, 0, _isBlockScanning, isGroup);
		}

		public void OnDeselected() {
			_tree.Highlighter.ClearHighlights(UngroupedTargets.OfType<IHighlightable>());
		}

		private static bool IsVertical(ProgressDirection progressDirection) {
			return progressDirection == ProgressDirection.Down || progressDirection == ProgressDirection.Up;
		}

		private struct ProgressInfo {
			public ITarget Target;
			public IScanGroup Progressing;
			public List<IScanGroup> Progressed;
			public List<IScanGroup> ToProgress;
			public int TotalGroups;

			public ProgressInfo(ITarget target, IScanGroup group, IScanGroup parent) {
				Target = target;
				Progressing = group.UngroupedTargets.Contains(target) ? group : null;
				// Groups before the node in the parent's order, up to the first reference-equal
				// match, that contain the target.
				Progressed = parent.ChildGroups.TakeWhile(g => g != group).Where(g => g.UngroupedTargets.Contains(target)).ToList();
				ToProgress = parent.ChildGroups.SkipWhile(g => g != group).Where(g => g.UngroupedTargets.Contains(target)).Except(new IScanGroup[] {group}).ToList();
				TotalGroups = Progressed.Count() + ToProgress.Count() + (Progressing == null ? 0 : 1);
			}

			public bool SpansMultipleGroups {
				get { return TotalGroups > 1; }
			}

			public double Left {
				get { return Target.ScreenBounds.X; }
			}

			public double Top {
				get { return Target.ScreenBounds.Y; }
			}

			public double Right {
				get { return Target.ScreenBounds.X + Target.ScreenBounds.Width; }
			}

			public double Bottom {
				get { return Target.ScreenBounds.Y + Target.ScreenBounds.Height; }
			}
		}
	}
}
