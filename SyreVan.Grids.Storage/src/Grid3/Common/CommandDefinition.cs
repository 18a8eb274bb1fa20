using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Symbols;
using SyreVan.Text;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.TextProcessing.Grammar;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.Common
{
	public abstract class CommandDefinition
	{
		/// <summary>
		/// Gets the ID for this command. Should never be changed/localised!
		/// </summary>
		public abstract string ID { get; }

		/// <summary>
		/// Gets a display name for the command.
		/// </summary>
		public abstract string DisplayName { get; }

		/// <summary>
		/// Gets a short display name.
		/// </summary>
		public virtual string DisplayQuickName => DisplayName;

		/// <summary>
		/// Gets a display description for the command.
		/// </summary>
		public abstract string DisplayDescription { get; }

		/// <summary>
		/// Gets a short display description for the command
		/// </summary>
		public abstract string DisplayShortDescription { get; }

		/// <summary>
		/// Gets a value indicating where sorting should be placed.
		/// </summary>
		public virtual int SortIndex => 0;

		/// <summary>
		/// Gets symbol references for the command
		/// </summary>
		public IEnumerable<ISymbol> GetSymbols(string language = null)
		{
			return GetSymbolReferences(language).Select(s => new LibrarySymbol("[GRID3X]" + s));
		}

		/// <summary>
		/// Gets symbol references for the command.
		/// </summary>
		/// <param name="language">Optional language for the symbol.</param>
		protected abstract IEnumerable<string> GetSymbolReferences(string language);

		/// <summary>
		/// Gets the definitions of the parameters that can be configured for this command.
		/// </summary>
		public virtual IEnumerable<ParameterDefinition> ParameterDefinitions => Enumerable.Empty<ParameterDefinition>();

		/// <summary>
		/// Gets the category of command this is.
		/// </summary>
		public abstract CommandCategory Category { get; }

		/// <summary>
		/// Gets the execution type for this command and specified parameters
		/// </summary>
		/// <param name="parameters">Parameters to determine type.</param>
		public abstract CommandExecutionType GetExecutionType(ParameterDictionary parameters);

		/// <summary>
		/// Gets a description of the command.
		/// </summary>
		/// <param name="parameters">Parameters to determine description.</param>
		public virtual string GetAudioDescription(ParameterDictionary parameters)
		{
			return null;
		}

		/// <summary>
		/// Gets a value indicating whether this command changes the caption of the cell it is on.
		/// </summary>
		/// <param name="parameters">The parameters of the command.</param>
		public virtual bool SetsCaptionProgrammatically(ParameterDictionary parameters)
		{
			return false;
		}

		/// <summary>
		/// Gets a value indicating whether command can change the caption of the cell it's on
		/// </summary>
		/// <param name="parameters">The parameters of the command.</param>
		public virtual bool CanChangeCellCaption(ParameterDictionary parameters) => !SetsCaptionProgrammatically(parameters);

		/// <summary>
		/// Gets a value indicating whether this command changes the image of the cell it is on.
		/// </summary>
		public virtual bool SetsImageProgrammatically()
		{
			return false;
		}

		/// <summary>
		/// Gets a value indicating, if dimmed, this command should dim the cell it's on.
		/// </summary>
		public virtual bool DimAssignedCell => false;

		public virtual bool IsValidGridCommand
		{
			get
			{
				if (IsJumpCommand)
				{
					return false;
				}
				if (this.GetExecutionType(ParameterDictionary.Create(this.ParameterDefinitions)) == CommandExecutionType.SynchronousProlongedActivation)
				{
					return false;
				}
				return true;
			}
		}

		public virtual bool IsValidSwitchCommand => true;

		/// <summary>
		/// Gets a value indication whether this command will be displayed in the designer browser.
		/// </summary>
		public virtual bool IsDisplayedInBrowser => true;

		/// <summary>
		/// Gets a value indicating whether this command is a jump command, ie. it navigates to a page
		/// </summary>
		public virtual bool IsJumpCommand => false;

		/// <summary>
		/// Gets a value indicating whether this command should auto repeat
		/// </summary>
		public virtual bool IsValidAutoRepeatCommand => false;

		/// <summary>
		/// Gets an optional sort order for the command.
		/// </summary>
		public virtual int? ReallyUsefulSortOrder => null;

		/// <summary>
		/// Gets a value indicating whether this command prevents itself from closing.
		/// </summary>
		public virtual bool PreventSelfClosing => false;

		/// <summary>
		/// Gets a value describing what requirements this command has in order to be executed properly
		/// </summary>
		public virtual CommandRequirement Requirement => CommandRequirement.None;

		/// <summary>
		/// Gets a value describing the default caption for a cell
		/// </summary>
		public virtual string CellCaption => DisplayName;

		/// <summary>
		/// Gets a value indicating whether symbols will be suggested for cell picture
		/// </summary>
		public virtual bool SuggestSymbolsForCellPicture => true;

		public virtual bool HasParameterSymbols => ParameterDefinitions.OfType<TextBaseParameterDefinition>().Any();

		public virtual IEnumerable<TextAndSymbol> GetParameterSymbols(ParameterDictionary parameters, Func<Verber> getVerber)
		{
			var values = parameters.Where(p => p.Value.ParameterDefinition is TextBaseParameterDefinition).Select(p => p.Value.Value);
			var symbolTexts = values.Cast<TextBase>();

			return symbolTexts.SelectMany(t => t.GetSymbolRuns())
										   .Where(s => s.Symbol != null && !string.IsNullOrWhiteSpace(s.Text))
										   .Select(s => new TextAndSymbol(s.Text, s.Symbol));
		}
	}
}
