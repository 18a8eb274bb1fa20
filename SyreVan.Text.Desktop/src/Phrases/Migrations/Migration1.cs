/*
 * Initial phrase schema. Up creates Phrases, PhraseWords and PhraseHistory, where the latter two
 * reference Phrases with cascading deletes; Down drops them again.
 */
using System.Collections.Generic;

namespace SyreVan.Text.Phrases.Migrations
{
    public class Migration1 : MigrationBase
		{
			public override IEnumerable<string> Up()
			{
				yield return @"CREATE TABLE ""Phrases"" (""Id"" INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, ""Content"" TEXT NOT NULL, ""Text"" TEXT NOT NULL)";
				yield return @"CREATE INDEX PhrasesTextIndex ON Phrases(Text)";

				yield return @"CREATE TABLE ""PhraseWords"" (""Id"" INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, ""PhraseId"" INTEGER NOT NULL REFERENCES Phrases(Id) ON DELETE CASCADE, ""Word"" TEXT NOT NULL)";
				
				yield return @"CREATE TABLE ""PhraseHistory"" (""Id"" INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, ""PhraseId"" INTEGER NOT NULL REFERENCES Phrases(Id) ON DELETE CASCADE, ""Latitude"" REAL, ""Longitude"" REAL, ""Timestamp"" INTEGER NOT NULL)"; 
			}

			public override IEnumerable<string> Down()
			{
				// Child tables are dropped first so no table still references Phrases when it
				// goes. Its text index is dropped explicitly before the table.
				yield return @"DROP TABLE PhraseHistory";

				yield return @"DROP TABLE PhraseWords";

				yield return @"DROP INDEX PhrasesTextIndex";
				yield return @"DROP TABLE Phrases"; 
			}
		}
}
