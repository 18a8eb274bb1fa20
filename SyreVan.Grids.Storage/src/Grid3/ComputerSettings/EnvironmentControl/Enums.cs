/*
 * Enumerations for environment control hardware settings. ZWaveControllerType controls its XML
 * text through XmlEnumAttribute, and TransmitterType carries Translate attributes.
 */
using SyreVan.Translation;
using System;
using System.Xml.Serialization;

namespace SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl
{
    public enum ZWaveControllerType
    {
        /// <summary>
        /// XmlSerializer writes and reads the text "1", "2" and "3" for these members, not their
        /// names. Their numeric values are 0, 1 and 2, so the XML text is one more than the value.
        /// </summary>
        [XmlEnumAttribute("1")]
        None,
        [XmlEnumAttribute("2")]
        ControlThink,
        [XmlEnumAttribute("3")]
        AeonLabs,
    }

    public enum TransmitterType
    {
        [Translate("None", "Environment Control Transmitters")]
        None,
        [Translate("EasyWave", "Environment Control Transmitters")]
        EasyWave,
        [Translate("EvoAssist", "Environment Control Transmitters")]
        EvoAssist,
        [Translate("Gewa", "Environment Control Transmitters")]
        Gewa,
        [Translate("GewaLink", "Environment Control Transmitters")]
        GewaLink,
        [Translate("IRTrans", "Environment Control Transmitters")]
        IrTrans,
        [Translate("iTach Flex", "Environment Control Transmitters")]
        ITachFlex,
        [Translate("UUIRT", "Environment Control Transmitters")]
        Uuirt,
        [Translate("Z-Wave", "Environment Control Transmitters")]
        ZWave,
        [Translate("BJ Control", "Environment Control Transmitters")]
        Bj,
        [Translate("Servus IR", "Environment Control Transmitters")]
        ServusIr,
        [Translate("Nuvoton", "Environment Control Transmitters")]
        Nuvoton,
        [Translate("Haobo", "Environment Control Transmitters")]
        Hbg,
        /// <summary>
        /// Numbered from 0 to 13. UsbTransmitter (13) is the only member without a Translate
        /// attribute.
        /// </summary>
        UsbTransmitter
    }
}
