/*
 * Holds an editable view of one contact, identified by an id. Its fields are filled from the
 * contact manager's entries for that id or, when there is no manager, from translated sample
 * values. Every setter marks the model dirty and raises a change notification. DisplayName and
 * GroupName are derived and declare the fields they read. Clone copies the fields but not the
 * manager, so a clone's Refresh loads sample values. Phone input is filtered to allowed
 * characters, and a separate static check tests both length and characters.
 */
using System.Linq;
using System;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Framework.Symbols;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Contacts
{
    public class ContactViewModel : ViewModelBase
    {
        /// <summary>
        /// Allowed phone characters are plus, the digits, star, hash and comma.
        /// </summary>
        private static char[] _phoneChars = "+0123456789*#,".ToCharArray();

        private readonly ContactManager _contactManager;
        private readonly string _id;
        private bool _isDeleted;

        private string _name;
        private ContactSymbol _image;
        private string _email;
        private string _phone;

        internal static string SampleContactName
        {
            get { return StringTranslator.T("Sample Contact", "Grid Viewer"); }
        }

        internal static string SampleContactPhone
        {
            get { return StringTranslator.T("01632960000", "Grid Viewer"); }
        }

        internal static string SampleContactEmail
        {
            get { return StringTranslator.T("info@sample-contact.example", "Grid Viewer"); }
        }

        #region ViewModel Properties

        /// <summary>
        /// Every setter sets this, including the setters called by Refresh, so Refresh settles the
        /// final value itself at its end.
        /// </summary>
        public bool IsDirty { get; private set; }

        public string Id
        {
            get { return _id; }
        }

        public bool IsDeleted
        {
            get { return _isDeleted; }
            set
            {
                _isDeleted = value;
                IsDirty = true;
                NotifyOfPropertyChange("IsDeleted");
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                IsDirty = true;
                NotifyOfPropertyChange("Name");
            }
        }

        /// <summary>
        /// Falls back from Name to Phone to Email; for example, a blank name with phone "123" gives
        /// "123". The result can be null when all three are unset.
        /// </summary>
        [DependsOn("Name", "Phone", "Email")]
        public string DisplayName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Name))
                    return Name;
                if (!string.IsNullOrWhiteSpace(Phone))
                    return Phone;
                return Email;
            }
        }

        [DependsOn("DisplayName")]
        public string GroupName
        {
            get
            {
                //the first letter of the trimmed display name, upper-cased
                string name = (DisplayName ?? string.Empty).Trim();
                // For example, "  bob" gives "B", and a blank or whitespace-only name gives null.
                // ToUpper uses the current culture.
                return (name == string.Empty) ? null : name.Substring(0, 1).ToUpper();
            }
        }

        public ContactSymbol Image
        {
            get { return _image; }
            set
            {
                _image = value;
                IsDirty = true;
                NotifyOfPropertyChange("Image");
            }
        }

        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                IsDirty = true;
                NotifyOfPropertyChange("Email");
            }
        }

        public string Phone
        {
            get { return _phone; }
            set
            {
                _phone = ValidatePhoneNumber(value);
                IsDirty = true;
                NotifyOfPropertyChange("Phone");
            }
        }

        public bool IsEmpty
        {
            get
            {
                // True only when the model is dirty and name, phone and email are all blank, such
                // as a new contact that has not yet been filled in.
                return IsDirty && string.IsNullOrWhiteSpace(DisplayName);
            }
        }

        #endregion

        public ContactViewModel(ContactManager contactManager, string id)
        {
            _contactManager = contactManager;
            _id = id;
            // Refresh goes through the setters, so after construction IsDirty depends only on what
            // Refresh finds.
            Refresh();
        }

        private ContactViewModel(ContactViewModel clone)
        {
            _id = clone.Id;
            _name = clone.Name;
            // Wraps the same inner symbol in a new ContactSymbol, so the clone does not share the
            // wrapper with the original.
            _image = new ContactSymbol(clone.Image.InnerSymbol);
            _email = clone.Email;
            _phone = clone.Phone;
            _isDeleted = clone.IsDeleted;
            // The fields are assigned directly, bypassing the setters, so the dirty flag has to be
            // copied explicitly.
            IsDirty = clone.IsDirty;
        }

        public ContactViewModel Clone()
        {
            return new ContactViewModel(this);
        }

        public void Refresh()
        {
            if (_contactManager == null)
            {
                // In sample mode the setters leave IsDirty true, and the early return skips the
                // reset at the end of the method.
                Name = SampleContactName;
                Image = new ContactSymbol(null);
                Phone = SampleContactPhone;
                Email = SampleContactEmail;
                return;
            }

            var contacts = _contactManager.GetContacts(_id);
            // Takes the first non-blank display name among the entries, or an empty string when
            // there is none.
            Name = contacts.Select(c => c.DisplayName).FirstOrDefault(d => !string.IsNullOrWhiteSpace(d)) ?? string.Empty;
            // Uses the first entry whose image resolves; when none does, the inner symbol is null.
            Image = new ContactSymbol(contacts.Select(c => GridImageResolver.ResolveImage(c.Image, false)).FirstOrDefault(i => i != null));
            Email = contacts.Where(c => c.AddressType == ContactAddressType.Email).Select(c => c.Address).FirstOrDefault() ?? string.Empty;
            Phone = contacts.Where(c => c.AddressType == ContactAddressType.Telephone).Select(c => c.Address).FirstOrDefault() ?? string.Empty;
            // The model is dirty only when the manager returned no entries for this id.
            IsDirty = !contacts.Any();
        }

        public static string ValidatePhoneNumber(string s)
        {
            // Null or empty input gives null rather than an empty string.
            if (string.IsNullOrEmpty(s))
            {
                return null;
            }
            // Drops every disallowed character; for example, "(0) 12-34" becomes "01234".
            return new string(s.ToCharArray().Where(c => _phoneChars.Contains(c)).ToArray());
        }

        public static bool IsValidPhoneNumber(string number)
        {
            // Accepts lengths from 9 to 14 inclusive, and only if every character is an allowed
            // one.
            return 8 < number.Length && number.Length < 15 && number.ToCharArray().All(c => _phoneChars.Contains(c));
        }
    }
}
