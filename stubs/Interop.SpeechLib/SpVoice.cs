/*
 * Stand-in for the operating system's speech engine (SAPI 5), as its automation interface is
 * reached through the type library's interop assembly (namespace SpeechLib). There is no SAPI
 * here: the voices are those of eSpeak NG, and Speak makes the audio with it, writing 16-bit PCM
 * to the audio output stream and raising Word (with the character position in the text given and
 * the byte position in the stream) and EndStream. Speak with SVSFPurgeBeforeSpeak stops the
 * speech in progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using EspeakNg;

namespace SpeechLib
{
    [Flags]
    public enum SpeechVoiceSpeakFlags
    {
        SVSFDefault = 0,
        SVSFlagsAsync = 1,
        SVSFPurgeBeforeSpeak = 2,
        SVSFIsFilename = 4,
        SVSFIsXML = 8,
        SVSFIsNotXML = 16,
    }

    public enum SpeechAudioFormatType
    {
        SAFTDefault = -1,
        SAFT22kHz16BitMono = 22,
    }

    public delegate void _ISpeechVoiceEvents_WordEventHandler(int StreamNumber, object StreamPosition, int CharacterPosition, int Length);

    public delegate void _ISpeechVoiceEvents_EndStreamEventHandler(int StreamNumber, object StreamPosition);

    public partial class SpObjectToken
    {
        private readonly Dictionary<string, string> _attributes;
        private readonly string _description;

        internal SpObjectToken(string id, string description, Dictionary<string, string> attributes)
        {
            Id = id;
            _description = description;
            _attributes = attributes;
        }

        public string Id { get; private set; }

        public string GetDescription(int Locale = 0)
        {
            return _description;
        }

        public string GetAttribute(string AttributeName)
        {
            return _attributes.TryGetValue(AttributeName, out var value) ? value : null;
        }
    }

    public interface ISpeechObjectTokens : IEnumerable
    {
        int Count { get; }
        SpObjectToken Item(int Index);
    }

    public interface ISpeechBaseStream
    {
        SpAudioFormat Format { get; set; }
    }

    public class SpAudioFormat
    {
        public SpeechAudioFormatType Type { get; set; } = SpeechAudioFormatType.SAFT22kHz16BitMono;
    }

    public class SpMemoryStream : ISpeechBaseStream
    {
        internal readonly MemoryStream Data = new MemoryStream();

        public SpAudioFormat Format { get; set; } = new SpAudioFormat();

        public object GetData()
        {
            return Data.ToArray();
        }

        public void SetData(object Data)
        {
            this.Data.SetLength(0);
            var bytes = (byte[])Data;
            this.Data.Write(bytes, 0, bytes.Length);
        }
    }

    public class SpVoice
    {
        private class Tokens : List<SpObjectToken>, ISpeechObjectTokens
        {
            public SpObjectToken Item(int Index) => this[Index];
        }

        private static Tokens _tokens;
        private volatile bool _purge;
        private int _streamNumber;

        public event _ISpeechVoiceEvents_WordEventHandler Word;
        public event _ISpeechVoiceEvents_EndStreamEventHandler EndStream;

        public SpObjectToken Voice { get; set; }

        /// <summary>0 to 100.</summary>
        public int Volume { get; set; } = 100;

        public ISpeechBaseStream AudioOutputStream { get; set; }

        public SpVoice()
        {
            if (_tokens == null)
                _tokens = ReadTokens();
            Voice = _tokens.FirstOrDefault();
        }

        private static Tokens ReadTokens()
        {
            var tokens = new Tokens();
            foreach (var voice in Espeak.ListVoices())
            {
                CultureInfo culture;
                try
                {
                    culture = CultureInfo.CreateSpecificCulture(voice.Language);
                }
                catch (CultureNotFoundException)
                {
                    continue;
                }
                // A voice's language is a Windows locale id: languages without one are left out
                if (culture.LCID == 4096 || culture.LCID == 127 || tokens.Any(t => t.GetAttribute("Name") == voice.Name))
                    continue;
                tokens.Add(new SpObjectToken(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices\Tokens\eSpeak_" + voice.Identifier.Replace('/', '_'),
                    voice.Name, new Dictionary<string, string>
                    {
                        { "Name", voice.Name },
                        { "Vendor", "eSpeak NG" },
                        { "Language", culture.LCID.ToString("X") },
                        { "Gender", voice.Gender == 2 ? "Female" : "Male" },
                        { "Age", voice.Age > 0 && voice.Age < 13 ? "Child" : voice.Age >= 13 && voice.Age < 20 ? "Teen" : voice.Age >= 65 ? "Senior" : "Adult" },
                        { "EspeakLanguage", voice.Language },
                    }));
            }
            return tokens;
        }

        /// <summary>
        /// The attribute arguments are ignored and every voice is given back, unlike SAPI, which
        /// gives only the voices holding the required attributes.
        /// </summary>
        public ISpeechObjectTokens GetVoices(string RequiredAttributes = "", string OptionalAttributes = "")
        {
            var tokens = new Tokens();
            tokens.AddRange(_tokens);
            return tokens;
        }

        /// <summary>
        /// Speak works synchronously whatever the flags, as SVSFlagsAsync and SVSFIsFilename are
        /// ignored; SAPI returns at once for an asynchronous call and reads the text from the named
        /// file for SVSFIsFilename.
        /// </summary>
        public int Speak(string Text, SpeechVoiceSpeakFlags Flags = SpeechVoiceSpeakFlags.SVSFDefault)
        {
            if ((Flags & SpeechVoiceSpeakFlags.SVSFPurgeBeforeSpeak) != 0)
            {
                _purge = true;
                if (string.IsNullOrEmpty(Text))
                    return 0;
            }
            _purge = false;

            var streamNumber = ++_streamNumber;
            // Audio goes only to an SpMemoryStream and is dropped when the output stream is null
            // or of another type, whereas SAPI speaks through the default audio output when none
            // is set.
            var output = (AudioOutputStream as SpMemoryStream)?.Data;
            var isXml = (Flags & SpeechVoiceSpeakFlags.SVSFIsXML) != 0 && Text.TrimStart().StartsWith("<");
            var gender = Voice?.GetAttribute("Gender") == "Female" ? 2 : 1;
            long position = output?.Length ?? 0;
            Espeak.Synthesize(Text, isXml, Voice?.GetAttribute("EspeakLanguage"), gender, 0, 175, 50, Volume, (samples, words) =>
            {
                foreach (var word in words.Where(w => w.TextIndex >= 0))
                {
                    var end = Text.IndexOfAny(new[] { ' ', '\t', '\r', '\n', '<' }, Math.Min(word.TextIndex, Text.Length));
                    Word?.Invoke(streamNumber, (decimal)(word.Sample * 2), word.TextIndex, (end < 0 ? Text.Length : end) - word.TextIndex);
                }
                var bytes = new byte[samples.Length * 2];
                Buffer.BlockCopy(samples, 0, bytes, 0, bytes.Length);
                output?.Write(bytes, 0, bytes.Length);
                position += bytes.Length;
                return !_purge;
            });
            EndStream?.Invoke(streamNumber, (decimal)position);
            return streamNumber;
        }
    }
}
