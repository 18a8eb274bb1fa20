/*
 * Root of a user's stored settings. It holds identity and name fields, a thumbnail, and one object
 * for each settings area. The constructor gives every area a fresh non-null object, so code can
 * read nested settings on a new instance without null checks. The SetDefaults override replaces
 * the access settings with a starter set of three enabled methods. GetFiles reports this object as
 * the container's only entry.
 */
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.XmlSerialization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace SyreVan.Grids.Storage.Grid3.UserSettings
{
    public class UserSettings : SerializableBase<UserSettings>, IStorageContainer
    {
        public string UserTelemetryId { get; set; }

        public string OriginalUserTelemetryId { get; set; }

        public string OriginalDeviceId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string StartupGridSet { get; set; }

        public DateTime NameTimestamp { get; set; }

        public DateTime ThumbnailTimestamp { get; set; }

        [XmlExternalFile("thumbnail")]
        public FileData Thumbnail { get; set; }

        public UserAccessSettings AccessSettings { get; set; }

        public SpeechSettings SpeechSettings { get; set; }

        public DictionarySettings DictionarySettings { get; set; }

        public SymbolSettings SymbolSettings { get; set; }

        public EmailSettings EmailSettings { get; set; }

        public WebBrowserSettings WebBrowserSettings { get; set; }

        [XmlArray]
        [XmlArrayItem(typeof(UserLanguage))]
        public UserLanguageCollection Languages { get; set; }

        public GridPhoneSettings GridPhoneSettings { get; set; }

        public SecondScreenSettings SecondScreenSettings { get; set; }

        public UserSettings()
        {
            Description = string.Empty;
            AccessSettings = new UserAccessSettings();
            SpeechSettings = new SpeechSettings();
            DictionarySettings = new DictionarySettings();
            SymbolSettings = new SymbolSettings();
            EmailSettings = new EmailSettings();
            WebBrowserSettings = new WebBrowserSettings();
            Languages = new UserLanguageCollection();
            GridPhoneSettings = new GridPhoneSettings();
            SecondScreenSettings = new SecondScreenSettings();
        }

        protected override void SetDefaults()
        {
            GridPhoneSettings.Address = GridPhoneSettings.PreventCallCenterMigration;
            // Replaces the instance built in the constructor, so SwitchSettings also becomes a
            // fresh UserSwitchSettings. The collection initializer adds through InsertItem, and
            // the three distinct types all pass its one-per-type check.
            AccessSettings = new UserAccessSettings
            {
                AccessMethods = 
                {
                    new PointerAccessMethod {IsEnabled = true},
                    new TouchAccessMethod {IsEnabled = true},
                    new GroupScanningAccessMethod {IsEnabled = true}
                }
            };
        }

        /// <summary>
        /// Only this object is yielded; the nested settings objects are not listed separately.
        /// </summary>
        IEnumerable<IStorageSaveable> IStorageContainer.GetFiles()
        {
            yield return this;
        }
    }
}
