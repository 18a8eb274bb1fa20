using System;
using System.Security;

namespace SyreVan.Speech.SpeechEngines
{
    /// <summary>
    /// Helps in creating SSML instructions
    /// </summary>
    internal static class SSML
    {
        /// <summary>
        /// Creates the SSML code required to contextualise the text being passed in
        /// </summary>
        /// <param name="text">The text being synthesized</param>
        /// <param name="cultureName">The language that the text is in</param>
        /// <param name="pitch">The pitch of the content 0-100</param>
        /// <param name="speed">The speed of the content 0-100</param>
        /// <param name="isEscaped">True if the text is already escaped for XML use, otherwise false</param>
        /// <returns></returns>
        public static string Create(string text, string cultureName, int pitch, int speed, bool isEscaped)
        {
            var ssml = string.Format(
                "<?xml version=\"1.0\"?><speak version=\"1.0\" xml:lang=\"{0}\"><prosody pitch=\"{1}\" rate=\"{2}\">",
                cultureName,
                //Share the values of 0-100 between -50% and +50%
                (pitch < 50 ? "-" : "+") + Math.Abs(pitch - 50).ToString("00") + "%",
                // Share the values of 0-100 between -100% and +100%
                (speed < 50 ? "-" : "+") + Math.Abs((speed * 2) - 100).ToString("000") + "%"
                );
            // Spaces after the XML declaration pad the header to its fixed length, whatever the length of the culture name
            ssml = ssml.Insert("<?xml version=\"1.0\"?>".Length, new string(' ', Math.Max(0, HeaderLength - ssml.Length)));
            if (ssml.Length != HeaderLength)
                throw new InvalidOperationException();
            return ssml + (isEscaped ? text : SecurityElement.Escape(text)) + "</prosody></speak>";
        }
        // Holds a culture name of up to 84 characters, the longest a Windows locale name can be
        public static int HeaderLength = 173;
    }
}
