using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.IO;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace TonicStandard
{
    public class MelmeDexVoiceManager
    {
        private String sdkstring = "";
 
        public string path = "";

        /// <summary>
        /// Address of the voice server that the catalogue, downloads and checks call; its host is also the one pinged for the connection check.
        /// </summary>
        public static string ServerAddress = "https://www.voicevendor.example";

        public MelmeDexVoiceManager(String sdkkey, string pathSetUp)
        {
            sdkstring = sdkkey;
            path = pathSetUp;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        /// <summary>
        /// DLL import of test speed function - ensures voice tests at a speed
        /// </summary>
        [DllImport("SUTTS.dll", CallingConvention = CallingConvention.Cdecl,
         CharSet = CharSet.Ansi)]
        private static extern float test_speed([MarshalAs(UnmanagedType.LPStr)] string modelfilename);
        
        [DllImport("SUTTS.dll", CallingConvention = CallingConvention.Cdecl,
        CharSet = CharSet.Ansi)]
        private static extern int get_voice_version([MarshalAs(UnmanagedType.LPStr)] string modelfilename);

        private static readonly HttpClient client = new HttpClient();
        private static readonly MelmeDexHelper helper = new MelmeDexHelper();

        /// <summary>
        /// Returns a JSON string of personalised voices linked to an account.
        /// On Error Returns:
        /// 1 - No internet
        /// 3 - Invalid account credentials
        /// 4 - Invalid SDK key
        /// </summary>
        /// <param name="username">account username</param>
        /// <param name="password">account password</param>
        /// <returns></returns>
        public async Task<string> get_personalised_voices_infoAsync(String username, String password)
        {
            var did_connect = helper.CheckInternetAsync();
            did_connect.Wait();
            if (did_connect.Result)
            {
                var credsCheck = helper.is_credentials_valid(username, password);
                credsCheck.Wait();
                if (!credsCheck.Result)
                {
                    return "3";
                }
                var sdkkeyCheck = helper.is_sdk_key_validAsync(sdkstring);
                sdkkeyCheck.Wait();
                if (!sdkkeyCheck.Result)
                {
                    return "4";
                }

                var values = new Dictionary<string, string>
                {
                    { "username", username },
                    { "password", password },
                    { "SDKString", sdkstring }
                };

                var content = new FormUrlEncodedContent(values);

                var response = await client.PostAsync(ServerAddress + "/api/pivoice", content);

                var responseString = await response.Content.ReadAsStringAsync();

                JObject responseObject = JObject.Parse(responseString);


                String personal_filename = responseObject["id"] + "_v1.model"; // the personal voice's model, named as its download names it (version 1, as reported below)
                var filepath = Path.Combine(path, personal_filename);

                var isDownloaded = helper.isVoiceDownloaded(filepath);

                return JsonConvert.SerializeObject(new
                {
                    account = responseObject["account"],
                    isDownloaded = isDownloaded,
                    id = responseObject["id"],
                    version = 1
                }).ToString();
            }
            return "1";
        }

        /// <summary>
        /// Returns a json list of generic voice filters that match the supplied filters, these settings comprise the members of each json_object returned in the json_list
        /// Returns "1" in event of no connection
        /// 
        /// </summary>
        /// <param name="locale_filters">parameter pseudo-code "en-gb;en-us"</param>
        /// <returns></returns>
        public async Task<string> get_generic_voices_infoAsync(String locale_filters)
        {
            var did_connect = helper.CheckInternetAsync();
            did_connect.Wait();
            if (did_connect.Result)
            {
                var sdkkeyCheck = helper.is_sdk_key_validAsync(sdkstring);
                sdkkeyCheck.Wait();
                if (!sdkkeyCheck.Result)
                {
                    return "4";
                }
                var values = new Dictionary<string, string>
                {
                    { "locale_filter", locale_filters },
                    { "SDKString", sdkstring }
                };

                var content = new FormUrlEncodedContent(values);

                var response = await client.PostAsync(ServerAddress + "/api/givoice", content);

                var responseString = await response.Content.ReadAsStringAsync();

                JObject responseObject = JObject.Parse(responseString);

                foreach (var inst in responseObject["genericInfo"])
                {
                    string modelFile = inst["id"]?.ToString() + ".model";
                    var filepath = Path.Combine(path, modelFile);

                    var isDownloaded = helper.isVoiceDownloaded(filepath);

                   inst["isDownloaded"] = isDownloaded;

                var versionSeparator = inst["id"].ToString().LastIndexOf("_v");
                    inst["version"] = int.Parse(inst["id"].ToString().Substring(versionSeparator + 2));
                    inst["id"] = inst["id"].ToString().Substring(0, versionSeparator);

            }

                return responseObject["genericInfo"].ToString(); //returns the voice_info as a JSON array
            }
            return "1";
        }
        /// <summary>
        /// Downloads a personalised voice to the location specified in path setting
        /// </summary>
        /// <param name="voice_base_id"> voice name "eg SUVoice_en_gb_esme_MD" </param>
        /// <param name="version">version of voice being requested eg 2 for _02</param>
        /// <param name="username">valid account username</param>
        /// <param name="password">valid account password</param>
        /// <returns>This method returns a value from the following set
        /// 0 - OK
        /// 1 - Voice download required internet 
        /// 3 - Invalid account username/email or password
        /// 4 - Invalid SDK key
        /// </returns>
        public async Task<string> download_personalised_voice_fileAsync(String voice_base_id, int version, String username, String password)
        {
            var did_connect = helper.CheckInternetAsync();
            did_connect.Wait();
            if (did_connect.Result)
            {
                var credsCheck = helper.is_credentials_valid(username, password);
                credsCheck.Wait();
                if (!credsCheck.Result)
                {
                    return "3";
                }
                var sdkkeyCheck = helper.is_sdk_key_validAsync(sdkstring);
                sdkkeyCheck.Wait();
                if (!sdkkeyCheck.Result)
                {
                    return "4";
                }

                var voice_id = voice_base_id + "_v" + version.ToString();
                var values = new Dictionary<string, string>
                {
                    { "username", username },
                    { "password", password},
                    { "voiceid", voice_id },
                    { "SDKString", sdkstring }
                };

                var content = new FormUrlEncodedContent(values);

                var response = await client.PostAsync(ServerAddress + "/api/dpvoice", content);

                var responseStream = await response.Content.ReadAsStreamAsync();

                string modelFile = voice_id + ".model";
                string myFile = System.IO.Path.Combine(path, modelFile);

                using (FileStream file = new FileStream(myFile, FileMode.Create, FileAccess.Write))
                {

                    byte[] bytes = new byte[responseStream.Length];
                    responseStream.Read(bytes, 0, (int)responseStream.Length);
                    file.Write(bytes, 0, bytes.Length);
                    responseStream.Close();
                }
               await send_diagnostics(myFile, username);
                return "0";

            }
            return "1"; // no internet - cannot process a personal voice download
        }
        /// <summary>
        /// Downloads a generic voice to the location specified in the path setting
        /// </summary>
        /// <param name="voice_id_base">voice name "eg "SUVoice_en_gb_esme_MD"</param>
        /// <param name="version">version of voice being requested eg 2 for _02</param>
        /// <returns>Returns one of the following:
        /// 0 - OK
        /// 1 - Voice download required internet 
        /// 2 - Voice not available for this purchased model set - check voice key or purchase level
        /// 4 - Invalid SDK key
        /// </returns>
        public async Task <string> download_generic_voice_fileAsync(String voice_id_base, int version)
        {
            var voice_id = voice_id_base + "_v" + version.ToString();
            var did_connect = helper.CheckInternetAsync();
            did_connect.Wait();
            if (did_connect.Result)
            {
                var sdkkeyCheck = helper.is_sdk_key_validAsync(sdkstring);
                sdkkeyCheck.Wait();
                if (!sdkkeyCheck.Result)
                {
                    return "4";   //invalid sdk key
                }
                var voiceInfoAsync = this.get_generic_voices_infoAsync("en-gb"); //always pull down infomration for 'en-gb' as we don't expect the languager to matter here.
                voiceInfoAsync.Wait();

                JToken json = JToken.Parse(voiceInfoAsync.Result);
                bool voice_valid = false;
                foreach (var inst in json)
                {
                    if (inst["id"].ToString() == voice_id_base & (int)inst["version"] == version)
                    {
                        voice_valid = true;

                    }
                }
                if (!voice_valid)
                {
                    return "2"; // voice not available 
                }

                var values = new Dictionary<string, string>
                {
                    {"voiceid", voice_id },
                    { "SDKString", sdkstring }
                };

                var content = new FormUrlEncodedContent(values);
                var response =  await client.PostAsync(ServerAddress + "/api/dgvoice", content);

                string modelFile = voice_id + ".model";

                string myFile = System.IO.Path.Combine(path, modelFile);

                var responseStream = await response.Content.ReadAsStreamAsync();

                using (FileStream file = new FileStream(myFile, FileMode.Create, FileAccess.Write))
                {

                    byte[] bytes = new byte[responseStream.Length];
                    responseStream.Read(bytes, 0, (int)responseStream.Length);
                    file.Write(bytes, 0, bytes.Length);
                    responseStream.Close();
                    await send_diagnostics(myFile, voice_id);
                    return "0"; //all good
                }
            }else
            {
                return "1"; //no internet
            }


        }
        public  bool is_voice_downloaded(string voice_id_base, int version)
        {
            if(voice_id_base == "")
            {
                return false;
            }
            string modelFile = voice_id_base + "_v" + version.ToString() + ".model";
            var filepath = Path.Combine(path, modelFile);

            var isDownloaded = helper.isVoiceDownloaded(filepath);
            if (!isDownloaded)
            {
                return false;
            }

            return true;
        }
        private async Task<string> send_diagnostics(String modelfilename, string melmedexid)
        {
            float test_speed_value = test_speed(modelfilename);
            int voice_version = get_voice_version(modelfilename);
            bool sendToServer = true;

            return await helper.SendDiagnostics(melmedexid, voice_version, test_speed_value, sdkstring.Substring(0,4), path, sendToServer);
        }

    }
}
