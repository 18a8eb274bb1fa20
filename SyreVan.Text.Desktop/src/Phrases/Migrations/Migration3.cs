/*
 * Adds PhraseSymbols, holding a file name and binary data per phrase and removed with its phrase
 * by cascade, plus an index on PhraseId; Down drops the index, then the table.
 */
using System.Collections.Generic;

namespace SyreVan.Text.Phrases.Migrations
{
    public class Migration3 : MigrationBase
		{
			public override IEnumerable<string> Up()
			{
				yield return @"CREATE TABLE ""PhraseSymbols"" (""Id"" INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, ""PhraseId"" INTEGER NOT NULL REFERENCES Phrases(Id) ON DELETE CASCADE, ""Filename"" TEXT NOT NULL, ""Data"" BLOB NOT NULL)";
				yield return @"CREATE INDEX PhraseSymbolsPhraseIdIndex ON PhraseSymbols(PhraseId)";
			}

			public override IEnumerable<string> Down()
			{
				yield return @"DROP INDEX PhraseSymbolsPhraseIdIndex";
				yield return @"DROP TABLE PhraseSymbols";
			}
		}
}
