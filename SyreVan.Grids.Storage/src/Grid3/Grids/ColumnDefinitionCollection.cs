/*
 * An observable list of column definitions that keeps an XElement for IStorageSerializable.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid3.Grids
{
	public class ColumnDefinitionCollection : ObservableCollection<ColumnDefinition>, IStorageSerializable
	{
		XElement IStorageSerializable.OriginalElement { get; set; }

		/// <summary>
		/// Creates columnCount separate default columns; for example, 6 gives six Medium columns.
		/// Repeat only supplies the count, and its strings are discarded.
		/// </summary>
		public ColumnDefinitionCollection(int columnCount) : this(Enumerable.Repeat("", columnCount).Select(x => new ColumnDefinition()))
		{
		}

		public ColumnDefinitionCollection(IEnumerable<ColumnDefinition> items) : base(items)
		{

		}
		public ColumnDefinitionCollection() : base()
		{}
	}
}
