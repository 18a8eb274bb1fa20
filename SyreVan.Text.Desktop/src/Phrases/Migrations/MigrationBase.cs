/*
 * Contract for one schema step: Up yields the SQL statements that apply it and Down yields those
 * that revert it.
 */
using System.Collections.Generic;

namespace SyreVan.Text.Phrases.Migrations
{
    public abstract class MigrationBase
		{
			public abstract IEnumerable<string> Up();
			public abstract IEnumerable<string> Down();
		}
}
