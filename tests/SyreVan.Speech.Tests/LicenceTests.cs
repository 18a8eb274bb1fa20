using System.Linq;
using SyreVan.SpeechLib;

namespace SyreVan.Speech.Tests
{
    public class LicenceTests
    {
        [Fact]
        public void VoiceLicences_ComeFromTheLicenceSource_AndFollowItsChanges()
        {
            using var machine = new SpeechMachine();
            machine.AddNuanceVoice("Serena", "ENG", "British English", "Female", "en-GB");
            machine.AddNuanceVoice("Daniel", "ENG", "British English", "Male", "en-GB");
            machine.AddCereVoice("Heather", "en", "GB", "female");
            var licences = new TestLicences();
            licences.Licences["Vocalizer_Serena"] = new Licence(LicenceStates.Valid, 0);
            licences.Licences["CereVoice_Heather"] = new Licence(LicenceStates.Demo, 12);
            using var engine = new SpeechEngine(licences);

            Voice Named(string name) => engine.Voices.Single(v => v.CharacterName == name);
            Assert.Equal(LicenceStates.Valid, Named("Serena").Licence.LicenceState);
            Assert.Equal(LicenceStates.Unlicenced, Named("Daniel").Licence.LicenceState);
            Assert.Equal(LicenceStates.Demo, Named("Heather").Licence.LicenceState);
            Assert.Equal(12, Named("Heather").Licence.DemoDaysRemaining);
            // A voice without a licence code carries no licence of its own
            Assert.Equal(LicenceStates.Invalid, engine.Voices.First().Licence.LicenceState);

            licences.Licences["CereVoice_Heather"] = new Licence(LicenceStates.DemoExpired, 0);
            engine.RefreshLicences();
            Assert.Equal(LicenceStates.Unlicenced, Named("Heather").Licence.LicenceState);
        }
    }
}
