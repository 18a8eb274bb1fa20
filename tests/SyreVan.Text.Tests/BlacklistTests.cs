/*
 * Checks a locale's word blacklist stored as a file entry in an in-memory archive folder. A second
 * Blacklist on the same folder and file name sees the words the first one added. Matching ignores
 * case and trailing punctuation, and removing the last word deletes the entry.
 */
using SyreVan.IO.Memory;
using SyreVan.Text.TextProcessing.Speller;

namespace SyreVan.Text.Tests
{
    public class BlacklistTests
    {
        [Fact]
        public void BlacklistedWordsAreKeptInTheFolderAndMatchInAnyCase()
        {
            var folder = new MemoryArchiveFolder("user");
            var blacklist = new Blacklist("en-GB", folder, "blacklist.txt");
            blacklist.Add("Darn");
            blacklist.Add("heck");

            var reread = new Blacklist("en-GB", folder, "blacklist.txt");
            Assert.True(reread.Contains("darn"));
            Assert.True(reread.Contains("HECK"));

            reread.Remove("darn");
            reread.Remove("heck");
            Assert.Null(folder.GetEntry("blacklist.txt"));
        }

        [Fact]
        public void ABlacklistedWordMatchesWithPunctuation()
        {
            var blacklist = new Blacklist("en-GB", new MemoryArchiveFolder("user"), "blacklist.txt");
            blacklist.Add("Darn");

            Assert.True(blacklist.Contains("darn!"));
        }
    }
}
