/*
 * Base view model for one user's folder. Subclasses set Settings, Accounts and UserImage, and must
 * do so before the name, image or account properties are read. Renaming the user or changing the
 * picture writes to Settings and then updates UserImage's inner symbol. A default initials image
 * replaces a missing thumbnail.
 */
using System;
using System.IO;
using System.Linq;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Framework.Symbols;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Accounts;
using SyreVan.Grids.Storage.DropBox;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.OptiKey;
using SyreVan.Grids.Storage.PCSpeak;
using SyreVan.Grids.Storage.Saw;
using SyreVan.Grids.Storage.Services;
using SyreVan.Grids.Storage.Windows;
using SyreVan.Grids.Storage.Windows.Speech;
using SyreVan.Symbols;
using SyreVan.Text;

namespace SyreVan.Grids.Storage.Grid3.Explorer
{
    public abstract class UserViewModelBase : ComponentModel.ViewModelBase
    {
        private readonly Notifications _notifications = new Notifications();

        protected UserViewModelBase(string folderPath)
        {
            FolderPath = folderPath;
        }

        /// <summary>
        /// Subclasses decide how the user's data is written locally.
        /// </summary>
        public abstract void SaveLocal();

        public Notifications Notifications
        {
            get { return _notifications; }
        }

        public UserSettings.UserSettings Settings { get; protected set; }

        public Accounts.Accounts Accounts { get; protected set; }

        public ContactSymbol UserImage { get; protected set; }

        public string FolderPath { get; }

        public bool IsPrimaryUser => Accounts.UserType == Grid3.Accounts.UserType.PrimaryUser;

        public bool IsRemoteUser => Accounts.UserType == Grid3.Accounts.UserType.RemoteEditingUser;

        /// <summary>
        /// Only a non-empty email in the online settings counts as connected.
        /// </summary>
        public bool IsConnectedToSyreVanAccount => !string.IsNullOrEmpty(Accounts.OnlineGridsSettings.Email);

        /// <summary>
        /// Requires stored Dropbox credentials together with either a connected account or a remote
        /// editing user.
        /// </summary>
        public bool IsConnectedToDropboxAccount =>
            (IsConnectedToSyreVanAccount || IsRemoteUser) && Accounts.DropboxSettings.HasCredentials;

        public string Name
        {
            get { return Settings.Name; }
            set
            {
                Settings.Name = value;
                NotifyOfPropertyChange("Name");
                // Only a user with no thumbnail shows initials, so only then does a new name call
                // for a new image.
                if (Settings.Thumbnail == null)
                {
                    UserImage.InnerSymbol = CreateDefaultImage(Name);
                }
            }
        }

        /// <summary>
        /// Builds an initials picture through the image source service. A null or blank name gives
        /// "?".
        /// </summary>
        public static DataSymbol CreateDefaultImage(string name)
        {
            var backgroundColor = Color.FromRgb(184, 197, 229);
            var foregroundColor = Colors.White;
            string initials;
            if (!string.IsNullOrWhiteSpace(name))
            {
                // Words are split on spaces only, and a word counts only if its first character is
                // alphanumeric.
                var wordInitials = name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(w => w.Substring(0, 1))
                    .Where(w => Characters.IsAlphanumeric(w[0]))
                    .ToArray();
                // The first character is taken from the trimmed name whether or not it is
                // alphanumeric. For "(x) Blue Sky" the counted words are "Blue" and "Sky", so the
                // initials are "(S". For "Blue" they are just "B".
                initials = name.Trim().Substring(0, 1);
                if (wordInitials.Length > 1)
                {
                    initials += wordInitials.Last().Substring(0, 1);
                }
            }
            else
            {
                initials = "?";
            }

            return ServiceProvider.CreateService<IImageSourceService>()
                .CreateDefaultImage(backgroundColor, foregroundColor, initials);
        }

        public DataSymbol ImageBytes
        {
            get
            {
                if (Settings.Thumbnail != null)
                {
                    // A stored thumbnail wins over generated initials.
                    return new DataSymbol(Settings.Thumbnail.Data, Settings.Thumbnail.FileName);
                }

                return CreateDefaultImage(Name);
            }
            set
            {
                // Assigning null clears the thumbnail. Otherwise the image bytes are kept, with
                // the extension taken from the symbol's picture reference.
                Settings.Thumbnail = value is null
                    ? null
                    : FileData.FromBytes(Path.GetExtension(value.PictureReference), value.ImageData, false);
                // Reading back through the getter means a cleared thumbnail shows the initials
                // image.
                UserImage.InnerSymbol = ImageBytes;
            }
        }

        /// <summary>
        /// Does nothing here. Subclasses can override it.
        /// </summary>
        public virtual void WaitForSync(bool start)
        {
        }
    }
}
