/*
 * Adds lookup indexes on the PhraseId columns of PhraseWords and PhraseHistory and on
 * PhraseWords.Word; Down removes the same three in reverse order.
 */
using System.Collections.Generic;

namespace SyreVan.Text.Phrases.Migrations
{
    public class Migration2 : MigrationBase
		{
			public override IEnumerable<string> Up()
			{
				yield return @"CREATE INDEX PhraseWordsPhraseIdIndex ON PhraseWords(PhraseId)";
				yield return @"CREATE INDEX PhraseWordsTextIndex ON PhraseWords(Word)";
				yield return @"CREATE INDEX PhraseHistoryPhraseIdIndex ON PhraseHistory(PhraseId)";
			}

			public override IEnumerable<string> Down()
			{
				yield return @"DROP INDEX PhraseHistoryPhraseIdIndex";
				yield return @"DROP INDEX PhraseWordsTextIndex";
				yield return @"DROP INDEX PhraseWordsPhraseIdIndex";
			}
		}
}
