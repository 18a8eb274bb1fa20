/*
 * Describes the phone dialling area workspace cell through a single static instance. It gives the
 * cell's subtype, the Phone category, and translated short and long descriptions. The long
 * description explains dialling, answering and playing DTMF tones during a call.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone.WorkspaceCells
{
	/// <summary>
	/// Workspace Info for <c>Phone.Dialler</c> cells
	/// </summary>
	public class DiallerWorkspaceInfo : WorkspaceInfoDefinitionBase
	{
		/// <summary>
		/// Private, so Instance holds the only instance created here.
		/// </summary>
		private DiallerWorkspaceInfo()
		{
		}

		public override string CellSubType
		{
			// The subtype is just Phone, without a suffix.
			get { return "Phone"; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T("Phone dialling area", "Workspace Types"); }
		}

		public override string ShortDescription
		{
			get { return StringTranslator.T("Dialing area for making phone calls.", "Workspace Types"); }
		}

		public override string LongDescription
		{
			// The whole multi-paragraph text, line breaks included, goes to StringTranslator.T as
			// one string, so editing any part of it changes the whole string that is looked up.
			get { return StringTranslator.T("Dialing area for making phone calls.\n\nEnter a number here and then use the Dial / answer command to make a call.\n\nWhen there is an incoming call the number will show here.  Use the Dial / answer command to answer the cell.\n\nWhen you are on a call, you can enter numbers here to play DTMF tones for accessing phone menus.", "Workspace Types"); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Phone; }
		}

		/// <summary>
		/// A public static field that, unlike the other definitions' Instance fields, is not
		/// readonly.
		/// </summary>
		public static DiallerWorkspaceInfo Instance = new DiallerWorkspaceInfo();
	}
}
