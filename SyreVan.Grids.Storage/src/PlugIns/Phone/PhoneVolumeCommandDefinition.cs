using System.Collections.Generic;

using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone
{
	/// <summary>
	/// <c>Phone.Volume</c> command
	/// </summary>
	public class PhoneVolumeCommandDefinition : SetValueOptionCommandDefinition
	{
		private static PhoneVolumeCommandDefinition _instance;
		public static PhoneVolumeCommandDefinition Instance
		{
			get { return _instance ?? (_instance = new PhoneVolumeCommandDefinition()); }
		}

		public override string ID
		{
			get { return "Phone.Volume"; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T("Set phone volume", "Media Player"); }
		}

		public override string DisplayShortDescription
		{
			get { return StringTranslator.T("Set the phone call volume.", "Media Player"); }
		}

		public override string DisplayDescription
		{
			get { return StringTranslator.T("Set the volume for a phone call in one of several ways.", "Media Player") + GetOptionDisplayDescription(); }
		}

		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			// Must be async, because I believe there can't be multiple instances of PhoneVolumeCommandDefinition
			// (or any phone command) going on at once, and the first (if synchronous) will block any queued commands.
			return CommandExecutionType.Asynchronous;
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Phone; }
		}

		public override int SortIndex
		{
			get { return 7; }
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "speaker.wmf";
			yield return "speaker_plus.wmf";
			yield return "speaker_minus.wmf";
		}

		private PhoneVolumeCommandDefinition()
		{
		}
	}
}
