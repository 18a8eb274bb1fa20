using System;
using System.Diagnostics;
using System.IO;

namespace SyreVan.Grids.Grid3.App.Tests
{
    public class ProgramTests
    {
        /// <summary>A copy of the sample data in a folder of the test's own.</summary>
        private static string CopySampleData()
        {
            var sample = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(sample, "025_SyreVanGridsGrid3App", "SampleData")))
                sample = Path.GetDirectoryName(sample);
            sample = Path.Combine(sample, "025_SyreVanGridsGrid3App", "SampleData");
            var folder = Directory.CreateTempSubdirectory("grids-").FullName;
            foreach (var file in Directory.GetFiles(sample, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(folder, Path.GetRelativePath(sample, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            return folder;
        }

        /// <summary>
        /// The program as the README starts it, in a process of its own (it sets up the program's one data store per
        /// process), on the data folder, given the input; it hands back what the program logged once it has ended.
        /// </summary>
        private static string Run(string folder, string input)
        {
            var start = new ProcessStartInfo("dotnet") { WorkingDirectory = folder, RedirectStandardInput = true, RedirectStandardOutput = true };
            start.ArgumentList.Add(typeof(Program).Assembly.Location);
            start.ArgumentList.Add(folder);
            using var program = Process.Start(start);
            program.StandardInput.Write(input);
            program.StandardInput.Close();
            var log = program.StandardOutput.ReadToEndAsync();

            var ended = program.WaitForExit(60000);
            if (!ended)
                program.Kill(true);
            Assert.True(ended, "the program did not end");
            Assert.Equal(0, program.ExitCode);
            return log.Result;
        }

        /// <summary>
        /// On a copy of the sample data, a touch on a speak cell is spoken with the sample user's voice even when "quit"
        /// follows at once, and the program then ends.
        /// </summary>
        [Fact]
        public void TheStartSpeaksTheCellTouchedAndEndsOnQuit()
        {
            var log = Run(CopySampleData(), "Thank you\nquit\n");
            Assert.Contains("Speaking 'Thank you' with 'English (Received Pronunciation)", log);
        }

        [Fact]
        public void WithTelemetryOnTheStartOpensTheUsersSession()
        {
            var folder = CopySampleData();
            Directory.CreateDirectory(Path.Combine(folder, "Settings"));
            File.WriteAllText(Path.Combine(folder, "Settings", "ComputerSettings.xml"),
                "<ComputerSettings><TelemetrySettings><IsTelemetryEnabled>true</IsTelemetryEnabled><HasTelemetryDialogBeenDisplayed>true</HasTelemetryDialogBeenDisplayed></TelemetrySettings></ComputerSettings>");

            var log = Run(folder, "quit\n");
            Assert.Contains("Telemetry event 'UserSession.Start'", log);
        }
    }
}
