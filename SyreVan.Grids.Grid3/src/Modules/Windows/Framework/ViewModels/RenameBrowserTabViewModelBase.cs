/*
 * Form tab for choosing a name for an item, either renaming it in place or naming a new item or a
 * copy. The constructor builds the reserved and existing name lists and seeds NewName. When
 * renaming, it leaves the item's own caption out of both lists so keeping that name stays valid.
 * CanSubmit revalidates whenever NewName changes and shows any error on the form. OnSubmit writes
 * the trimmed name onto the single item and passes that item to the window as the result.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
	public abstract class RenameBrowserTabViewModelBase : FormBrowserTabViewModelBase
	{
		private readonly string[] _reservedNames;
		private readonly string[] _existingNames;
		private readonly string _entityName;

		protected RenameBrowserTabViewModelBase(BrowserWindowViewModelBase window, SearchResultViewModelBase result, string entityName, IEnumerable<string> reservedNames = null, IEnumerable<string> existingNames = null, bool isRename = false, bool isCopy = false)
			: base(window)
		{
			Items.Add(result);

			// A null reservedNames stays null, which turns off the reserved-name check in
			// Validate.
			_reservedNames = reservedNames == null ? null : (isRename ? reservedNames.Except(new[] { result.Caption }) : reservedNames).ToArray();
			_existingNames = (isRename ? (existingNames ?? Enumerable.Empty<string>()).Except(new[] { result.Caption }) : existingNames ?? Enumerable.Empty<string>()).ToArray();
			_entityName = entityName;

			// A rename starts from the current caption. Otherwise CollectionHelper makes the
			// starting name unique among the existing names.
			NewName = isRename ? result.Caption : CollectionHelper.GetUniqueItemName(result.Caption, isCopy, existingNames ?? Enumerable.Empty<string>());

			Form.ResetStatus();
		}

		private string _newName;
		public string NewName
		{
			get { return _newName ?? string.Empty; }
			set
			{
				_newName = value;
				NotifyOfPropertyChange(() => NewName);
			}
		}

		[DependsOn(nameof(NewName))]
		public override bool CanSubmit
		{
			get
			{
				// Reading this property has side effects: it clears the form status and sets a
				// validation message whenever the name is invalid.
				Form.ResetStatus();

				string errorMessage;

				var status = Validate(out errorMessage);

				if (!status)
					Form.SetStatusValidation(errorMessage);

				return status;
			}
		}

		private bool Validate(out string errorMessage)
		{
			var newName = TrimNewName();

			bool status = true;

			status = CollectionHelper.ValidateName(newName, _entityName, false, _existingNames, out errorMessage);

			// The reserved check ignores case and runs only after the general validation passes,
			// so it never overwrites an earlier error message.
			if (status && _reservedNames != null && _reservedNames.Contains(newName, StringComparer.OrdinalIgnoreCase))
			{
				errorMessage = T("This name cannot be used because it is reserved.");
				status = false;
			}

			return status;
		}

		public virtual string TrimNewName() => NewName.Trim();

		protected override async Task OnSubmit(CancellationToken cancellationToken)
		{
			Form.ResetStatus();

			((IRenameResult) Items.Single()).NewName = TrimNewName();

			// The single item must implement IRenameResult, or the cast above throws before the
			// window gets a result.
			await Window.SetResult(Items.Single());
		}
	}
}
