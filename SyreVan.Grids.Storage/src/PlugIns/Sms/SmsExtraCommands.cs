/*
 * Defines six command definitions for the SMS cell: back, next, forward, delete, edit contact and
 * more contacts. Each one is a single shared object, created on first read of its static Instance
 * property. Five derive from SmsCommandDefinitionBase and supply an ID, translated display texts,
 * a sort position and symbol file names. The sixth derives from AutoContentPageCommandDefinition
 * and supplies only an ID, a category and an auto-content name. None of the types keeps per-use
 * state, so one shared object per type is enough.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Translation;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.Sms
{
	/// <summary>
	/// Definition of the back command. The private constructor means Instance is the only way to
	/// obtain an object of this type.
	/// </summary>
	public class BackCommandDefinition : SmsCommandDefinitionBase
	{
		/// <summary>
		/// Holds the shared instance. It stays null until Instance is first read and is reused from
		/// then on.
		/// </summary>
		private static BackCommandDefinition _instance;

		public static BackCommandDefinition Instance
		{
			get
			{
				// The first read creates the object and later reads return the same one, so every
				// caller shares one definition.
				if (_instance == null)
					_instance = new BackCommandDefinition();

				return _instance;
			}
		}

		/// <summary>
		/// Fixed identifier string that this definition reports as its ID.
		/// </summary>
		public override string ID { get { return "Sms.Back"; } }

		/// <summary>
		/// Each display text goes through T with the context "Sms" on every read, so it reflects
		/// whatever translation T yields at that moment.
		/// </summary>
		public override string DisplayName { get { return T("Back", "Sms"); } }
		public override string DisplayShortDescription { get { return T("Go to previous view in the SMS cell.", "Sms"); } }
		public override string DisplayDescription { get { return T("Navigate to the previous view in the SMS cell.", "Sms"); } }

		/// <summary>
		/// Sort positions in this file are Next 2, Back 4, Forward 6, EditContact 6 and Delete 7.
		/// Two commands share 6, so their relative order is decided by whatever consumes SortIndex.
		/// </summary>
		public override int SortIndex { get { return 4; } }
		/// <summary>
		/// Yields symbol file names lazily, in this order. The language argument is not consulted,
		/// so every language receives the same two names.
		/// </summary>
		protected sealed override System.Collections.Generic.IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "go-back.wmf";
			yield return "chevron_previous.wmf";
		}

		private BackCommandDefinition() { }
	}

	public class NextCommandDefinition : SmsCommandDefinitionBase
	{
		private static NextCommandDefinition _instance;

		public static NextCommandDefinition Instance
		{
			get
			{
				if (_instance == null)
					_instance = new NextCommandDefinition();

				return _instance;
			}
		}

		public override string ID { get { return "Sms.Next"; } }

		public override string DisplayName { get { return T("Next", "Sms"); } }
		public override string DisplayShortDescription { get { return T("Next SMS.", "Sms"); } }
		public override string DisplayDescription { get { return T("Select the next message or conversation in the SMS cell.", "Sms"); } }

		public override int SortIndex { get { return 2; } }
		/// <summary>
		/// Marks the command as valid for auto-repeat. It is the only definition in this file that
		/// overrides this property.
		/// </summary>
		public override bool IsValidAutoRepeatCommand { get { return true; } }
		protected sealed override System.Collections.Generic.IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "arrow_down.wmf";
		}

		private NextCommandDefinition() { }
	}

	public class ForwardCommandDefinition : SmsCommandDefinitionBase
	{
		private static ForwardCommandDefinition _instance;

		public static ForwardCommandDefinition Instance
		{
			get
			{
				if (_instance == null)
					_instance = new ForwardCommandDefinition();

				return _instance;
			}
		}

		public override string ID { get { return "Sms.Forward"; } }

		public override string DisplayName { get { return T("Forward", "Sms"); } }
		public override string DisplayShortDescription { get { return T("Forward an SMS.", "Sms"); } }
		/// <summary>
		/// Unlike the other texts in this file, this one is passed to T with the context "Email",
		/// and the string includes two trailing newline characters.
		/// </summary>
		public override string DisplayDescription { get { return T("Copies the message selected in the SMS cell into the writing area and clears the recipients.\n\n", "Email"); } }

		public override int SortIndex { get { return 6; } }
		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "forward.wmf";
		}

		private ForwardCommandDefinition() { }
	}

	public class DeleteCommandDefinition : SmsCommandDefinitionBase
	{
		private static DeleteCommandDefinition _instance;

		public static DeleteCommandDefinition Instance
		{
			get
			{
				if (_instance == null)
					_instance = new DeleteCommandDefinition();

				return _instance;
			}
		}

		public override string ID { get { return "Sms.Delete"; } }

		public override string DisplayName { get { return T("Delete", "Sms"); } }
		public override string DisplayShortDescription { get { return T("Delete SMS.", "Sms"); } }
		public override string DisplayDescription { get { return T("Delete the selected SMS message or conversation.", "Sms"); } }

		public override int SortIndex { get { return 7; } }
		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "cross.wmf";
		}

		private DeleteCommandDefinition() { }
	}

	public class EditContactCommandDefinition : SmsCommandDefinitionBase
	{
		private static EditContactCommandDefinition _instance;

		public static EditContactCommandDefinition Instance
		{
			get
			{
				if (_instance == null)
					_instance = new EditContactCommandDefinition();

				return _instance;
			}
		}

		public override string ID { get { return "Sms.EditContact"; } }

		public override string DisplayName { get { return T("Edit contact", "Sms"); } }
		public override string DisplayShortDescription { get { return T("Edit the SMS sender's contact information.", "Sms"); } }
		public override string DisplayDescription { get { return T("Open the sender of an SMS in the contacts editor.  If this person is not in your contacts, they will be added.", "Sms"); } }

		public override int SortIndex { get { return 6; } }
		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "contact.wmf";
		}

		private EditContactCommandDefinition() { }
	}

	/// <summary>
	/// Derives from AutoContentPageCommandDefinition instead of the SMS base. It overrides only ID,
	/// Category and AutoContentName, so all other behaviour comes from the base.
	/// </summary>
	public class MoreSmsContactsCommandDefinition : AutoContentPageCommandDefinition
	{
		private static MoreSmsContactsCommandDefinition _instance;

		public static MoreSmsContactsCommandDefinition Instance
		{
			get
			{
				if (_instance == null)
					_instance = new MoreSmsContactsCommandDefinition();

				return _instance;
			}
		}

		public override string ID { get { return "Sms.MoreContacts"; } }

		/// <summary>
		/// Places this command in the SMS category.
		/// </summary>
		public override CommandCategory Category { get { return CommandCategories.Sms; } }
		/// <summary>
		/// Auto-content name handed to the base, translated under the context "Auto Content".
		/// </summary>
		protected override string AutoContentName { get { return T("SMS contacts", "Auto Content"); } }

		private MoreSmsContactsCommandDefinition() { }
	}
}
