/*
 * Exercises small shared helpers: natural ordering of names and unique-name generation, a wrapper
 * that lets only one run of an action go at a time, filling properties from DefaultValue
 * attributes, and enum helpers.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using SyreVan.ComponentModel;

namespace SyreVan.Common.Tests
{
    public class FrameworkTests
    {
        private class Settings
        {
            /// <summary>
            /// The string becomes a Color with its last two hex digits as alpha: #F37934CC gives
            /// A=CC, R=F3, G=79, B=34.
            /// </summary>
            [DefaultValue("#F37934CC")]
            public Color HighlightColour { get; set; }

            [DefaultValue(true)]
            public bool SpeakLinks { get; set; }

            public int Untouched { get; set; } = 7;
        }

        [Fact]
        public void NamesSortNaturallyAndNewNamesAreUnique()
        {
            // Digit runs compare by value and a shorter prefix sorts first, so "Grid" < "Grid 1b"
            // < "grid 2" < "Grid 10" regardless of case.
            var sorted = new[] { "Grid 10", "grid 2", "Grid 1b", "Grid" }.OrderBy(s => s, new NaturalStringComparer(StringComparer.OrdinalIgnoreCase.Compare));
            Assert.Equal(new[] { "Grid", "Grid 1b", "grid 2", "Grid 10" }, sorted);

            Assert.Equal("Home", CollectionHelper.GetUniqueItemName("Home", false, new[] { "About" }));
            // "home" already takes the base name despite its case and "Home (2)" is in use, so the
            // next free suffix is (3).
            Assert.Equal("Home (3)", CollectionHelper.GetUniqueItemName("Home", false, new[] { "home", "Home (2)" }));
            Assert.False(CollectionHelper.ValidateName("home", "grid set", false, new[] { "Home" }, out string error));
            Assert.NotNull(error);
            Assert.False(CollectionHelper.ValidateName(" ", "grid set", false, new string[0], out error));
            Assert.True(CollectionHelper.ValidateName("New", "grid set", false, new[] { "Home" }, out error));
        }

        [Fact]
        public void SingleTaskRunsOneAtATime()
        {
            using var release = new ManualResetEventSlim();
            int runs = 0;
            // The action blocks until release is set, so the task is still running when the second
            // start is tried.
            var task = new SingleTask(() => { Interlocked.Increment(ref runs); release.Wait(); });

            Assert.True(task.TryStartTask());
            Assert.False(task.TryStartTask());
            release.Set();
            task.WaitForTask();
            Assert.True(task.TryStartTask());
            task.WaitForTask();

            Assert.Equal(2, runs);
            // A task whose third constructor argument returns false refuses to start.
            Assert.False(new SingleTask(() => { }, null, () => false).TryStartTask());
        }

        [Fact]
        public void DefaultsComeFromAttributesAndEnumValuesComeOnce()
        {
            var settings = new Settings();
            DefaultValueHelper.SetAllPropertiesToDefaultAttributes(settings);

            Assert.Equal(Color.FromArgb(0xCC, 0xF3, 0x79, 0x34), settings.HighlightColour);
            Assert.True(settings.SpeakLinks);
            Assert.Equal(7, settings.Untouched);
            Assert.Single(EnumUtility.GetValues<LicenceStates>(), v => v == LicenceStates.Licensed);
            // An unknown name yields Unknown instead of throwing.
            Assert.Equal(LicenceStates.Unknown, EnumUtility.TryParse<LicenceStates>("NoSuchState"));
        }
    }
}
