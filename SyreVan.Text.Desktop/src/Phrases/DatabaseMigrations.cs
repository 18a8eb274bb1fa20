/*
 * Keeps a table of migration objects keyed by the numbers 1 to 3, filled once by the static
 * constructor on first use of the class.
 */
using System.Collections.Generic;
using SyreVan.Text.Phrases.Migrations;

namespace SyreVan.Text.Phrases
{
    public static class DatabaseMigrations
    {
        public static Dictionary<long, MigrationBase> Migrations { get; private set; }

        static DatabaseMigrations()
        {
            // Keys must stay unique, because a duplicate key here throws when the class is first
            // used.
            Migrations = new Dictionary<long, MigrationBase> {
                {1, new Migration1()},
                {2, new Migration2()},
                {3, new Migration3()},
            };
        }
    }
}
