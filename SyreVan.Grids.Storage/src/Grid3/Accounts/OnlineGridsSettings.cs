/*
 * Holds the remembered online-grids email, password and remote editee email.
 * OnlineGridsSettingsChanged is raised only when SetCredentials actually changes one of the three
 * values, and ResetCredentials clears all three through that same path.
 */
using System;

using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.Accounts
{
    /// <summary>
    /// Saves the contents of a user's currently-remembered password, etc.
    /// </summary>
    public class OnlineGridsSettings : KeepsUnknownNodesBase
    {
        public event EventHandler OnlineGridsSettingsChanged;
        public string Email { get; set; }
        public string Password { get; set; }
        public string RemoteEditeeEmail { get; set; }

        public void ResetCredentials()
        {
            SetCredentials(null, null, null);
        }

        public void SetCredentials(string email, string password, string remoteEditeeEmail = null)
        {
            // Strings compare by value, so repeating the current values raises no event; a second
            // reset after a first one, null against null, is also silent.
            if (Email != email || Password != password || RemoteEditeeEmail != remoteEditeeEmail)
            {
                Email = email;
                Password = password;
                RemoteEditeeEmail = remoteEditeeEmail;

                RaiseOnlineGridsSettingsChanged();
            }
        }

        private void RaiseOnlineGridsSettingsChanged()
        {
            OnlineGridsSettingsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
