/*
 * End-to-end tests of the program run as a separate process on a temporary copy of the sample
 * data. Each test adds settings, pages, media or grid sets through HeadlessProgram, then starts
 * the program and types lines to it. It then waits for text in the program's standard output,
 * which serves as its log. A typed line names a cell by its caption or names a command directly.
 * Program.Mark limits a wait to what is logged after a step.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using static SyreVan.Grids.Grid3.App.Tests.HeadlessProgram;

namespace SyreVan.Grids.Grid3.App.Tests
{
    /// <summary>The program as the README starts it, on a data folder of the test's own, the user typing lines to it.</summary>
    public class ProgramTests
    {
        /// <summary>A touch on a speak cell is spoken with the sample user's voice even when "quit" follows at once, and the program then ends.</summary>
        [Fact]
        public void TheStartSpeaksTheCellTouchedAndEndsOnQuit()
        {
            using var program = new HeadlessProgram();
            program.Start();
            // Nothing is awaited before Quit, so the spoken line must be logged before the program
            // exits.
            program.Type("Thank you");

            // Quit types "quit", closes input and returns the exit code; 0 means a normal end.
            Assert.Equal(0, program.Quit());
            Assert.Contains("Speaking 'Thank you' with 'English (Received Pronunciation)", program.Log);
        }

        [Fact]
        public void WithTelemetryOnTheStartOpensTheUsersSession()
        {
            using var program = new HeadlessProgram();
            program.Write("Settings/ComputerSettings.xml",
                "<ComputerSettings><TelemetrySettings><IsTelemetryEnabled>true</IsTelemetryEnabled><HasTelemetryDialogBeenDisplayed>true</HasTelemetryDialogBeenDisplayed></TelemetrySettings></ComputerSettings>");
            program.Start();

            Assert.Equal(0, program.Quit());
            Assert.Contains("Telemetry event 'UserSession.Start'", program.Log);
        }

        [Fact]
        public void TheExplorerOpensAnotherGridSetByNameInTheViewerForUseAndEditing()
        {
            using var program = new HeadlessProgram();
            // A one-grid set named "Other" whose single cell speaks "Hi there" when touched.
            program.WriteGridSet("Other", ("Start", new[] { Button("Hi", Command("Speech.SpeakNow", ("text", "Hi there"))) }));
            program.Start();

            program.Type("Settings.GridExplorer");
            program.WaitFor("Grid Explorer: ");
            // Typing "Other" before the listing is shown could be missed, so the test waits for
            // the name first.
            program.WaitFor("Other");
            program.Type("Other", "Hi");

            // WriteGridSet lays cells out left to right from column 0, so the only cell sits at
            // [0,0].
            program.WaitFor("Grid 'Start' of 'Other': [0,0] Hi");
            program.WaitFor("Speaking 'Hi there'");
            // Opened from the explorer, it can be edited.
            program.Type("Settings.EditMode");
            program.WaitFor("Grid Editor: Grid 'Start' of 'Other'");
        }

        /// <summary>Lines typed at once, through a jump to another grid set, back (a cell and a command) and again, each reach the grid then shown.</summary>
        [Fact]
        public void GridSetJumpsTypedOneAfterAnotherShowEachGridInOrder()
        {
            using var program = new HeadlessProgram();
            // Home's start grid has one cell that changes to the Games set; Games has a start grid
            // with Dice and Back, and a Dice grid with Back.
            program.WriteGridSet("Home", ("Start", new[] { Button("Games", Command("Settings.ChangeGridSet", ("gridsetname", "Games"))) }));
            program.WriteGridSet("Games", ("Start", new[] { Button("Dice", Command("Jump.To", ("grid", "Dice"))), Button("Back", Command("Jump.Back")) }),
                ("Dice", new[] { Button("Back", Command("Jump.Back")) }));
            program.StartWith("Home");
            program.Start();

            // Traced: "Games" opens Games; "Back" is a cell running Jump.Back to Home; "Games"
            // again; "Jump.Back" is typed as a command and returns to Home; "Games" again; "Dice"
            // opens Dice. With the first Home grid, seven grids are shown.
            program.Type("Games", "Back", "Games", "Jump.Back", "Games", "Dice");

            var exitCode = program.Quit();
            // Empty windows are matched too, so a blank window between jumps would break the
            // expected sequence.
            var shown = Regex.Matches(program.Log, @"Grid '\w+' of '\w+'|The window shows nothing").Select(m => m.Value);
            Assert.Equal(new[]
            {
                "Grid 'Start' of 'Home'", "Grid 'Start' of 'Games'", "Grid 'Start' of 'Home'", "Grid 'Start' of 'Games'",
                "Grid 'Start' of 'Home'", "Grid 'Start' of 'Games'", "Grid 'Dice' of 'Games'",
            }, shown);
            Assert.Equal(0, exitCode);
        }

        [Fact]
        public void TheEditorShowsTheGridSetsGridsAndCloseGoesBackToTheViewer()
        {
            using var program = new HeadlessProgram();
            program.Start();
            program.WaitFor("Grid 'Start' of 'Sample'");

            // In the editor, "More" opens that grid, and the editor lists each cell as
            // [column,row] and caption.
            program.Type("Settings.EditMode", "More");
            program.WaitFor("Grid Editor: Grid 'More' of 'Sample': [0,0] Back; [1,0] Yes; [2,0] No");
            // The mark keeps the Start grid seen before editing from satisfying the waits below.
            var mark = program.Mark;
            // "Close" leaves the editor; "Thank you" then reaches the viewer's Start grid and is
            // spoken.
            program.Type("Close", "Thank you");

            program.WaitFor("Grid 'Start' of 'Sample'", mark);
            program.WaitFor("Speaking 'Thank you'", mark);
        }

        [Fact]
        public void ABrowserCellOpensALocalPageFollowsItsLinkAndSaysIt()
        {
            using var program = new HeadlessProgram();
            // Write returns the full path, which becomes a file URI for the Garden cell.
            var garden = program.Write("Pages/garden.html", "<html><head><title>Garden news</title></head><body><p>Roses are in bloom.</p><p><a href=\"weather.html\">Weather</a></p></body></html>");
            program.Write("Pages/weather.html", "<html><head><title>Weather</title></head><body><p>Sunny all week.</p></body></html>");
            // The browser starts on about:blank, so the first titled page in the log comes from
            // the Garden cell.
            program.SetUserSetting("<WebBrowserSettings><HomePage>about:blank</HomePage></WebBrowserSettings>");
            program.WriteGridSet("Browser", ("Start", new[]
            {
                Special("Workspace", "WebBrowser"), Button("Garden", Command("WebBrowser.NavigateUrl", ("url", new Uri(garden).AbsoluteUri))),
                Button("Next link", Command("WebBrowser.NextElement")), Button("Open link", Command("WebBrowser.ActivateElement")), Button("Read", Command("Action.Speak")),
            }));
            program.StartWith("Browser");
            program.Start();

            program.Type("Garden");
            program.WaitFor("Web page 'Garden news'");
            // The garden page has one link, so NextElement selects it and ActivateElement follows
            // it to weather.html, beside garden.html.
            program.Type("Next link", "Open link");
            program.WaitFor("Web page 'Weather'");
            // Action.Speak reads the current page's body text.
            program.Type("Read");

            program.WaitFor("Speaking 'Sunny all week.'");
        }

        [Fact]
        public void AWhiteboardCellsPenUndoAndClearReachItsPage()
        {
            using var program = new HeadlessProgram();
            // The page defines GridCommands.Whiteboard.Home functions that each write a word into
            // the board element, and the test expects that word in the log after the matching
            // cell.
            program.Write("Offline Web Browser App/Whiteboard/index.html", "<html><body><p id=\"board\">ready</p><script>" +
                "function show(t) { document.getElementById('board').textContent = t; } " +
                "var GridCommands = { Whiteboard: { Home: { SetPenColorBlue: function () { show('blue pen'); }, Undo: function () { show('undone'); }, Clear: function () { show('cleared'); } } } };" +
                "</script></body></html>");
            program.WriteGridSet("Board", ("Start", new[]
            {
                Special("LiveCell", "OfflineWebBrowser.Whiteboard"), Button("Blue", Command("OfflineWebBrowser.Colour", ("colour", "Blue"))),
                Button("Undo", Command("OfflineWebBrowser.Undo")), Button("Clear", Command("OfflineWebBrowser.Clear")),
            }));
            program.StartWith("Board");
            program.Start();

            program.Type("Blue");
            program.WaitFor("Whiteboard: blue pen");
            program.Type("Undo");
            program.WaitFor("Whiteboard: undone");
            program.Type("Clear");
            program.WaitFor("Whiteboard: cleared");
        }

        [Fact]
        public void ASnapshotWritesWhatTheChosenCameraSeesIntoThePictures()
        {
            using var program = new HeadlessProgram();
            // The snapshot must match these bytes exactly.
            var picture = new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 42 };
            program.Write("Camera/Webcam.png", picture);
            // The rear camera is named "Webcam", the same as the file written under Camera.
            program.Write("Settings/ComputerSettings.xml", "<ComputerSettings><GeneralSettings><RearFacingCameraName>Webcam</RearFacingCameraName></GeneralSettings></ComputerSettings>");
            program.WriteGridSet("Camera", ("Start", new[] { Special("LiveCell", "Camera"), Button("Snap", Command("Photos.Snapshot")) }));
            program.StartWith("Camera");
            program.Start();

            program.Type("Snap");

            var snapshot = Path.Combine(program.Folder, "My Pictures", "Camera", "Snapshot.png");
            // Polls for up to 30 seconds until the file exists and is a byte-for-byte copy; on
            // failure the log is the message.
            Assert.True(SpinWait.SpinUntil(() => File.Exists(snapshot) && File.ReadAllBytes(snapshot).SequenceEqual(picture), TimeSpan.FromSeconds(30)), program.Log);
        }

        [Fact]
        public void TheInboxMovesToTheOlderConversationAndBack()
        {
            using var program = new HeadlessProgram();
            program.SetUserSetting("<EmailSettings><EmailProvider>Custom</EmailProvider><EmailAddress>sample@example.org</EmailAddress></EmailSettings>");
            program.WriteGridSet("Mail", ("Start", new[]
            {
                Special("Workspace", "Email"), Special("LiveCell", "Email.Messages"),
                Button("Mail Ann", Command("Email.SendNow", ("name", "Ann"), ("address", "ann@example.org"), ("message", TextParameter("Lunch at one?")))),
                Button("Mail Bob", Command("Email.SendNow", ("name", "Bob"), ("address", "bob@example.org"), ("message", TextParameter("Dinner at eight?")))),
                Button("Older", Command("Email.Next")), Button("Newer", Command("Email.Previous")), Button("Read", Command("Email.Speak")),
            }));
            program.StartWith("Mail");
            program.Start();
            // Ann's mail is sent first and Bob's second, so Bob's conversation is the newest.
            program.Type("Mail Ann", "Mail Bob");
            // The newest conversation comes first; the one shown stays shown.
            program.WaitFor("Conversation 2 of 2: ann@example.org");

            var mark = program.Mark;
            // "Newer" moves from conversation 2 to 1, Bob's, which "Read" then speaks.
            program.Type("Newer", "Read");
            program.WaitFor("Conversation 1 of 2: bob@example.org", mark);
            // The spoken text is the address and the message, joined by ". ".
            program.WaitFor("Speaking 'bob@example.org. Dinner at eight?'", mark);
            mark = program.Mark;
            program.Type("Older");
            program.WaitFor("Conversation 2 of 2: ann@example.org", mark);
        }

        [Fact]
        public void ARecordingRunsUntilTheNextTouchStopsIt()
        {
            using var program = new HeadlessProgram();
            // Three frames of silent MPEG-1 layer III audio that the microphone hears.
            var frame = new byte[417];
            (frame[0], frame[1], frame[2]) = (0xFF, 0xFB, 0x90);
            // The same frame is repeated three times as the microphone's input.
            program.Write("Microphone/heard.mp3", frame.Concat(frame).Concat(frame).ToArray());
            program.WriteGridSet("Bank", ("Start", new[]
            {
                Special("Workspace", "Chat"), Special("AutoContent", "MessageBanking.Recordings"),
                Button("Evening", Command("Action.InsertText", ("text", TextParameter("good evening")))), Button("Record", Command("MessageBanking.Record")),
            }));
            program.StartWith("Bank");
            program.Start();

            // The first "Evening" inserts text, "Record" starts recording, and the second
            // "Evening" is the touch that must stop it.
            program.Type("Evening", "Record", "Evening");

            program.WaitFor("Cancelling prolonged command (from RedirectInput callback)", seconds: 30);
            program.WaitFor("] evening", seconds: 30);
        }
    }
}
