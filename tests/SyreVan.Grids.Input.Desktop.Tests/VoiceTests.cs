using System;
using SpeechLib;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Input.Desktop.Tests
{
    /// <summary>
    /// Checks voice recognition access against a simulated microphone: spoken cell labels activate
    /// cells, a resting voice reacts only to its wake-up phrase, and auto rest starts after the
    /// rest timeout passes.
    /// </summary>
    public class VoiceTests : DesktopInputTestBase
    {
        private VoiceRecognitionAccessMethod StartVoice()
        {
            var voice = Enable(new VoiceRecognitionAccessMethod());
            StartOnDevices();
            // Showing every cell makes all of them targets for recognition.
            Grid.Show(Grid.Cells.ToArray());
            return voice;
        }

        [Fact]
        public void ASpokenLabelActivatesItsCell()
        {
            StartVoice();

            Microphone.Say("something else");
            // Only the spoken label activates a cell; the phrase before it matches nothing.
            Microphone.Say("B2");

            Assert.Equal("b2", Grid.NextActivation());
            Assert.True(Grid.NothingActivated());
        }

        [Fact]
        public void RestingVoiceAccessHearsOnlyTheWakeUpPhrase()
        {
            var voice = StartVoice();
            Grid.SetRestState(AccessDeviceType.VoiceRecognition, true);

            Microphone.Say("b2");
            Assert.True(Grid.NothingActivated());

            Microphone.Say(voice.WakeUpPhrase);
            Assert.False(Grid.GetRestState(AccessDeviceType.VoiceRecognition));
            Microphone.Say("b2");
            Assert.Equal("b2", Grid.NextActivation());
        }

        [Fact]
        public void WithAutoRestVoiceAccessRestsWhenNothingIsSaidForTheRestTimeout()
        {
            // A half-second timeout lets the test see the rest start without a long wait.
            var voice = new VoiceRecognitionAccessMethod { IsAutoRestEnabled = true, RestTimeout = TimeSpan.FromSeconds(0.5) };
            Enable(voice);
            StartOnDevices();

            WaitUntil(() => Grid.GetRestState(AccessDeviceType.VoiceRecognition));
        }
    }
}
