/*
 * Describes three live cells for the private speech voice: volume, speed and pitch. Each is a
 * single object created eagerly in a static readonly field. Each supplies a subtype key,
 * translated texts, the SpeechPrivateVoice category, a sort order and an editable caption. Only
 * the volume cell lists a command, and only the speed and pitch cells supply an image.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;
using System.Collections.Generic;
using static SyreVan.Translation.StringTranslator;
namespace SyreVan.Grids.Storage.PlugIns.SpeechPrivate.LiveCells
{
	/// <summary>
	/// Live cell that shows the private volume. It does not override Image, so its image comes from
	/// LiveCellInfoDefinitionBase.
	/// </summary>
	public class PrivateVolumeLiveCellInfo : LiveCellInfoDefinitionBase
	{
		/// <summary>
		/// Created when the type is first initialised, not lazily on first read as the command
		/// definitions are. The private constructor keeps this the only instance.
		/// </summary>
		public static readonly PrivateVolumeLiveCellInfo Instance = new PrivateVolumeLiveCellInfo();

		private PrivateVolumeLiveCellInfo() { }

		/// <summary>
		/// Subtype key that identifies this kind of live cell.
		/// </summary>
		public override string CellSubType { get { return "Speech.PrivateVolume"; } }


		/// <summary>
		/// Name of this Live Cell
		/// </summary>
		public override string DisplayName { get { return T("Volume", "Live Cell Types"); } }


		/// <summary>
		/// Short description of how it works.
		/// </summary>
		public override string ShortDescription { get { return T("Displays the current audio feedback volume, and whether audio feedback is muted.", "Live Cell Types"); } }
		/// <summary>
		/// Uses the same text as ShortDescription, so both descriptions show identical wording.
		/// </summary>
		public override string LongDescription { get { return T("Displays the current audio feedback volume, and whether audio feedback is muted.", "Live Cell Types"); } }

		public override CommandCategory Category { get { return CommandCategories.SpeechPrivateVoice; } }
		/// <summary>
		/// The sort orders 1, 10 and 20 keep the volume, speed and pitch cells in that order.
		/// </summary>
		public override int SortOrder { get { return 1; } }

		/// <summary>
		/// Builds a new one-element array on each read. It links this cell to the shared
		/// SpeechPrivateVolumeCommandDefinition instance.
		/// </summary>
		public override IEnumerable<CommandDefinition> Commands { get { return new[] { SpeechPrivateVolumeCommandDefinition.Instance }; } }
		public override bool IsCaptionEditable { get { return true; } }
	}

	/// <summary>
	/// Live cell that shows the private speed. It does not override Commands, so its command list
	/// comes from the base.
	/// </summary>
	public class PrivateSpeedLiveCellInfo : LiveCellInfoDefinitionBase
	{
		public static readonly PrivateSpeedLiveCellInfo Instance = new PrivateSpeedLiveCellInfo();

		private PrivateSpeedLiveCellInfo() { }

		public override string CellSubType { get { return "Speech.PrivateSpeed"; } }

		public override string DisplayName { get { return T("Speed", "Live Cell Types"); } }
		public override string ShortDescription { get { return T("Displays the current private speech speed.", "Live Cell Types"); } }
		public override string LongDescription { get { return T("Displays the current private speech speed.", "Live Cell Types"); } }

		public override CommandCategory Category { get { return CommandCategories.SpeechPrivateVoice; } }
		/// <summary>
		/// Returns a new LibrarySymbol on each read. The pitch cell uses the same file name, so
		/// both show the same image.
		/// </summary>
		public override ISymbol Image { get { return new LibrarySymbol("[GRID3X]knob.wmf"); } }
		public override int SortOrder { get { return 10; } }

		public override bool IsCaptionEditable { get { return true; } }
	}

	/// <summary>
	/// Live cell that shows the private pitch. Apart from its key, texts and sort order, it mirrors
	/// the speed cell.
	/// </summary>
	public class PrivatePitchLiveCellInfo : LiveCellInfoDefinitionBase
	{
		public static readonly PrivatePitchLiveCellInfo Instance = new PrivatePitchLiveCellInfo();

		private PrivatePitchLiveCellInfo() { }

		public override string CellSubType { get { return "Speech.PrivatePitch"; } }

		public override string DisplayName { get { return T("Pitch", "Live Cell Types"); } }
		public override string ShortDescription { get { return T("Displays the current private speech pitch.", "Live Cell Types"); } }
		public override string LongDescription { get { return T("Displays the current private speech pitch.", "Live Cell Types"); } }

		public override CommandCategory Category { get { return CommandCategories.SpeechPrivateVoice; } }
		public override ISymbol Image { get { return new LibrarySymbol("[GRID3X]knob.wmf"); } }
		public override int SortOrder { get { return 20; } }

		public override bool IsCaptionEditable { get { return true; } }
	}
}
