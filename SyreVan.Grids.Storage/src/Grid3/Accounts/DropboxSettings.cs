using System;

using System.Collections.ObjectModel;

using SyreVan.Grids.Storage.Synchronisation.Dropbox;
using SyreVan.Grids.Storage.Synchronisation.Dropbox.Jobs;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.Accounts
{
    // This entire object is serialized as XML into settings files.
    // Whenever you make changes to this object you need to think carefully
    // about forwards and backwords compatability.
    public class DropboxSettings : KeepsUnknownNodesBase
    {
        public event EventHandler DropboxSettingsChanged;
        public string Email { get; set; }
        public string Token { get; set; }
        public string Secret { get; set; }
        public string Cursor { get; set; } // LEGACY. Dbx over, cursors for each file in each directory

        private bool _isSuspended;

        [System.Xml.Serialization.XmlIgnore]
        public bool IsSuspended
        {
            set
            {
                _isSuspended = value;
                DropboxSettingsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool HasCredentials => !_isSuspended && (!string.IsNullOrEmpty(OAuth2Token) || (!string.IsNullOrEmpty(Token) && !string.IsNullOrEmpty(Secret)));
        public string OAuth2Token { get; set; }
        public string OAuth2TokenForSync { get { return _isSuspended ? null : OAuth2Token; } } // Required because getter & setter ordering in Grid3.Gui.DropboxCredentialsControl
        public DateTime AuthTokenTimestamp { get; set; }
        public FileState FileState { get; set; } // Important Only used for Dbx v2. Files we know about within DBx and their state.

        [System.Xml.Serialization.XmlArray]
        [System.Xml.Serialization.XmlArrayItem(typeof(DownloadRemoteFileJob))]
        [System.Xml.Serialization.XmlArrayItem(typeof(UpdateRemoteFileJob))]
        [System.Xml.Serialization.XmlArrayItem(typeof(DeleteRemoteFileJob))]
        [System.Xml.Serialization.XmlArrayItem(typeof(ConfirmDeleteLocalFileJob))]
        public Collection<RemoteJob> RemoteQueue { get; set; }

        [System.Xml.Serialization.XmlArray]
        [System.Xml.Serialization.XmlArrayItem(typeof(UpdateLocalFileJob))]
        [System.Xml.Serialization.XmlArrayItem(typeof(DeleteLocalFileJob))]
        public Collection<LocalJob> LocalQueue { get; set; }

        // Loads from the xml or defaults.
        public DropboxSettings()
        {
            FileState = new FileState();
            RemoteQueue = new Collection<RemoteJob>();
            LocalQueue = new Collection<LocalJob>();
        }

        public void ResetCredentials()
        {
            FileState.FilesDictionary.Clear();
            LocalQueue.Clear();
            RemoteQueue.Clear();

            SetCredentials(null, null, null);
        }

        public void SetCredentials(string token, string secret, string oAuth2Token)
        {
            if (Token != token || Secret != secret || OAuth2Token != oAuth2Token)
            {
                Token = token;
                Secret = secret;
                OAuth2Token = oAuth2Token;

                Cursor = null; // dbx1
            }
            DropboxSettingsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
