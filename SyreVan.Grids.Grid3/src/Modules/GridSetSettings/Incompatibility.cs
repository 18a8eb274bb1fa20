/*
 * Holds one problem: its type, an ID and an optional context such as the limit that was exceeded.
 * The comparer matches on type and ID only, so entries that differ only in Context count as
 * duplicates.
 */
namespace SyreVan.Grids.Grid3.Modules.GridSetSettings
{
	using System.Collections.Generic;

	public class Incompatibility
	{
		public IncompatibilityType Type
		{
			get;
			set;
		}

		public string ID
		{
			get;
			set;
		}

		public string Context
		{
			get;
			set;
		}

		public Incompatibility(IncompatibilityType type, string id, string context = null)
		{
			Type = type;
			// Wraps the ID in single quotes, so a null id becomes ''.
			ID = $"'{id}'";
			Context = context;
		}

		public override string ToString()
		{
			return $"{Type} : {ID}";
		}

		public class EqualityComparer : IEqualityComparer<Incompatibility>
		{
			public bool Equals(Incompatibility x, Incompatibility y)
			{
				return x.Type == y.Type && x.ID == y.ID;
			}

			public int GetHashCode(Incompatibility obj)
			{
				return $"{obj.Type}{obj.ID}".GetHashCode();
			}
		}
	}
}
