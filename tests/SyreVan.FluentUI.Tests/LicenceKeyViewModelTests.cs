/*
 * Tests LicenceKeyViewModel's three-part key. Each part is cleaned as it is set, Key joins the
 * parts in order, and every part change raises its own PropertyChanged plus one KeyChanged. The
 * static StripInvalidCharacters keeps ASCII letters and digits only, dropping accented letters,
 * full-width digits and whitespace.
 */
using System.Collections.Generic;
using SyreVan.FluentUI.ViewModels;

namespace SyreVan.FluentUI.Tests
{
    public class LicenceKeyViewModelTests
    {
        [Fact]
        public void TheKeyIsItsThreePartsWithAnythingButLettersAndDigitsStripped()
        {
            var viewModel = new LicenceKeyViewModel();
            var changed = new List<string>();
            viewModel.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            int keyChanges = 0;
            viewModel.KeyChanged += (s, e) => keyChanges++;

            viewModel.Key1 = " ab-1c";
            viewModel.Key2 = "D2_e3!";
            viewModel.Key3 = "f 4 G 5";

            Assert.Equal("ab1c", viewModel.Key1);
            Assert.Equal("D2e3", viewModel.Key2);
            Assert.Equal("f4G5", viewModel.Key3);
            Assert.Equal("ab1cD2e3f4G5", viewModel.Key);
            // PropertyChanged names only the parts, never Key, while KeyChanged fires once per
            // part.
            Assert.Equal(new[] { "Key1", "Key2", "Key3" }, changed);
            Assert.Equal(3, keyChanges);
        }

        [Fact]
        public void APartNotYetEnteredCountsAsEmpty()
        {
            var viewModel = new LicenceKeyViewModel { Key2 = "ABCDE" };

            // The unset first and third parts count as empty, so the key is just the second part.
            Assert.Equal("ABCDE", viewModel.Key);
        }

        [Theory]
        [InlineData("ÄBÇ12", "B12")]
        [InlineData("１２３ab", "ab")]
        [InlineData("a\tb\r\nc", "abc")]
        public void OnlyAsciiLettersAndDigitsStay(string typed, string kept)
        {
            Assert.Equal(kept, LicenceKeyViewModel.StripInvalidCharacters(typed));
        }
    }
}
