/*
 * Phone plug-in that keeps the number being dialled and connects it to the phone service. Keypad
 * text, dial, delete and clear calls all pass through SetNumber, which raises NumberChanged for
 * view models such as PhoneViewModel. Incoming calls from the service also go through SetNumber
 * with fromPhone set, and while the line is ringing only those calls change the number. The
 * constructor gets the managers and the connector, restores saved state, subscribes to incoming
 * calls and creates the shared Phone and CallLog view models, which are disposed with the plug-in.
 */
using SyreVan.Annotations;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Modules.GridViewer.Services;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Phone;
using SyreVan.Grids.Storage.Services;
using System;
using System.Threading.Tasks;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone
{
    public class PhonePlugIn : WorkspacePlugIn
    {
        #region Fields

        #endregion Fields

        #region Events

        /// <summary>
        /// Raised by SetNumber with the number as it was passed in, after Number has been updated.
        /// </summary>
        internal event EventHandler<string> NumberChanged;

        #endregion Events

        #region Properties

        internal PhoneViewModel Phone { get; private set; }
        internal PhoneConversationsViewModel CallLog { get; private set; }
        internal IGridPhoneService PhoneConnector { get; private set; }

        internal ContactManager ContactManager { get; private set; }
        internal MessageManager MessageManager { get; private set; }

        internal string Number { get; private set; } = string.Empty;

        #endregion Properties

        #region Constructors

        public PhonePlugIn(PhonePlugInDefinition definition, GridViewer gridViewer, PhonePlugInState plugInState) 
            : base(definition, gridViewer)
        {
            MessageManager = GridApp.UserMessages.GetManager(definition.ID);
            ContactManager = GridApp.UserContacts.GetManager(definition.ID);
            PhoneConnector = GridApp.GridPhoneService;

            // Runs after PhoneConnector is set, because SetNumber reads its LineState. A
            // NumberChanged raised here has no view-model subscribers yet, but PhoneViewModel
            // reads Number directly when it is created below.
            plugInState?.ApplyTo(this);
            if (PhoneConnector != null) // the ringing phone's caller is the number shown
                AddDisposableEventHandler<EventHandler<string>>(h => PhoneConnector.IncomingCall += h, h => PhoneConnector.IncomingCall -= h, (s, number) => SetNumber(number, true));

            Phone = AddDisposable(new PhoneViewModel(this));
            CallLog = AddDisposable(new PhoneConversationsViewModel(this));
        }

        protected override IWorkspacePlugInState CreatePlugInState() => new PhonePlugInState();

        /// <summary>
        /// Only the "Phone.Contacts" type yields a source; any other type returns null.
        /// </summary>
        protected override AutoContentSource CreateAutoContentSource(string autoContentType)
        {
            switch (autoContentType)
            {
                case "Phone.Contacts":
                    return new PhoneAutoContentSource(Definition);
            }

            return null;
        }
        #endregion Constructors

        #region Events

        /// <summary>
        /// Handles the text one character at a time: a backspace removes the last digit, and any
        /// character for which ValidatePhoneNumber returns non-empty text is dialled. All other
        /// characters are dropped.
        /// </summary>
        public void OnTextInput([NotNull] string text)
        {
            if (text != null)
            {
                var characters = text.ToCharArray();
                foreach (var character in characters)
                {
                    if (character == '\b')
                    {
                        DeleteDigit();
                    }
                    else if (!string.IsNullOrEmpty(Framework.Contacts.ContactViewModel.ValidatePhoneNumber(character.ToString())))
                    {
                        Dial(character);
                    }
                }
            }
        }

        #endregion Events

        #region Internal Methods

        /// <summary>
        /// Appends the character to Number. Only while the line is off hook does it play that key's
        /// two DTMF tones for 250 ms and then pause the calling thread for another 100 ms. '+' and
        /// ',' are appended without a tone.
        /// </summary>
        internal void Dial(char number)
        {
            SetNumber(Number + number, false);

            if (PhoneConnector.LineState == PhoneLineState.OffHook &&
                number != '+' && number != ',')
            {
                using (var player = ServiceProvider.CreateService<ISoundPlayer>())
                {
                    player.PlaySound(new[] { DtmfFrequencies.GetLow(number), DtmfFrequencies.GetHigh(number) }, 250);
                }

                Task.Delay(100).Wait();
            }
        }

        /// <summary>
        /// Removes up to count trailing characters. With Number "0123", count 1 gives "012", and
        /// count 10 gives "" because the length is clamped at zero.
        /// </summary>
        internal void DeleteDigit(int count = 1) => SetNumber(Number.Substring(0, Math.Max(0, Number.Length - count)), false);

        internal void Clear() => SetNumber(string.Empty, false);

        /// <summary>
        /// While the line is ringing, only calls with fromPhone true (the IncomingCall handler) are
        /// applied, so keypad input, clearing and state restore are ignored. A null number is
        /// stored as empty.
        /// </summary>
        internal void SetNumber(string number, bool fromPhone)
        {
            if (PhoneConnector.LineState == PhoneLineState.Ringing && !fromPhone)
                return;

            Number = number ?? string.Empty;
            NumberChanged?.Invoke(this, number);
        }

        /// <summary>
        /// Null, empty or whitespace-only numbers are not passed to the connector.
        /// </summary>
        internal void Call(string number)
        {
            if (!string.IsNullOrWhiteSpace(number))
            {
                PhoneConnector.Call(number);
            }
        }

        /// <summary>
        /// Passes the connector's current AudioOutVolume, a setter for it, a step of 10, the volume
        /// indicator definition and the grid viewer to ToggleCommandUtility.SetValueOption.
        /// </summary>
        internal void SetVolume(SetValueOptions option, int specificValue = 0)
        {
            ToggleCommandUtility.SetValueOption
            (
                option: option
                , specificValue: specificValue
                , currentValue: PhoneConnector.AudioOutVolume
                , set: (value) => PhoneConnector.AudioOutVolume = value
                , indicator: PhoneVolumeCommandDefinition.Instance
                , gridViewer: GridViewer
                , increment: 10
                );
        }

        #endregion Internal Methods
    }
}
