/*
 * Display model for one phone view: it mirrors the plug-in's line state and number as bindable
 * properties, and during a call it shows a resolved contact's caption and image in place of the
 * digits. It subscribes to contact resolution changes, the plug-in's NumberChanged and the
 * connector's LineStateChanged, and all of these subscriptions are removed on disposal. The
 * constructor runs the line-state and number handlers once to set the first values. Without a
 * plug-in the line counts as disconnected and the number shows the sample contact phone.
 */
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Contacts;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Symbols;
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone
{
    public class PhoneViewModel : LiveCellContentViewModelBase
    {
        #region Properties

        /// <summary>
        /// Each setter raises a change notification only when the value changes. OnLineStateChanged
        /// sets the three line flags together, and at most one of them is true.
        /// </summary>
        public bool IsDisconnected
        {
            get => _isDisconnected;
            protected set
            {
                if (_isDisconnected != value)
                {
                    _isDisconnected = value;
                    NotifyOfPropertyChange(nameof(IsDisconnected));
                }
            }
        }
        private bool _isDisconnected = false;

        public bool IsOffHook
        {
            get => _isOffHook;
            protected set
            {
                if (_isOffHook != value)
                {
                    _isOffHook = value;
                    NotifyOfPropertyChange(nameof(IsOffHook));
                }
            }
        }
        private bool _isOffHook = false;

        public bool IsRinging
        {
            get => _isRinging;
            protected set
            {
                if (_isRinging != value)
                {
                    _isRinging = value;
                    NotifyOfPropertyChange(nameof(IsRinging));
                }
            }
        }
        private bool _isRinging = false;

        /// <summary>
        /// Holds the digits from the plug-in. While the line is off hook or ringing and a contact
        /// is resolved, it holds the contact's caption instead.
        /// </summary>
        public string Number
        {
            get => _number;
            protected set
            {
                if (_number != value)
                {
                    _number = value;
                    NotifyOfPropertyChange(nameof(Number));
                }
            }
        }
        private string _number;

        /// <summary>
        /// True for any Number with a non-whitespace character, including a contact caption.
        /// </summary>
        [SyreVan.ComponentModel.DependsOn(nameof(Number))]
        public bool HasNumber => !string.IsNullOrWhiteSpace(Number);

        public ISymbol Image
        {
            get => _image;
            protected set
            {
                if (_image != value)
                {
                    _image = value;
                    NotifyOfPropertyChange(nameof(Image));
                }
            }
        }
        private ISymbol _image = null;

        #endregion Properties
        #region Fields

        private readonly PhonePlugIn _plugIn;
        private readonly ContactCacheManager _contactCacheManager;

        private ContactCellContent _contact;

        #endregion Fields

        #region Constructors

        public PhoneViewModel(PhonePlugIn plugIn)
        {
            _contactCacheManager = GridApp.UserContacts;
            AddDisposableEventHandler(h => _contactCacheManager.ResolveChanged += h, h => _contactCacheManager.ResolveChanged -= h, OnContactResolveChanged);

            _plugIn = plugIn;

            if (_plugIn != null)
            {
                AddDisposableEventHandler<EventHandler<string>>(h => _plugIn.NumberChanged += h, h => _plugIn.NumberChanged -= h, OnNumberChanged);

                if (_plugIn.PhoneConnector != null)
                {
                    AddDisposableEventHandler(h => _plugIn.PhoneConnector.LineStateChanged += h, h => _plugIn.PhoneConnector.LineStateChanged -= h, OnLineStateChanged);
                }
            }

            // The order matters: the line flags are set first, so the number handler below already
            // knows whether to swap in a caption or enqueue a ringing notification.
            OnLineStateChanged(this, EventArgs.Empty);
            OnNumberChanged(this, _plugIn == null ? Framework.Contacts.ContactViewModel.SampleContactPhone : _plugIn.Number);
        }

        #endregion Constructors
        #region Internal Methods
        /// <summary>
        /// Public wrapper so that code outside the class can raise a notification for any property
        /// name.
        /// </summary>
        public void RaisePropertyChange(string propertyName) => NotifyOfPropertyChange(propertyName);
        #endregion Internal Methods




        #region Private Methods

        private void OnLineStateChanged(object sender, EventArgs e)
        {
            var lineState = (_plugIn == null || _plugIn.PhoneConnector == null) ? PhoneLineState.Disconnected : _plugIn.PhoneConnector.LineState;

            IsDisconnected = lineState == PhoneLineState.Disconnected;
            IsOffHook = lineState == PhoneLineState.OffHook;
            IsRinging = lineState == PhoneLineState.Ringing;

            OnLineStateOrNumberChanged();
        }

        /// <summary>
        /// Sets the raw number, then re-resolves the contact, which may replace Number with a
        /// caption. Only while the line is ringing does it enqueue a call notification, and its
        /// text uses Number after any replacement. The extra "Incoming call" text is passed only
        /// when no contact was found.
        /// </summary>
        private void OnNumberChanged(object sender, string e)
        {
            Number = e;

            OnContactResolveChanged(sender, EventArgs.Empty);

            if (IsRinging)
            {
                var contactCellContent = _contact; // copy for closure
                Notification.Enqueue(string.Format(Translation.StringTranslator.T("{0} is calling", "Speech Settings", null, null), Number), new LibrarySymbol("[GRID3X]phone_up.wmf"), CommandCategories.Phone.DefaultColour, null, contactCellContent == null ? Translation.StringTranslator.T("Incoming call", "Speech Settings", null, null) : null);
            }
        }

        /// <summary>
        /// Always resolves from the plug-in's raw Number, not this Number, which may already hold a
        /// caption. The app-wide contact cache is tried first, and the plug-in's own ContactManager
        /// only when that returns null. Without a plug-in the lookup uses an empty string.
        /// </summary>
        private void OnContactResolveChanged(object sender, EventArgs e)
        {
            var number = _plugIn == null ? string.Empty : _plugIn.Number;

            var contact = _contactCacheManager.Resolve(number, ContactAddressType.Phone);
            if (contact == null && _plugIn != null && _plugIn.ContactManager != null)
            {
                contact = _plugIn.ContactManager.Resolve(number, ContactAddressType.Phone);
            }

            _contact = contact;
            Image = _contact?.Image;

            OnLineStateOrNumberChanged();
        }

        /// <summary>
        /// Only swaps in a caption. When the line is idle or no contact is resolved, Number keeps
        /// whatever was last set.
        /// </summary>
        private void OnLineStateOrNumberChanged()
        {
            if (IsOffHook || IsRinging)
            {
                if (_contact != null)
                {
                    Number = _contact.Caption;
                }
            }
        }

        #endregion Private Methods        
    }
}
