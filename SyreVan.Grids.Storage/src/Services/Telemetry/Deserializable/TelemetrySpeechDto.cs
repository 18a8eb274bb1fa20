/*
 * Groups speech events into three tallies. Every event lands in AllSpeech and also in exactly one
 * of SpeakAsYouType or SpeakCommand, chosen by the flag. The same event instance is shared by both
 * tallies it joins.
 */
namespace SyreVan.Grids.Storage.Services.Telemetry.Deserializable
{
    public class TelemetrySpeechDto
    {
        public TelemetrySpeechDto()
        {
            AllSpeech = new SpeechTypeDto();
            SpeakAsYouType = new SpeechTypeDto();
            SpeakCommand = new SpeechTypeDto();
        }

        public SpeechTypeDto AllSpeech { get; set; }
        public SpeechTypeDto SpeakAsYouType { get; set; }
        public SpeechTypeDto SpeakCommand { get; set; }

        public void AddSpeechEvent(string[] spokenWords, bool isSpeakAsYouType, bool containsRecording)
        {
            // A null word array is accepted by the event constructor and yields zero words and
            // zero characters.
            var speechEvent = new TelemetrySpeechEvent(spokenWords)
                              {ContainsRecording = containsRecording};

            AllSpeech.AddSpeechEvent(speechEvent);

            if (isSpeakAsYouType)
            {
                SpeakAsYouType.AddSpeechEvent(speechEvent);
            }
            else
            {
                SpeakCommand.AddSpeechEvent(speechEvent);
            }
        }
    }
}
