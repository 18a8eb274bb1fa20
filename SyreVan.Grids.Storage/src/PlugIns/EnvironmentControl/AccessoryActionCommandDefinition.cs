/*
 * Describes environment-control accessory commands. Each concrete subclass supplies a symbol file,
 * display names and a list of AccessoryDefinitionAction entries. This base then turns the
 * command's single "action" parameter into audio text, parameter symbols and a queue symbol. Every
 * lookup reads the action through GetAction and matches it by Id against the cached Actions list,
 * and All gathers each accessory's singleton into one array sorted by display name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Symbols;
using SyreVan.Text.TextProcessing.Grammar;
using SyreVan.Translation;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{
	public abstract class AccessoryActionCommandDefinition : TransmitCommandDefinitionBase
	{
		/// <summary>
		/// Key shared by the parameter definition, GetAction and SetAction; all three must use the
		/// same string or the lookups would miss the stored value.
		/// </summary>
		private const string ActionParameter = "action";
		private List<AccessoryDefinitionAction> _actions;
		private static AccessoryActionCommandDefinition[] _all;

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return this.SymbolName;
		}

		protected sealed override IEnumerable<ParameterDefinition> TransmitParameterDefinitions
		{
			get
			{
				// The action parameter defaults to Power, so a new command points at Power until
				// SetAction changes it.
				yield return new EnumParameterDefinition<AccessoryAction>(AccessoryActionCommandDefinition.ActionParameter, AccessoryAction.Power);
			}
		}

		protected AccessoryActionCommandDefinition()
		{
		}
		public override string DisplayShortDescription => string.Format(StringTranslator.T("Transmit an action for the selected {0} accessory.", "Environment Control"), this.DisplayName);

		public override string DisplayDescription => string.Format(StringTranslator.T("Transmit an action for the selected {0} accessory.  Accessories are set up in Settings.  If you have more than one {0} accessory then the currently selected one will be used.", "Environment Control"), this.DisplayName);

		public ISymbol Symbol => new LibrarySymbol("[GRID3X]" + this.SymbolName);

		protected abstract string SymbolName
		{
			get;
		}

		public List<AccessoryDefinitionAction> Actions
		{
			get
			{
				// Runs the subclass's GetActions iterator once and keeps the result, so later
				// reads return the same List instance and any edits to it persist.
				return this._actions ?? (this._actions = GetActions().ToList());
			}
		}

		protected abstract IEnumerable<AccessoryDefinitionAction> GetActions();

		public AccessoryAction GetSelectedAction(Command command)
		{
			return AccessoryActionCommandDefinition.GetAction(command.Parameters);
		}

		public override bool HasParameterSymbols => true;

		public override CommandCategory Category => CommandCategories.AccessoryEnvironmentControl;

		public override IEnumerable<TransmitterCommandType> GetSupportedCommandTypes(ParameterDictionary parameters)
		{
			yield return TransmitterCommandType.SinglePress;
			yield return TransmitterCommandType.HoldDown;
			yield return TransmitterCommandType.RepeatedPress;
		}

		public override string GetAudioDescription(ParameterDictionary parameters)
		{
			AccessoryAction action = GetAction(parameters);

			// Only the four light actions and ApplianceMode get a spoken description, which is the
			// translated action name; every other action falls through to null.
			switch (action)
			{
				case AccessoryAction.DecorativeLight:
				case AccessoryAction.PrivacyLight:
				case AccessoryAction.ReadingLight:
				case AccessoryAction.WorkingLight:
					return action.GetTranslation();

				case AccessoryAction.ApplianceMode:
					return action.GetTranslation();
			}

			return null;
		}

		public override IEnumerable<TextAndSymbol> GetParameterSymbols(ParameterDictionary parameters, Func<Verber> getVerber)
		{
			AccessoryAction actionId = GetAction(parameters);
			// Both a matching Id and a non-null picture are required, and a symbol is yielded only
			// when exactly one entry qualifies. For example, the alarm accessory lists no Power
			// entry, so the default Power action yields nothing there.
			AccessoryDefinitionAction[] relevantDefinitions = this.Actions.Where(a => a.Id == actionId && a.PictureReference != null).ToArray();

			if (relevantDefinitions.Length == 1)
				yield return new TextAndSymbol(actionId.GetTranslation(), new LibrarySymbol("[GRID3X]" + relevantDefinitions[0].PictureReference));
		}

		public override ISymbol GetDefaultQueueSymbol(ParameterDictionary parameters)
		{
			AccessoryAction action = GetAction(parameters);

			// SingleOrDefault returns null when no entry has this Id and throws when two entries
			// share it, so each subclass should list an action at most once. A null or empty
			// picture also gives a null symbol.
			var definition = this.Actions.SingleOrDefault(a => a.Id == action);
			if (definition != null && !String.IsNullOrEmpty(definition.PictureReference))
				return new LibrarySymbol("[GRID3X]" + definition.PictureReference);

			return null;
		}

		public static AccessoryAction GetAction(ParameterDictionary parameters)
		{
			// Casts the stored value straight to AccessoryAction, so the parameter must already
			// exist under this key and hold an enum value.
			return (AccessoryAction)parameters[ActionParameter].Value;
		}

		public static void SetAction(ParameterDictionary parameters, AccessoryAction value)
		{
			parameters[ActionParameter].Value = value;
		}

		public abstract string AccessoryType
		{
			get;
		}

		public abstract string AutoContentName
		{
			get;
		}

		public static AccessoryActionCommandDefinition[] All
		{
			get
			{
				// Built on first read and cached. The order follows each DisplayName as translated
				// at that moment and stays fixed afterwards.
				return _all ?? (_all = new AccessoryActionCommandDefinition[]
				{
					TelevisionAccessoryCommandDefinition.Instance,
					SetTopBoxAccessoryCommandDefinition.Instance,
					DvdAccessoryCommandDefinition.Instance,
					AudioAccessoryCommandDefinition.Instance,
					TelephoneAccessoryCommandDefinition.Instance,
					IntercomAccessoryCommandDefinition.Instance,
					SocketAccessoryCommandDefinition.Instance,
					RelayAccessoryCommandDefinition.Instance,
					LightSwitchAccessoryCommandDefinition.Instance,
					BedAccessoryCommandDefinition.Instance,
					ChairAccessoryCommandDefinition.Instance,
					CurtainAccessoryCommandDefinition.Instance,
					BlindAccessoryCommandDefinition.Instance,
					DoorAccessoryCommandDefinition.Instance,
					WindowAccessoryCommandDefinition.Instance,
					AlarmAccessoryCommandDefinition.Instance,
				}.OrderBy(x => x.DisplayName).ToArray());
			}
		}
	}

	/// <summary>
	/// One selectable action of an accessory: its Id, an optional picture file name and two display
	/// flags, all set only through the constructor.
	/// </summary>
	public class AccessoryDefinitionAction
	{
		public AccessoryAction Id { get; private set; }

		public string PictureReference { get; private set; }

		public bool ShowCaption { get; private set; }

		public bool DisableWhenNonSelected { get; private set; }

		/// <summary>
		/// Only id is required; the picture defaults to none, and both flags default to true.
		/// </summary>
		public AccessoryDefinitionAction(AccessoryAction id, string pictureReference = null, bool showCaption = true, bool disableWhenNonSelected = true)
		{
			this.Id = id;
			this.PictureReference = pictureReference;
			this.ShowCaption = showCaption;
			this.DisableWhenNonSelected = disableWhenNonSelected;
		}
	}
}
