using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SyreVan.Text;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.Common
{
	/// <summary>
	/// Base class for commands that can turn a setting on or off. Although the setting name may be different, such
	/// commands may also have an optional temporary value which means storing/retrieving a temporary value during Speech (similar to SpeakTogether) or Reset (in cases like Scan Rate Preset or Emphasize Stop.
	/// </summary>
	public abstract class ToggleCommandDefinition : IndicatorCommandDefinition
	{
		private const string ActionParameterKey = "action";
		protected ToggleCommandDefinition()
		{
		}

		protected sealed override IEnumerable<ParameterDefinition> IndicatorParameterDefinitions
		{
			get
			{
				yield return new EnumParameterDefinition<ToggleAction>(ActionParameterKey, ToggleAction.Toggle);

				foreach (var parameterDefinition in ToggleParameterDefinitions)
					yield return parameterDefinition;
			}
		}

		protected virtual IEnumerable<ParameterDefinition> ToggleParameterDefinitions
		{
			get { return Enumerable.Empty<ParameterDefinition>(); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Speech; }
		}

		public virtual IEnumerable<ToggleAction> AvailableToggleActions
		{
			get
			{
				if (IncludeTemporaryOption)
					yield return ToggleAction.Temporary;

				yield return ToggleAction.On;
				yield return ToggleAction.Off;
				yield return ToggleAction.Toggle;
			}
		}

		protected virtual bool IncludeTemporaryOption
		{
			get { return false; }
		}

		public virtual string OnOptionText
		{
			get { return StringTranslator.T("On", "General"); }
		}

		public virtual string OffOptionText
		{
			get { return StringTranslator.T("Off", "General"); }
		}

		public virtual string ToggleOptionText
		{
			get { return StringTranslator.T("Toggle", "General"); }
		}

		public virtual string TemporaryOptionText
		{
			get { return StringTranslator.T("Temporary", "General"); }
		}

		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}

		public static ToggleAction GetToggleActionType(ParameterDictionary parameters)
		{
			return (ToggleAction)parameters[ActionParameterKey].Value;
		}

		public static void SetToggleActionType(ParameterDictionary parameters, ToggleAction value)
		{
			parameters[ActionParameterKey].Value = value;
		}
	}
}
