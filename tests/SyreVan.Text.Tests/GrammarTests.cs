/*
 * Exercises Verber and Nouner on grammar data read from a zip stream. It covers recognition, roots
 * and conjugation from any verb form, pronouns and question auxiliaries, noun declension, stepping
 * through noun states, and behaviour without a stream. Each zip is built from an XML file copied
 * under Data beside the test binaries, always stored as the entry verbs.xml.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using SyreVan.Text.TextProcessing.Grammar;

namespace SyreVan.Text.Tests
{
    /// <summary>Job 5: verbs are conjugated and nouns declined from a verbs.zip holding verbs.xml (VerbData version 2).</summary>
    public class GrammarTests
    {
        /// <summary>The locale's zip, holding verbs.xml, made from one of the data files beside the tests.</summary>
        private static Stream Zip(string dataFile)
        {
            var stream = new MemoryStream();
            // leaveOpen is true, so disposing the archive finishes the zip but keeps the memory
            // stream open for the reader.
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            using (var entry = zip.CreateEntry("verbs.xml").Open())
            using (var data = File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Data", dataFile)))
            {
                data.CopyTo(entry);
            }
            // Rewinds after writing, or reading would begin at the end of the stream.
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Sets time, person and number for a conjugation, leaving the other fields at their
        /// defaults.
        /// </summary>
        private static VerbState Conjugation(string time, string person, string number)
        {
            return new VerbState { VerbPart = VerbPart.Conjugation, Time = time, Person = person, Number = number };
        }

        [Fact]
        public void VerbsAreRecognisedAndConjugatedFromTheirRulesOrTheirOwnForms()
        {
            var verber = new Verber(Zip("verbs.xml"));

            Assert.True(verber.IsVerb("walked"));
            Assert.False(verber.IsVerb("cat"));
            Assert.Equal("walk", verber.GetRoot("walks"));
            // Any form can be the input: "walks" yields its past, and the irregular "did" yields
            // its present.
            Assert.Equal("walked", verber.GetVerbPart("walks", Conjugation("past", "first", "singular")));
            Assert.Equal("walks", verber.GetVerbPart("walk", Conjugation("present", "third", "singular")));
            Assert.Equal("does", verber.GetVerbPart("did", Conjugation("present", "third", "singular")));
            Assert.Equal("walking", verber.GetVerbPart("walked", new VerbState { VerbPart = VerbPart.Participle, ParticipleType = "gerund" }));
            // The expected order for "walk" is root, past, third person present, then gerund; "do"
            // has three forms.
            Assert.Equal(new[] { "walk", "walked", "walks", "walking" }, verber.GetForms("walk", new VerbState(), false).Select(f => f.Conjugate));
            Assert.Equal(new[] { "do", "did", "does" }, verber.GetForms("do", new VerbState(), true).Select(f => f.Conjugate));
        }

        [Fact]
        public void PronounsQuestionVerbsAndWhatFollowsAVerbComeFromTheData()
        {
            var verber = new Verber(Zip("verbs.xml"));

            // "They" is recognised, so pronoun lookup ignores case.
            Assert.True(verber.IsPronoun("They"));
            Assert.False(verber.IsPronoun("cat"));
            Assert.True(verber.IsQuestionAuxiliaryVerb("does"));
            Assert.False(verber.IsQuestionAuxiliaryVerb("walks"));
            // The data names what follows "liked", here a gerund participle.
            Assert.Equal("gerund", verber.GetStateFollowingVerb("liked").ParticipleType);
            Assert.Equal("they", verber.Data.GetPronoun("third", "plural"));
            Assert.Equal("you", verber.Data.GetPronoun("second", "plural"));
        }

        [Fact]
        public void WhatTheStateLeavesOpenComesFromTheWordGivenOrElseFromTheDefaults()
        {
            var verber = new Verber(Zip("verbs.xml"));

            // "does" is third person singular, so its past keeps that; the root "do" takes the default number.
            Assert.Equal("did", verber.GetVerbPart("does", new VerbState { VerbPart = VerbPart.Conjugation, Time = "past" }));
            Assert.Equal("does", verber.GetVerbPart("do", new VerbState { VerbPart = VerbPart.Conjugation, Time = "present", Person = "third" }));
            // A word that is not a verb gives an empty string, not the word itself.
            Assert.Equal(string.Empty, verber.GetVerbPart("table", Conjugation("past", "first", "singular")));
        }

        [Fact]
        public void NounsAreDeclinedByCaseAndNumber()
        {
            var nouner = new Nouner(Zip("nouns.xml"));

            Assert.True(nouner.IsNoun("cats"));
            Assert.Equal("cats'", nouner.GetNounDeclension("cat", new NounState { Case = "genitive", Number = "plural" }));
            Assert.Equal("mice", nouner.GetNounDeclension("mouse", new NounState { Case = "nominative", Number = "plural" }));
            // A word the data does not know as a noun comes back unchanged.
            Assert.Equal("table", nouner.GetNounDeclension("table", new NounState { Case = "genitive", Number = "plural" }));

            var state = nouner.GetDefaultNounState();
            Assert.Equal(new NounState { Case = "nominative", Number = "singular" }, state);
            // With no constraint, case changes before number: nominative singular, genitive
            // singular, then nominative plural. Fixing Number to plural keeps the next state
            // plural, which gives genitive plural.
            state = nouner.GetNextNounState(state, new NounState());
            Assert.Equal(new NounState { Case = "genitive", Number = "singular" }, state);
            state = nouner.GetNextNounState(state, new NounState());
            Assert.Equal(new NounState { Case = "nominative", Number = "plural" }, state);
            Assert.Equal(new NounState { Case = "genitive", Number = "plural" }, nouner.GetNextNounState(state, new NounState { Number = "plural" }));
        }

        [Fact]
        public void WithoutDataNothingIsAVerbOrANounAndWordsStayAsTheyAre()
        {
            var verber = new Verber(null);
            var nouner = new Nouner(null);

            Assert.False(verber.IsVerb("walk"));
            // Without data IsNoun answers null rather than false, so "unknown" differs from "not a
            // noun".
            Assert.Null(nouner.IsNoun("cat"));
            Assert.Equal("cat", nouner.GetNounDeclension("cat", new NounState { Number = "plural" }));
            // With nothing set in the state, GetNounNumber returns the fallback passed to it.
            Assert.Equal("plural", nouner.GetNounNumber(new NounState(), "plural"));
        }
    }
}
