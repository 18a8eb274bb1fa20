/*
 * Holds an observable list of commands, gathers the images and files of every command in it, and
 * compares two lists by content. Equals matches two collections only when they hold equal commands
 * in the same order, and GetHashCode is built from the elements.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.Grids.Storage.XmlSerialization.Mappings.TypeSerializers;

namespace SyreVan.Grids.Storage.Grid3.Common
{
	public class CommandCollection : ObservableCollection<Command>, IStorageSerializable
	{
		#region IStorableConcrete

		/// <summary>
		/// Kept for the storage serializer; nothing in this class reads or writes it.
		/// </summary>
		XElement IStorageSerializable.OriginalElement { get; set; }

		#endregion

		public CommandCollection(IEnumerable<Command> commands)
			: base(commands)
		{
		}

		public CommandCollection()
		{
		}

		public IEnumerable<GridImage> GetImages()
		{
			// Deferred, so the commands are walked only when the result is enumerated, and later
			// changes to the list show up in it.
			return this.SelectMany(x => x.GetImages());
		}

		public IEnumerable<EmbeddedFileData> GetFiles()
		{
			return this.SelectMany(x => x.GetFiles());
		}

		public override bool Equals(object obj)
		{
			var other = obj as CommandCollection;
			// Order matters: [a, b] and [b, a] are unequal, and a null argument or one that is not
			// a CommandCollection gives false.
			if (other == null || this.Count() != other.Count())
			{
				return false;
			}
			for (var i = 0; i < this.Count(); i++)
			{
				if (!this[i].Equals(other[i]))
				{
					return false;
				}
			}
			return true;
		}

		public override int GetHashCode()
		{
			if (!this.Any())
			{
				// An empty collection hashes to 0.
				return 0;
			}

			object[] value = this.ToArray();
			return HashCodeHelper.HashObjects(value);
		}
	}
}
