/*
 * Holds the configured transmitter settings as a list and carries XML elements and attributes that
 * have no mapped member through the IKeepsUnknownNodes lists, which XmlSerializer skips. It also
 * maps a transmitter type to the file name of its symbol in a symbol library.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.Symbols;

namespace SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl
{
    public class TransmittersSettings : List<TransmitterSettingsBase>, IKeepsUnknownNodes
    {
        [XmlIgnore]
        public List<XElement> UnknownElements { get; set; }

        [XmlIgnore]
        public List<XAttribute> UnknownAttributes { get; set; }

        /// <summary>
        /// Hbg maps to ecu.wmf and yields a symbol for "[GRID3X]ecu.wmf"; a type with no mapped
        /// file, such as ServusIr, yields null.
        /// </summary>
        public LibrarySymbol GetLibrarySymbol(TransmitterType value)
        {
            string librarySymbolReference = GetLibrarySymbolReference(value);

            if (!string.IsNullOrEmpty(librarySymbolReference))
                return new LibrarySymbol(
                    string.Format("[GRID3X]{0}", librarySymbolReference));

            return null;
        }

        /// <summary>
        /// Some types share a picture: Gewa and GewaLink both use gewa.wmf, and Hbg and Nuvoton
        /// both use ecu.wmf.
        /// </summary>
        private string GetLibrarySymbolReference(TransmitterType value)
        {
            switch (value)
            {
                case TransmitterType.Bj:
                    return "bj.wmf";
                case TransmitterType.EvoAssist:
                    return "evoassist.jpg";
                case TransmitterType.EasyWave:
                    return "easywave.wmf";
                case TransmitterType.Gewa:
                    return "gewa.wmf";
                case TransmitterType.GewaLink:
                    return "gewa.wmf";
                case TransmitterType.Hbg:
                    return "ecu.wmf";
                case TransmitterType.IrTrans:
                    return "irtrans.wmf";
                case TransmitterType.ITachFlex:
                    return "itachflex.wmf";
                case TransmitterType.Nuvoton:
                    return "ecu.wmf";
                case TransmitterType.Uuirt:
                    return "uuirt.wmf";
                case TransmitterType.ZWave:
                    return "zwave.wmf";
                default:
                    return null;
            }
        }
    }
}
