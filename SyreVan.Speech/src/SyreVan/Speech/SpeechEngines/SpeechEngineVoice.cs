using System;
using SyreVan.Licences;
using SyreVan.Speech.SpeechEngines.Voices;
using SyreVan.SpeechLib;

namespace SyreVan.Speech.SpeechEngines
{
    /// <summary>
    /// A voice for synthesising with
    /// </summary>
    public class SpeechEngineVoice
    {
        /// <summary>
        /// Gets the speech engine for this voice.
        /// </summary>
        public ISpeechEngine SpeechEngine { get; private set; }

        /// <summary>
        /// Gets the licence state of the voice.
        /// </summary>
        public LicenceStateResult LicenceState { get; private set; }

        /// <summary>
        /// Gets the number of days remaining on this voice's demo licence, or 0 if the voice is not in demo.
        /// </summary>
        public int LicenceDemoDaysRemaining { get; private set; }

        /// <summary>
        /// Gets the identifier for the voice for licencing.
        /// </summary>
        public string LicenceCode { get; private set; }

        /// <summary>
        /// Gets the name for the voice.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the actual name of the voice as known by the speech engine.
        /// </summary>
        public string BaseName { get; private set; }
        
        public string CharacterName { get; private set; }

        /// <summary>
        /// Gets the cultural info for the voice.
        /// </summary>
        public string LanguageCode { get; private set; }

        /// <summary>
        /// Gets the gender for the voice.
        /// </summary>
        public VoiceGender Gender { get; private set; }

        /// <summary>
        /// Gets the age of the voice.
        /// </summary>
        public VoiceAge Age { get; private set; }

        /// <summary>
        /// Gets the unique identifier for this voice.
        /// </summary>
        public string InternalId { get; private set; }

        public string ExternalId { get; private set; }


        public int Version { get; private set; }

        public string Description { get; private set; }

        /// <summary>
        /// Initialises a new instance of the <see cref="SpeechEngineVoice" /> class.
        /// </summary>
        /// <param name="speechEngine">The engine for this voice.</param>
        /// <param name="licenceCode">The identifier for licensing.</param>
        /// <param name="characterName"></param>
        /// <param name="baseName">The name of the voice.</param>
        /// <param name="internalId">The unique identifier for this voice.</param>
        /// <param name="externalId"></param>
        /// <param name="languageCode">The cultural information for the voice.</param>
        /// <param name="gender">The gender of the voice.</param>
        /// <param name="age">The age of the voice</param>
        /// <param name="version"></param>
        /// <param name="description"></param>
        public SpeechEngineVoice(ISpeechEngine speechEngine, string licenceCode, string characterName, string baseName, string internalId, string externalId, string languageCode, VoiceGender gender, VoiceAge age, int version = 0, string description = null)
        {
            SpeechEngine = speechEngine;
            LicenceCode = licenceCode;
            LicenceState = LicenceStateResult.Unlicenced;
            CharacterName = characterName;
            BaseName = baseName;
            Name = baseName;
            InternalId = internalId;
            ExternalId = externalId;
            LanguageCode = languageCode;
            Gender = gender;
            Age = age;
            Version = version;

            // Append gender and age onto the name, if it is specified
            if (gender != VoiceGender.NotSet)
            {
                Name += " " + gender;
            }
            if (age != VoiceAge.NotSpecified)
            {
                Name += " " + age;
            }

            Description = description;
        }

        public void SetLicenceState(ILicenceSource licenceSource)
        {
            if (string.IsNullOrEmpty(LicenceCode))
            {
                LicenceState = LicenceStateResult.Licenced;
                return;
            }

            // Reset the name
            Name = BaseName;
            LicenceDemoDaysRemaining = 0;

            // Check which licence state we have
            var licence = licenceSource.GetLicence(LicenceCode);
            switch (licence.LicenceState)
            {
                // If we have one, change our name to reflect that, set our state
                case LicenceStates.Valid:
                    LicenceState = LicenceStateResult.Licenced;
                    break;

                case LicenceStates.Demo:
                    LicenceState = LicenceStateResult.Demo;
                    Name += " (Demo) ";

                    LicenceDemoDaysRemaining = licence.DemoDaysRemaining;
                    break;

                case LicenceStates.DemoExpired:
                    LicenceState = LicenceStateResult.Unlicenced;
                    Name += " (Demo expired) ";
                    break;

                default:
                case LicenceStates.Invalid:
                    LicenceState = LicenceStateResult.Unlicenced;
                    Name += " (Unlicenced) ";
                    break;
            }
        }
    }
}
