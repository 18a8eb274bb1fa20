using System.Text;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Globalization;

    namespace TonicStandard
{
    /// <summary>
    /// Class that contains all the necessary methods to perform speech vocalisation using a specified voice model and SUTTS dll
    /// </summary>

        public class MelmeDexEngine
        {
        private int stopNow = 0;
        bool currently_speaking = false;
        /// <summary>
        /// DLL import for speak function
        /// </summary>
        [DllImport("SUTTS.dll", CallingConvention = CallingConvention.Cdecl,
          CharSet = CharSet.Ansi)]
        static extern int speak_paragraph_to_cb([MarshalAs(UnmanagedType.LPStr)] String modelfilename, [MarshalAs(UnmanagedType.LPStr)] String text, float speed, float volume, [MarshalAs(UnmanagedType.FunctionPtr)] SpeakCallback speakcb, ref int stop_early_by_ref);

        [DllImport("SUTTS.dll", CallingConvention = CallingConvention.Cdecl,
        CharSet = CharSet.Ansi)]
        static extern int get_voice_version([MarshalAs(UnmanagedType.LPStr)] String modelfilename);

        string path = "";
        public MelmeDexEngine(string pathSetUp)
            {
            path = pathSetUp;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        void debugp(string msg)
        {

         }

        /// <summary>
        /// Speak method that calls the native code to vocalise text using a specified model
        /// </summary>
        /// <param name="voice_model_base_filename"> Contains the voice and version used. eg "SUVoice_en_GB_harry_2_v2"</param>
        /// <param name="text">The text to be spoken.</param>
        /// <param name="speed">Speed of the vocalisation (use 1.0 for normal speed)</param>
        /// <param name="volume">Volume of the vocalisation (use 1.0 for normal volume)</param>
        /// <param name="speak_callback">Callback function. The function calls this function when a chunk of speech has been generated. The callback function receives short array, which is 16khz signed int speech audio, and two integers which indicate offset into the array which should be played and duration, which represents the length of the audio to be played</param>
        /// <returns>A Task returning int. 0 for OK response, 2 for something gone wrong</returns>
        public async Task<int> speak(String voice_model_base_filename, int version, String text, float speed, float volume, SpeakCallback speak_callback)
            {
                    debugp("Checking I have the right packages");
             debugp("Speak function start....");
            stopNow = 0;
            currently_speaking = true;
                    String stripped_text = RemoveDiacritics(text);
            string modelfile = voice_model_base_filename + "_v" + version.ToString() + ".model";

            string filepath = System.IO.Path.Combine(path, modelfile);
            debugp("Starting speak_paragraph_to_cb...");
            int error_no = 0;
            error_no = await Task.Run(() => { return speak_paragraph_to_cb(filepath, stripped_text, speed, volume, speak_callback, ref stopNow); });
            currently_speaking = false;
            debugp("Finished speak_paragraph_to_cb...");
             if (error_no > 0) {
                if (error_no == 306)//Model belongs to a specific library
                {
                    return 5;
                }
                else if (error_no == 307)//Model belongs to a specific device
                {
                    return 6;
                }
                else
                {
                    return 2;
                }
                }
                return 0;
            }

        public int get_sample_rate(string voice_base_id, int version)
        {
            int sample_rate = 16000;
            string modelfile = voice_base_id + "_v" + version.ToString() + ".model";
            int voice_version = get_voice_version(System.IO.Path.Combine(path, modelfile));
            if (voice_version == 8)
            {
                sample_rate = 48000;
                debugp("Voice version 8 - use rate 48000");
            }
            else
            {
                debugp("Voice version not 8 - use default rate - 16000");
            }
            return sample_rate;
        }
        /// <summary>
        /// Returns status of speaking 
        /// <returns> if speaking then True, Flase if not speaking</returns>
        public bool is_speaking()
            {
            if (currently_speaking)
            {
                return true;
            }
            else
            {
                return false;
            }
            }
            private String RemoveDiacritics(String text)
            {
                String formD;
                String remove_diacritics;
                text = text.Replace("£", "GBP");
                formD = text.Normalize(NormalizationForm.FormD);
                StringBuilder sb = new StringBuilder(formD.Length);

                for (int ich = 0; ich < formD.Length; ich++)
                {
                    char ch = formD[ich];
                    if (CharUnicodeInfo.GetUnicodeCategory(ch) !=
                    UnicodeCategory.NonSpacingMark)
                    {
                        sb.Append(ch);
                    }
                }
                remove_diacritics = sb.ToString().Normalize(NormalizationForm.FormC);

                return remove_diacritics;

            }
        /// <summary>
        /// Stops speech as soon as possible. Speech that is partially complete is played back and them stop. This won't cause segmentation issues.
        /// </summary>
        public void stop()
            {
            stopNow = 1;
            debugp("Inside stop");
        }
        }
    //Delegate declaration for the callback function. The vocalisation will invoke the method defined when setup. Callback functions will be supplied Speech in 16000hZ signed int audio in a short type array, two integer values that indiate the offset and duration
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void SpeakCallback([MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] short[] signal, int offset, int duration);
    
}
