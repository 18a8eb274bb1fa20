/*
 * Provides the auto-content source for phone contacts, which turns a contact cell into a command
 * carrying that contact's address. Also maps keypad characters to their DTMF low (row) and high
 * (column) tone frequencies.
 */
using System;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Fabrication;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Contacts;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.Phone;
using SyreVan.Grids.Storage.PlugIns.Phone.AutoContentCells;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone
{
    /// <summary>
    /// Each keypad key sounds one row tone from GetLow together with one column tone from GetHigh;
    /// for example, '5' gives 770 Hz and 1336 Hz.
    /// </summary>
    internal static class DtmfFrequencies
    {
        // reference: http://en.wikipedia.org/wiki/Dual-tone_multi-frequency_signaling
        public static int GetLow(char c)
        {
            // Keypad rows are 1 2 3 A, 4 5 6 B, 7 8 9 C and * 0 # D, from the lowest tone to the
            // highest.
            switch (c)
            {
            case '1':
            case '2':
            case '3':
            case 'A':
                return 697;
            case '4':
            case '5':
            case '6':
            case 'B':
                return 770;
            case '7':
            case '8':
            case '9':
            case 'C':
                return 852;
            case '*':
            case '0':
            case '#':
            case 'D':
                return 941;
            }
            // Any character outside the sixteen keypad symbols ends here, including lowercase 'a'
            // to 'd' and spaces.
            throw new ArgumentOutOfRangeException();
        }

        public static int GetHigh(char c)
        {
            // Keypad columns are 1 4 7 *, 2 5 8 0, 3 6 9 # and the A to D column.
            switch (c)
            {
            case '1':
            case '4':
            case '7':
            case '*':
                return 1209;
            case '2':
            case '5':
            case '8':
            case '0':
                return 1336;
            case '3':
            case '6':
            case '9':
            case '#':
                return 1477;
            case 'A':
            case 'B':
            case 'C':
            case 'D':
                return 1633;
            }
            throw new ArgumentOutOfRangeException();
        }
    }

    public class PhoneAutoContentSource : ContactsAutoContentSourceBase
    {
        public override AutoContentInfoDefinitionBase CellInfo
        {
            get { return PhoneContactsAutoContentInfo.Instance; }
        }

        /// <summary>
        /// The base is given the TelephoneNumber address type, so this source works with contacts'
        /// telephone addresses.
        /// </summary>
        public PhoneAutoContentSource(IPlugInDefinition plugInDefinition) : base(ContactAddressType.TelephoneNumber)
        {
        }

        /// <summary>
        /// Each call builds a new phone command, and the cell content's Address becomes the
        /// command's number parameter.
        /// </summary>
        protected override Command GetCommand(ContactCellContent cellContent)
        {
            var command = new Command(PhoneAutoContentCommandDefinition.Instance);
            PhoneAutoContentCommandDefinition.SetNumber(command.Parameters, cellContent.Address);
            return command;
        }

        /// <summary>
        /// Sample cells hold a contact with only a display name; in English, index 3 yields "Phone
        /// contact 3".
        /// </summary>
        public static CellContentBase CreateSampleContent(int index)
        {
            return new ContactCellContent(new Contact
            {
                DisplayName = String.Format(StringTranslator.T("Phone contact {0}", "Auto Content"), index)
            });
        }
    }
}
