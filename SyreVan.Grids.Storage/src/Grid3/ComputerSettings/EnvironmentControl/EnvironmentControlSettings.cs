/*
 * Root serializable object for transmitter configuration, under the root element
 * environmentcontrol. It holds one TransmittersSettings collection, in which the XML element name
 * selects the concrete settings type. Reading Transmitters or applying defaults first tops the
 * collection up with a new instance of each missing transmitter type. As an IStorageContainer it
 * reports only itself as a file.
 */
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.Common;

namespace SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl
{
    [XmlRoot("environmentcontrol")]
    public class EnvironmentControlSettings : SerializableBase<EnvironmentControlSettings>, IStorageContainer
    {
        /// <summary>
        /// Created in the constructor; the private setter is the only other place it is replaced.
        /// </summary>
        private TransmittersSettings _transmitters;

        /// <summary>
        /// Ten element names are mapped to settings classes; for example, an irtrans element is
        /// read as IrTransSettings.
        /// </summary>
        [XmlArray("transmitters")]
        [XmlArrayItem("bj", typeof(BjSettings))]
        [XmlArrayItem("gewa", typeof(GewaSettings))]
        [XmlArrayItem("hbg", typeof(HbgSettings))]
        [XmlArrayItem("irtrans", typeof(IrTransSettings))]
        [XmlArrayItem("itachflex", typeof(ITachFlexSettings))]
        [XmlArrayItem("nuvoton", typeof(NuvotonSettings))]
        [XmlArrayItem("zwave", typeof(ZWaveSettings))]
        [XmlArrayItem("easywave", typeof(EasyWaveSettings))]
        [XmlArrayItem("evoassist", typeof(EvoAssistSettings))]
        [XmlArrayItem("uuirt", typeof(UuirtSettings))]
        public TransmittersSettings Transmitters
        {
            get
            {
                // Reading the property changes the collection, so even a plain read can add
                // entries.
                CreateTransmittersIfNeeded();
                return _transmitters;
            }

            private set => _transmitters = value;
        }

        /// <summary>
        /// For eight types, an entry is added only when none of that type exists. For IrTrans and
        /// ITachFlex, the test is whether any entry has IsEnabled false. Example: if the only
        /// IrTrans entry is enabled, a new IrTransSettings is appended beside it. Every call
        /// repeats these checks, and nothing is added once each condition is met.
        /// </summary>
        private void CreateTransmittersIfNeeded()
        {
            if (_transmitters.OfType<BjSettings>().Count() == 0)
            {
                _transmitters.Add(new BjSettings());
            }
            if (_transmitters.OfType<GewaSettings>().Count() == 0)
            {
                _transmitters.Add(new GewaSettings());
            }
            if (_transmitters.OfType<IrTransSettings>().Where(x => !x.IsEnabled).Count() == 0)
            {
                _transmitters.Add(new IrTransSettings());
            }
            if (_transmitters.OfType<ITachFlexSettings>().Where(x => !x.IsEnabled).Count() == 0)
            {
                _transmitters.Add(new ITachFlexSettings());
            }
            if (_transmitters.OfType<ZWaveSettings>().Count() == 0)
            {
                _transmitters.Add(new ZWaveSettings());
            }
            if (_transmitters.OfType<EasyWaveSettings>().Count() == 0)
            {
                _transmitters.Add(new EasyWaveSettings());
            }
            if (_transmitters.OfType<EvoAssistSettings>().Count() == 0)
            {
                _transmitters.Add(new EvoAssistSettings());
            }
            if (_transmitters.OfType<UuirtSettings>().Count() == 0)
            {
                _transmitters.Add(new UuirtSettings());
            }
            if (_transmitters.OfType<NuvotonSettings>().Count() == 0)
            {
                _transmitters.Add(new NuvotonSettings());
            }
            if (_transmitters.OfType<HbgSettings>().Count() == 0)
            {
                _transmitters.Add(new HbgSettings());
            }
        }

        public EnvironmentControlSettings()
        {
            _transmitters = new TransmittersSettings();
        }

        /// <summary>
        /// Explicit implementation that yields only this object.
        /// </summary>
        IEnumerable<IStorageSaveable> IStorageContainer.GetFiles()
        {
            // This Serializable class corresponds to a single file. No associated resource files
            // are saved.
            yield return this;
        }

        /// <summary>
        /// The base defaults run first, then the transmitter entries are filled in, so
        /// default-initialized settings contain every checked transmitter type.
        /// </summary>
        protected override void SetDefaults()
        {
            base.SetDefaults();
            CreateTransmittersIfNeeded();
        }
    }
}
