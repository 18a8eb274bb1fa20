/*
 * Holds the account settings as one serializable object: online grids, Dropbox and MelmeDex
 * settings plus a user type. The constructor creates each settings object, so none starts null,
 * and a new instance is a local user.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid3.Accounts
{
	public class Accounts : SerializableBase<Accounts>, IStorageContainer
	{
		public OnlineGridsSettings OnlineGridsSettings { get; set; }

		public DropboxSettings DropboxSettings { get; set; }

		public UserType UserType { get; set; }

		public MelmeDexSettings MelmeDexSettings { get; set; }

		public Accounts()
		{
			OnlineGridsSettings = new OnlineGridsSettings();
			DropboxSettings = new DropboxSettings();
			UserType = UserType.LocalUser;
			MelmeDexSettings = new MelmeDexSettings();
		}

		/// <summary>
		/// As a storage container, it yields itself as its single saveable file.
		/// </summary>
		IEnumerable<IStorageSaveable> IStorageContainer.GetFiles()
		{
			yield return this;
		}
	}
}
