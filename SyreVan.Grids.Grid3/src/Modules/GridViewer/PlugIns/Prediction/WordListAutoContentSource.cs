/*
 * Supplies word-list cells to the auto-content system. It mirrors a WordList's items into a
 * synchronised collection of cell view models and raises an auto-content change whenever that
 * collection changes. Two toggle indicators, insert and delete, decide whether pressing a cell
 * picks an insert position, deletes the item, or inserts its text. Edits take page-relative
 * positions, which the grid's matching paginator turns into list indexes. OnGridChanged rebinds to
 * the new grid's list, using a clone when the source is a thumbnail copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Collections.Generic;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;

using SyreVan.Grids.Storage.PlugIns.Prediction.AutoContentCells;
using SyreVan.Services;
using SyreVan.Common;
using SyreVan.Symbols;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Grids.Storage.PlugIns.Prediction;
using SyreVan.Text.ObjectModel;
using SyreVan.Grids.Input.Indicators;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Prediction
{
	public class WordListAutoContentSource : AutoContentSource
	{
		private readonly IGridViewer _gridViewer;
		private readonly bool _thumbnailCopy;
		private readonly WordListSorter _wordListSorter;

		private ObservableViewModelSynchronisingCollection<WordListCellContent, WordListItem> _wordListViewModels;
		private WordListItem _seperaterItem;
		private WordListCellContent _seperaterItemContent;

		public WordList WordList
		{
			get;
			private set;
		}

		public WordListAutoContentSource(IGridViewer gridViewer, bool thumbnailCopy = false)
		{
			_gridViewer = gridViewer;
			_thumbnailCopy = thumbnailCopy;
			if (gridViewer != null)
			{
				// The sorter exists only with a grid viewer; the comparer follows the grid set's
				// culture, and the grid set's predictor goes to the sorter.
				var wordListComparer = ServiceContainer.GlobalInstance.GetService<ILocaleService>().GetStringComparer(gridViewer.GridSet.CultureInfo.Name, true);
				_wordListSorter = new WordListSorter(wordListComparer, gridViewer.GridSet.TextProcessor.Predictor);
			}
		}

		public override AutoContentIndexing Indexing
		{
			get
			{
				// An ascending-sorted list uses the parent cell index offset; any other sorting,
				// or no list, uses the total cell index.
				if (WordList != null && WordList.Sorting == WordListSorting.SortAscending)
				{
					return AutoContentIndexing.UseParentCellIndexOffset;
				}

				return AutoContentIndexing.UseTotalCellIndex;
			}
		}

		private bool IsToggleDeleteActive
        {		
            get {	
                // A toggle counts as active for any indicator status except Off, and it is never
                // active without a grid viewer.
                return _gridViewer != null &&	
                       _gridViewer.GetIndicatorStatus(CreateToggleDeleteIndicatorStateKey()) != IndicatorStatus.Off;	
            }
		}

		private bool IsToggleInsertActive
		{
            get {
			    return _gridViewer != null &&	
                       _gridViewer.GetIndicatorStatus(CreateToggleInsertIndicatorStateKey()) != IndicatorStatus.Off;	
            }
		}

        internal static IndicatorStateKey CreateToggleInsertIndicatorStateKey()	
        {	
            // Builds a key over the toggle command that reads the location from the command's
            // parameters, with End as the default.
            return new CommandDefinitionIndicatorStateKey<AddToAutoContentLocation>(	
                AddToWordListToggleCommandDefinition.Instance, c => AddToWordListToggleCommandDefinition.GetLocation(c.Parameters), AddToAutoContentLocation.End);	
        }	

        internal static IndicatorStateKey CreateToggleDeleteIndicatorStateKey()	
        {	
            // Same scheme as the insert key, with Clear as the default location.
            return new CommandDefinitionIndicatorStateKey<DeleteFromWordListLocation>(	
                DeleteWordListItemToggleCommandDefinition.Instance, c => DeleteWordListItemToggleCommandDefinition.GetLocation(c.Parameters), DeleteFromWordListLocation.Clear);	
        }	

		public override AutoContentInfoDefinitionBase CellInfo
		{
			get { return WordListAutoContentInfo.Instance; }
		}

		private WordListCellContent SeperaterItemContent
		{
			get
			{
				if (_seperaterItemContent != null)
				{
					return _seperaterItemContent;
				}
				// A single blank item, built once and reused; it is not part of WordList.Items,
				// and OnDispose disposes both it and its content.
				_seperaterItem = new WordListItem(DocumentController.CreateTextBase(" "));
				return _seperaterItemContent = new WordListCellContent(_seperaterItem);
			}
		}

		public override IEnumerable<CellContentBase> GetItems(out CellContentBase optionalLastPageItem)
		{
			optionalLastPageItem = null;
			IEnumerable<CellContentBase> result = _wordListViewModels ?? Enumerable.Empty<CellContentBase>();

			// Only while inserting, the blank cell gives an extra target. Insert appends it after
			// every item, while Replace offers it only as the last-page item. Any other action
			// leaves the items as they are.
			if (_wordListViewModels != null && IsToggleInsertActive && _gridViewer != null)
			{
				var action = _gridViewer.PlugInManager.GetPlugIn<PredictionPlugIn>().CurrentInsertWordListItemAction;
				switch (action)
				{
					case AddToWordListAction.Insert:
						return result.Concat(new[] { SeperaterItemContent });
					case AddToWordListAction.Replace:
						optionalLastPageItem = SeperaterItemContent;
						break;
				}
			}

			return result;
		}

		public void SetWordList(WordList wordList, bool allowRaiseTargetsAvailableEvent = true)
		{
			// The old collection is detached before disposal, so changes to the previous list no
			// longer raise events here.
			if (_wordListViewModels != null)
			{
				_wordListViewModels.CollectionChanged -= HandleViewModelsCollectionChanged;
				_wordListViewModels.Dispose();
				_wordListViewModels = null;
			}

			if ((WordList = wordList) != null)
			{
				var facets = new Dictionary<Type, Func<WordListItem, WordListCellContent>>();
				facets[typeof(WordListItem)] = (WordListItem item) => { return new WordListCellContent(item); };
				// The facet map creates one WordListCellContent for each WordListItem as the
				// collection follows WordList.Items.
				_wordListViewModels = new ObservableViewModelSynchronisingCollection<WordListCellContent, WordListItem>(facets, this.WordList.Items, true);
				_wordListViewModels.CollectionChanged += HandleViewModelsCollectionChanged;
			}

			// Raised even when the new list is null, so consumers also see the list being cleared.
			RaiseAutoContentChanged(true, allowRaiseTargetsAvailableEvent: allowRaiseTargetsAvailableEvent);
		}

		public override bool ShouldExecuteUserCommands
        {	
			// While either toggle is active, the cells' own user commands are suppressed in favour
			// of the edit commands built below.
			get { return !(IsToggleInsertActive || IsToggleDeleteActive); }	
        }

		public override IEnumerable<Command> GetCommands(CellContentBase cellContent)
		{
			var wordListItemContent = cellContent as WordListCellContent;
			if (wordListItemContent != null && wordListItemContent.Model.Text != null)
			{
				// The insert toggle takes precedence over the delete toggle when both are active.
				if (IsToggleInsertActive)
				{
					int index = _wordListViewModels.IndexOf(wordListItemContent);
					// Cells outside the collection, such as the blank separator, give -1 and so
					// target the end. With 5 items, pressing the separator yields index 5.
					if (index == -1)
					{
						index = _wordListViewModels.Count;
					}
					// Without a grid viewer the action falls back to Insert.
					var action = _gridViewer == null ? AddToWordListAction.Insert : _gridViewer.PlugInManager.GetPlugIn<PredictionPlugIn>().CurrentInsertWordListItemAction;
					var insertILItemCommand = new Command(InsertWordAutoContentCommandDefinition.Instance);
					InsertWordAutoContentCommandDefinition.SetItemIndex(insertILItemCommand.Parameters, index);
					InsertWordAutoContentCommandDefinition.SetAction(insertILItemCommand.Parameters, action);
					yield return insertILItemCommand;
				}
				else if (IsToggleDeleteActive)
				{
					var deleteItemCommand = new Command(DeleteWordAutoContentCommandDefinition.Instance);
					DeleteWordAutoContentCommandDefinition.SetItemIndex(deleteItemCommand.Parameters, _wordListViewModels.IndexOf(wordListItemContent));
					yield return deleteItemCommand;
				}
				else
				{
					// With no toggle active, pressing the cell inserts the item's text, tagged for
					// telemetry as a word list insertion.
					var insertILItemCommand = new Command(InsertAutoContentCommandDefinition.Instance);
					InsertAutoContentCommandDefinition.SetAutoContentSource(insertILItemCommand.Parameters, SyreVan.Grids.Storage.Services.Telemetry.UtteranceCommandType.UtteranceInsertWordListItem);
					InsertAutoContentCommandDefinition.SetInsertTextType(insertILItemCommand.Parameters, InsertAutoContentType.WordListItemText);
					InsertAutoContentCommandDefinition.SetParametersFromWordListItem(insertILItemCommand.Parameters, wordListItemContent.Model);
					yield return insertILItemCommand;
				}
			}
		}

		public bool CanAddWordListItem(AddToWordListAction action)
		{
			// Only Insert can grow the list, so every other action is allowed without a check.
			if (action != AddToWordListAction.Insert)
			{
				return true;
			}

			// A non-empty message for the current count means no more items may be added; it is
			// shown as a notification and the add is refused.
			var message = WordList.GetErrorMessage(WordList.Items.Count);
			{
				if (String.IsNullOrEmpty(message))
				{
					return true;
				}

				Framework.Services.Notification.Enqueue(message, new LibrarySymbol("[GRID3X]wordlist.wmf"), Colors.DarkGray);
				return false;
			}
		}

		public void AddWordListItem(Int32 pageRelativeIndex, WordListItem wordListItem, AddToWordListAction action)
		{
			var paginator = this.GetWordListPaginator();
			if (paginator != null)
			{
				// Any position at or past the end appends, whatever the action. For example, with
				// 3 items a page position that maps to absolute index 3 adds a fourth item.
				int absoluteItemIndex = paginator.GetAbsoluteItemIndex(pageRelativeIndex);
				if (absoluteItemIndex >= WordList.Items.Count)
				{
					WordList.Items.Add(wordListItem);
				}
				else if (action == AddToWordListAction.Insert)
				{
					WordList.Items.Insert(absoluteItemIndex, wordListItem);
				}
				else
				{
					WordList.Items[absoluteItemIndex] = wordListItem;
				}

				// Moves the paginator to the page holding the new item so the user sees it.
				EnsureVisible(wordListItem);
			}
		}

		public void AddToEndOfWordList(WordListItem wordListItem)
		{
			int index = WordList.Items.Count;
			// In a sorted list with a sorter, the item goes where the sorter's ordering places it;
			// otherwise, or when the sorter returns null, it goes at the end.
			if (WordList.Sorting != WordListSorting.NotSorted && _wordListSorter != null)
			{
                var items = _wordListSorter.Sort(WordList, wordListItem);
				if (items != null)
				{
					index = items.IndexOf(wordListItem);
				}
			}
			WordList.Items.Insert(index, wordListItem);
		}

		public void DeleteWordListItem(Int32? pageRelativeIndex)
		{
			var paginator = this.GetWordListPaginator();
			// Without a paginator nothing is deleted, not even on a full clear.
			if (paginator == null)
			{
				return;
			}

			// A null position clears the whole list.
			if (!pageRelativeIndex.HasValue)
			{
				WordList.Items.Clear();
			}
			else
			{
				var index = paginator.GetAbsoluteItemIndex(pageRelativeIndex.Value);
				// Absolute indexes outside the list are ignored.
				if (index >= 0 && index < WordList.Items.Count)
				{
					WordList.Items.RemoveAt(index);
				}
			}
		}

		public void EnsureVisible(WordListItem wordListItem)
		{
			var paginator = this.GetWordListPaginator();
			if (paginator == null || _wordListViewModels == null)
			{
				return;
			}

			// Finds the view model wrapping this item by reference to its model.
			var cellContent = _wordListViewModels.Cast<WordListCellContent>().FirstOrDefault(x => x.Model == wordListItem);
			paginator.GoToPageContainingCell(cellContent);
		}

		private AutoContentPaginator GetWordListPaginator()
		{
			// Picks the grid's first paginator whose content type matches this source's cell
			// subtype; null when none matches.
			return this._gridViewer.Grid.AutoContentPaginators.FirstOrDefault(x => x.AutoContentType == this.CellInfo.CellSubType);
		}

		private void HandleViewModelsCollectionChanged(Object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			RaiseAutoContentChanged(false, allowRaiseTargetsAvailableEvent: true);
		}

		public override void OnGridChanged(Grid grid)
		{
			// Passes false so that rebinding to a grid does not allow the targets-available event.
			SetWordList(_thumbnailCopy ? grid.WordList.Clone() : grid.WordList, false);
		}

		protected override void OnDispose()
		{
			if (_seperaterItemContent != null)
			{
				_seperaterItemContent.Dispose();
			}

			if (_seperaterItem != null)
			{
				_seperaterItem.Dispose();
			}

			if (_wordListViewModels != null)
			{
				_wordListViewModels.CollectionChanged -= HandleViewModelsCollectionChanged;
				_wordListViewModels.Dispose();
				_wordListViewModels = null;
			}

			// Disposes the lazily built separator content and item, detaches and disposes the
			// view-model collection, and drops the list reference.
			WordList = null;

			base.OnDispose();
		}
	}
}
