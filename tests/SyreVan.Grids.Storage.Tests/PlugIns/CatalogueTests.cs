/*
 * Tests the command and live cell definitions that Catalogue gathers by reflection, and the
 * commands and cells built from them. The first two tests check that every definition is complete
 * and unique and that the categories form an ordered tree. The rest build commands or cell
 * parameters from an ID, check their defaults, and write them to XML and read them back, across
 * cultures, earlier parameter names and earlier cell versions. The constructor registers the
 * catalogue first, so each test starts with the platform set up and the catalogue in the global
 * service container.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Access.LiveCells;
using SyreVan.Grids.Storage.PlugIns.ComputerControl;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.Grammar;
using SyreVan.Grids.Storage.PlugIns.Miscellaneous;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.TextProcessing.Grammar;
using Email = SyreVan.Grids.Storage.PlugIns.Email;

namespace SyreVan.Grids.Storage.Tests.PlugIns
{
    public class CatalogueTests
    {
        /// <summary>
        /// xUnit creates a new instance of this class for each test, so Register runs before every
        /// test, ahead of any command built from an ID.
        /// </summary>
        public CatalogueTests() => Catalogue.Register();

        [Fact]
        public void EveryDefinitionLoadsWithItsTextsCategoryAndParametersUnderAnIdOfItsOwn()
        {
            // This is a lower bound, not an exact count. Catalogue keeps only types whose public
            // static Instance member yields a definition, so a type that loses that member would
            // drop out of the list without any error.
            Assert.True(Catalogue.Commands.Count > 450);
            foreach (var definition in Catalogue.Commands)
            {
                Assert.False(string.IsNullOrEmpty(definition.ID), definition.GetType().FullName);
                // Only definitions shown in the browser must have a display name, which is why the
                // check is written as "not shown, or named".
                Assert.True(!definition.IsDisplayedInBrowser || !string.IsNullOrEmpty(definition.DisplayName), definition.ID);
                Assert.Contains(definition.Category, CommandCategories.All);
                // The count check stands for unique parameter names, as its message says: a name
                // defined twice gives a dictionary smaller than the definition's own list.
                var parameters = ParameterDictionary.Create(definition.ParameterDefinitions);
                Assert.True(parameters.Count == definition.ParameterDefinitions.Count(), definition.ID + " names a parameter twice");
                // The execution type is worked out from the default parameters and must be a
                // member the enum actually declares.
                Assert.True(Enum.IsDefined(definition.GetExecutionType(parameters)), definition.ID);
                Assert.All(definition.GetSymbols(), Assert.NotNull);
            }
            // Duplicate IDs are checked once, after the loop, over the whole list. Grouping by ID
            // and keeping groups of more than one lists each clashing ID once, so the failure
            // names it.
            Assert.Empty(Catalogue.Commands.GroupBy(d => d.ID).Where(g => g.Count() > 1).Select(g => g.Key));

            // A lower bound on the number of cell definitions, as with the command count above.
            Assert.True(Catalogue.Cells.Count > 70);
            foreach (var cell in Catalogue.Cells)
            {
                Assert.False(string.IsNullOrEmpty(cell.DisplayName), cell.CellSubType);
                Assert.Contains(cell.Category, CommandCategories.All);
                // A cell whose Commands is null passes. Otherwise each command it lists must be
                // found in the catalogue's own command list.
                Assert.All(cell.Commands ?? Enumerable.Empty<CommandDefinition>(), c => Assert.Contains(c, Catalogue.Commands));
            }
            // Uniqueness is of the pair, so the same subtype may appear under two different cell
            // types.
            Assert.Empty(Catalogue.Cells.GroupBy(c => (c.CellType, c.CellSubType)).Where(g => g.Count() > 1).Select(g => g.Key));
            // The distinct cell types are sorted by their enum value, so the expected array must
            // follow the enum's order. Exactly these three types occur: none missing and none
            // extra.
            Assert.Equal(new[] { CellType.Workspace, CellType.AutoContent, CellType.LiveCell }, Catalogue.Cells.Select(c => c.CellType).Distinct().OrderBy(t => t));
        }

        [Fact]
        public void CommandCategoriesListEachPlugInsCategoriesUnderTheirParents()
        {
            var all = CommandCategories.All.ToList();
            // SortOrder must count 0, 1, 2, … in the order All lists the categories, with no gap
            // or repeat. For example, five categories must have the sort orders 0 to 4.
            Assert.Equal(Enumerable.Range(0, all.Count), all.Select(c => c.SortOrder));
            // Every parent comes earlier in All than any of its children, so one pass over the
            // list meets a parent before its subcategories.
            Assert.All(all.Where(c => c.Parent != null), c => Assert.True(all.IndexOf(c.Parent) < all.IndexOf(c), c.ID));
            Assert.Same(CommandCategories.Email, CommandCategories.EmailWorkspace.Parent);
            // The email workspace category takes its colour from its parent, Email.
            Assert.Equal(CommandCategories.Email.DefaultColour, CommandCategories.EmailWorkspace.DefaultColour);
            Assert.Equal("Grid 3 settings", CommandCategories.Grid3.DisplayName);

            // Each plug-in's commands fall in its own categories.
            Assert.Same(CommandCategories.ComputerControlIndirectMouse, MouseWheelDownCommandDefinition.Instance.Category);
            Assert.Same(CommandCategories.ComputerControl, CommandCategories.ComputerControlIndirectMouse.Parent);
            // These are the categories actually in use: those of every command and every cell, put
            // together in one set.
            var used = Catalogue.Commands.Select(d => d.Category).Concat(Catalogue.Cells.Select(c => c.Category)).ToHashSet();
            // A top-level category counts as used when a command or cell sits in it directly or in
            // one of its direct children. A use two levels down does not count. ReallyUseful is
            // left out of the check.
            Assert.All(all.Where(c => c.Parent == null && c != CommandCategories.ReallyUseful), c => Assert.True(used.Contains(c) || all.Any(s => s.Parent == c && used.Contains(s)), c.ID));
        }

        [Fact]
        public void CommandFromCommandIdGivesTheDefinitionWithItsParametersAtTheirDefaults()
        {
            // The command's definition is the very singleton object, not an equal copy, and its Id
            // is the string it was made from.
            var back = Command.FromCommandID("Email.Back");
            Assert.Same(Email.BackCommandDefinition.Instance, back.CommandDefinition);
            Assert.Equal("Email.Back", back.Id);

            var wheel = Command.FromCommandID("ComputerControl.MouseWheelDown");
            Assert.Same(MouseWheelDownCommandDefinition.Instance, wheel.CommandDefinition);
            // The mouse wheel's defaults are a single click, 3 repeats and a 1-second gap between
            // repeats.
            Assert.Equal(MouseWheelCommandType.SingleClick, MouseWheelCommandDefinitionBase.GetCommandType(wheel.Parameters));
            Assert.Equal(3, MouseWheelCommandDefinitionBase.GetRepeatCount(wheel.Parameters));
            Assert.Equal(TimeSpan.FromSeconds(1), MouseWheelCommandDefinitionBase.GetRepeatGap(wheel.Parameters));

            // The ID comes from the definition itself rather than a literal. A yes-command list
            // that was never set reads as null, not as an empty list.
            var question = Command.FromCommandID(QuestionCommandDefinition.Instance.ID);
            Assert.Equal("Default", QuestionCommandDefinition.GetStyleKey(question.Parameters));
            Assert.Null(QuestionCommandDefinition.GetYesCommands(question.Parameters));
        }

        [Fact]
        public void ASpeedSavedWhereTheDecimalSeparatorIsACommaReadsTheSameElsewhere()
        {
            var speed = Command.FromCommandID(MouseSpeedCommandDefinition.Instance.ID);
            // Under de-DE, 2.5 is written as "2,5", so the value is chosen to have a fractional
            // part that shows the separator.
            SetValueOptionCommandDefinition.SetSpecificDoubleValue(speed.Parameters, 2.5);
            var cell = new Cell();
            cell.Content.Commands.Add(speed);
            var serializer = CustomXmlSerializerCache.GetSerializer(typeof(Cell));
            var text = new StringBuilder();
            var culture = CultureInfo.CurrentCulture;
            try
            {
                // The cell is written under a culture whose decimal separator is a comma and read
                // under one that uses a point. The check passes only if the saved form does not
                // depend on the writer's culture.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                serializer.Serialize(text, cell);
                CultureInfo.CurrentCulture = new CultureInfo("en-GB");
                // The cast to ExternalFileLoader picks the Deserialize overload that takes a
                // loader, passing none.
                var read = serializer.Deserialize<Cell>(new MemoryStream(Encoding.UTF8.GetBytes(text.ToString())), (ExternalFileLoader)null);
                Assert.Equal(2.5, SetValueOptionCommandDefinition.GetSpecificDoubleValue(read.Content.Commands.Single().Parameters));
            }
            finally
            {
                // CurrentCulture belongs to the thread, so it is restored even when an assertion
                // fails, and later tests on this thread do not run under en-GB.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ACommandWithParametersIsWrittenAndReadBackWithItsNestedCommands()
        {
            // A question whose yes-branch nests two commands with changed parameters: a wheel set
            // to a finite repeat of 5, and a text insertion.
            var wheel = Command.FromCommandID("ComputerControl.MouseWheelUp");
            MouseWheelCommandDefinitionBase.SetCommandType(wheel.Parameters, MouseWheelCommandType.FiniteRepeat);
            MouseWheelCommandDefinitionBase.SetRepeatCount(wheel.Parameters, 5);
            var write = Command.FromCommandID("Action.InsertText");
            GrammarCommandDefinition.SetText(write.Parameters, TextBase.FromString("hello there"));
            var question = Command.FromCommandID(QuestionCommandDefinition.Instance.ID);
            QuestionCommandDefinition.SetMessage(question.Parameters, "Scroll up?");
            QuestionCommandDefinition.SetYesCommands(question.Parameters, new CommandCollection { wheel, write });
            var cell = new Cell();
            cell.Content.Commands.Add(question);

            var serializer = CustomXmlSerializerCache.GetSerializer(typeof(Cell));
            var text = new StringBuilder();
            serializer.Serialize(text, cell);
            // The repeat gap was never changed from its default, and the written text does not
            // mention it.
            Assert.DoesNotContain("repeatgap", text.ToString());
            var read = serializer.Deserialize<Cell>(new MemoryStream(Encoding.UTF8.GetBytes(text.ToString())), (ExternalFileLoader)null);

            // Assert.Single returns the only command, and fails if there are none or several.
            var readQuestion = Assert.Single(read.Content.Commands);
            Assert.Same(QuestionCommandDefinition.Instance, readQuestion.CommandDefinition);
            Assert.Equal("Scroll up?", QuestionCommandDefinition.GetMessage(readQuestion.Parameters));
            var yes = QuestionCommandDefinition.GetYesCommands(readQuestion.Parameters);
            // The nested commands come back in the order they were added.
            Assert.Equal(new[] { "ComputerControl.MouseWheelUp", "Action.InsertText" }, yes.Select(c => c.Id));
            Assert.Equal(MouseWheelCommandType.FiniteRepeat, MouseWheelCommandDefinitionBase.GetCommandType(yes[0].Parameters));
            Assert.Equal(5, MouseWheelCommandDefinitionBase.GetRepeatCount(yes[0].Parameters));
            Assert.Equal("hello there", GrammarCommandDefinition.GetText(yes[1].Parameters).Text);
            // The no-branch was never set, so it still reads as null after the round trip.
            Assert.Null(QuestionCommandDefinition.GetNoCommands(readQuestion.Parameters));
        }

        [Fact]
        public void ALiveCellsParametersStartAtTheirDefaultsRoundTripAndMigrateFromEarlierVersions()
        {
            var id = EyeVisiblityLiveCellInfo.Instance.CellSubType;
            // Fresh parameters for this live cell start with the PositioningGuide appearance and
            // the left eye.
            var parameters = CellParameters.FromLiveCellId(id);
            Assert.Equal(EyeGazeMonitorAppearance.PositioningGuide, EyeGazeLiveCellInfoDefinitionBase.GetAppearance(parameters));
            Assert.Equal(EyeVisiblityType.Left, EyeVisiblityLiveCellInfo.GetEyeType(parameters));
            EyeVisiblityLiveCellInfo.SetEyeType(parameters, EyeVisiblityType.Right);
            var cell = new Cell { Content = new CellContentModel(CellType.LiveCell, id) { Parameters = parameters } };
            var serializer = CustomXmlSerializerCache.GetSerializer(typeof(Cell));
            var text = new StringBuilder();
            serializer.Serialize(text, cell);
            var read = serializer.Deserialize<Cell>(new MemoryStream(Encoding.UTF8.GetBytes(text.ToString())), (ExternalFileLoader)null).Content.Parameters;
            // The parameters keep their live cell id through the round trip. The eye changed to
            // Right reads back as Right, and the untouched appearance keeps its default.
            Assert.Equal(id, read.Id);
            Assert.Equal(EyeVisiblityType.Right, EyeVisiblityLiveCellInfo.GetEyeType(read));
            Assert.Equal(EyeGazeMonitorAppearance.PositioningGuide, EyeGazeLiveCellInfoDefinitionBase.GetAppearance(read));

            // A cell of an earlier version keeps the look it had, and its other parameters their defaults.
            var migrated = CellParameters.CreateMigratedDefaultParameters(id);
            // Migrated defaults differ from fresh ones only in appearance: CellStyle instead of
            // PositioningGuide. The eye type stays Left.
            Assert.Equal(EyeGazeMonitorAppearance.CellStyle, EyeGazeLiveCellInfoDefinitionBase.GetAppearance(migrated));
            Assert.Equal(EyeVisiblityType.Left, EyeVisiblityLiveCellInfo.GetEyeType(migrated));
            // The digital clock's live cell gets null here, unlike the eye cell above, which gets
            // a migrated parameter set.
            Assert.Null(CellParameters.CreateMigratedDefaultParameters(Storage.PlugIns.Clock.LiveCells.DigitalClockLiveCellInfo.Instance.CellSubType));
        }

        [Fact]
        public void ParametersSavedUnderAnEarlierNameReadAsTheirCurrentMeaning()
        {
            // Verb cells once stored the infinitive and gerund as parts of their own; they now read as
            // a verb phrase of that participle type.
            var command = Command.FromCommandID("Verbs.Morphology");
            // Setting Gerund reads back as VerbPhrase, with "gerund" as the participle, while the
            // verb state reports Participle.
            VerbDataCommandDefinitionBase.SetVerbPart(command.Parameters, VerbPart.Gerund);
            Assert.Equal(VerbPart.VerbPhrase, VerbDataCommandDefinitionBase.GetVerbPart(command.Parameters));
            Assert.Equal("gerund", VerbDataCommandDefinitionBase.GetParticiple(command.Parameters));
            Assert.Equal(VerbPart.Participle, VerbMorphologyCommandDefinition.GetVerbState(command.Parameters).VerbPart);
            // Conjugation and Form are two enum names for one value, so either name works in
            // stored data.
            Assert.Equal(VerbPart.Conjugation, VerbPart.Form);

            // A word written as a verb, modal or not, shows in the cell's label unless told otherwise.
            var write = Command.FromCommandID("Action.InsertText");
            // With the label setting Undefined and no part of speech set, the caption is not set
            // programmatically.
            Assert.Equal(ShowInCellLabel.Undefined, InsertTextCommandDefinition.GetShowInCellLabel(write.Parameters));
            Assert.False(write.CommandDefinition.SetsCaptionProgrammatically(write.Parameters));
            // Each verb kind is set in turn on the same parameters, and with the label setting
            // still Undefined each one turns the programmatic caption on.
            foreach (var verb in new[] { PartOfSpeech.Verb, PartOfSpeech.VerbModal, PartOfSpeech.VerbAuxillaryModal })
            {
                GrammarCommandDefinition.SetPartOfSpeech(write.Parameters, verb);
                Assert.True(write.CommandDefinition.SetsCaptionProgrammatically(write.Parameters), verb.ToString());
            }
            // An explicit No wins over the verb part of speech that was set last.
            InsertTextCommandDefinition.SetShowInCellLabel(write.Parameters, ShowInCellLabel.No);
            Assert.False(write.CommandDefinition.SetsCaptionProgrammatically(write.Parameters));
        }

        [Fact]
        public void AMouseWheelCellRepeatsWhileActivatedOnlyWhenSetToRepeat()
        {
            var wheel = Command.FromCommandID("ComputerControl.MouseWheelDown");
            // The default single click runs once per activation without blocking. RepeatedClicks
            // and Continuous switch to a prolonged activation, held while the cell stays
            // activated; FiniteRepeat is not checked here.
            Assert.Equal(CommandExecutionType.SynchronousSingleActivationNonBlocking, wheel.CommandDefinition.GetExecutionType(wheel.Parameters));
            foreach (var repeat in new[] { MouseWheelCommandType.RepeatedClicks, MouseWheelCommandType.Continuous })
            {
                MouseWheelCommandDefinitionBase.SetCommandType(wheel.Parameters, repeat);
                Assert.Equal(CommandExecutionType.SynchronousProlongedActivation, wheel.CommandDefinition.GetExecutionType(wheel.Parameters));
            }
        }
    }
}
