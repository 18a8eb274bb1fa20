/*
 * Checks whether the voice server can be reached and validates credentials or an SDK key against
 * it, then gathers operating system and hardware details through a shared SysInfo instance. Those
 * details go into a hand-built JSON diagnostics record, which is either posted to the server or
 * written to a timestamped text file. The server checks read the boolean "ok" from the JSON reply.
 * Diagnostics outcomes come back as short numeric strings rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Net.NetworkInformation;
using Newtonsoft.Json.Linq;

namespace TonicStandard
{
    class MelmeDexHelper
    {
        /// <summary>
        /// One HttpClient is shared by the credential and SDK key checks; SendDiagnostics creates
        /// and disposes its own client instead.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Copied verbatim into the errorCode field of every diagnostics record; it stays "0"
        /// unless a caller assigns it.
        /// </summary>
        public string error_code = "0";
 
        /// <summary>
        /// True only when a file exists at the path; its size and contents are not examined, and a
        /// null or empty path gives false.
        /// </summary>
        public bool isVoiceDownloaded(string path)
        {
          if (!File.Exists(path))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reachability is judged by an ICMP ping to the host part of ServerAddress, not by an HTTP
        /// request, so a host that drops pings reads as offline.
        /// </summary>
        public async Task<bool> CheckInternetAsync()
        {
            Ping myPing = new Ping();
            String host = new Uri(MelmeDexVoiceManager.ServerAddress).Host;
            byte[] buffer = new byte[32];
            // Waits up to 3000 ms, sends a 32-byte zero-filled payload, and uses a TTL of 64 with
            // the don't-fragment flag set.
            int timeout = 3000;
            PingOptions pingOptions = new PingOptions(64, true);
            try
            {
                PingReply reply = await myPing.SendPingAsync(host, timeout, buffer, pingOptions);
                // Any status other than Success, such as TimedOut, falls through to the final
                // false.
                if (reply.Status == IPStatus.Success)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                // Exceptions such as a host name that cannot be resolved are reported as no
                // connection.
                return false;
            }
            finally
            {
                // Runs on every path, including the early returns, so the Ping is always disposed.
                myPing.Dispose();
            }
            return false;
        }
        /// <summary>
        /// Static and shared by all helper instances; each SendDiagnostics call refreshes its
        /// OsInfo, cpuInfo and productInfo fields.
        /// </summary>
        private static readonly SysInfo sys_info = new SysInfo();
        /// <summary>
        /// Posts the email and password as form fields and returns the reply's "ok" value; the HTTP
        /// status is not checked, and a body that is not JSON or lacks "ok" throws rather than
        /// returning false.
        /// </summary>
        public async Task<bool> is_credentials_valid(string username, string password)
        {

            var values = new Dictionary<string, string>
              {
                  { "email", username },
                  { "password", password }
              };

            var content = new FormUrlEncodedContent(values);

            var response = await client.PostAsync(MelmeDexVoiceManager.ServerAddress + "/helo", content);

            var responseString = await response.Content.ReadAsStringAsync();

            JObject responseObject = JObject.Parse(responseString);

            var did_succeed = (bool)responseObject["ok"];

            return did_succeed;
        }

        /// <summary>
        /// Same pattern as the credential check, posting only the SDK key under the form field
        /// "SDKString".
        /// </summary>
        public async Task<bool> is_sdk_key_validAsync(string sdkkey) {

            var values = new Dictionary<string, string>
              {
                  { "SDKString", sdkkey }
              };

            var content = new FormUrlEncodedContent(values);

            var response = await client.PostAsync(MelmeDexVoiceManager.ServerAddress + "/api/sdkCheck", content);

            var responseString = await response.Content.ReadAsStringAsync();
            JObject responseObject = JObject.Parse(responseString);

            return (bool)responseObject["ok"];
        }

        /// <summary>
        /// Returns "4" if the system queries fail. When posting, it returns "1" for a non-success
        /// status, "2" if the request throws and "0" on success. Otherwise it returns whatever
        /// WriteLogFile reports.
        /// </summary>
        public async Task<string> SendDiagnostics(string melmedexid, int voicetype, float real_time_factor, string SDKKeyPrefix, string path, bool sendToServer = true)
        {
              string result;
            string subscribe_URL = MelmeDexVoiceManager.ServerAddress + "/api/deviceInfo";
            // The backslashes make the slashes and colon literal, so the day/month/year
            // hour:minute layout does not change with culture separators.
            string str = System.DateTime.Now.ToString(@"dd\/MM\/yyyy HH\:mm");
            // These flags start optimistic and are changed only when a check below reports the
            // feature as missing.
            string hasAVX = "true";
            string hasSSE = "true";
            string hasSSE2 = "true";
            string hasSSE3 = "true";
            string numBits = "64";

            string version = "1.0.6";
            try
            {
                // These three calls fill the SysInfo fields that the JSON below reads, so they
                // must run first; any failure returns "4" before the record is built.
                sys_info.GetOSVersion();
                sys_info.GetProcessorInfo();
                sys_info.GetProductInfo();
                if (!sys_info.HasAvxSupport())
                {
                    hasAVX = "false";
                }

                if (!sys_info.HasSSESupport())
                {
                    hasSSE = "false";
                }

                if (!sys_info.HasSSE2Support())
                {
                    hasSSE2 = "false";
                }
                if (!sys_info.HasSSE3Support())
                {
                    hasSSE3 = "false";
                }
                if (!sys_info.IsOS64Bit())
                {
                    numBits = "32";
                }
            }
            catch (Exception e)
            {
                {
                    return "4";
                }
            }
            // Every value is emitted as a JSON string. voicetype and real_time_factor are
            // formatted with the current culture's ToString, and connectionStatus is always
            // written as "OK".
            string myJson = "{\"melmedexid\":\"" + melmedexid
                                  + "\",\"installTime\":\"" + str
                                  + "\",\"installType\":\"winTonicSDK" + "\",\"Product_Name\":\"" + sys_info.productInfo.Name
                                  + "\",\"Product_Vendor\":\"" + sys_info.productInfo.Vendor
                                  + "\",\"Product_Version\":\"" + sys_info.productInfo.Version
                                  + "\",\"Product_PCName\":\"" + sys_info.productInfo.PCName
                                  + "\",\"OS_Name\":\"" + sys_info.OsInfo.Name
                                  + "\",\"OS_Version\":\"" + sys_info.OsInfo.Version
                                  + "\",\"OS_MaxNumberOfProcesses\":\"" + sys_info.OsInfo.MaxProcessCount.ToString()
                                  + "\",\"OS_MaxProcessMemorySize\":\"" + sys_info.OsInfo.MaxProcessRAM.ToString()
                                  + "\",\"OS_Architecture\":\"" + sys_info.OsInfo.Architecture
                                  + "\",\"CPU_Name\":\"" + sys_info.cpuInfo.Name
                                  + "\",\"CPU_Description\":\"" + sys_info.cpuInfo.Description
                                  + "\",\"CPU_AddressWidth\":\"" + sys_info.cpuInfo.AddressWidth.ToString()
                                  + "\",\"CPU_Architecture\":\"" + sys_info.cpuInfo.Architecture.ToString()
                                  + "\",\"CPU_SpeedMHz\":\"" + sys_info.cpuInfo.SpeedMHz.ToString()
                                  + "\",\"CPU_BusSpeedMHz\":\"" + sys_info.cpuInfo.BusSpeedMHz.ToString()
                                  + "\",\"CPU_L2Cache\":\"" + sys_info.cpuInfo.L2Cache.ToString()
                                  + "\",\"CPU_L3Cache\":\"" + sys_info.cpuInfo.L3Cache.ToString()
                                  + "\",\"CPU_Cores\":\"" + sys_info.cpuInfo.Cores.ToString()
                                  + "\",\"CPU_Threads\":\"" + sys_info.cpuInfo.Threads.ToString()
                                  + "\",\"hasAVX\":\"" + hasAVX
                                  + "\",\"hasSSE\":\"" + hasSSE
                                  + "\",\"hasSSE2\":\"" + hasSSE2
                                  + "\",\"hasSSE3\":\"" + hasSSE3
                                  + "\",\"numBits\":\"" + numBits
                                  + "\",\"voicetype\":\"" + voicetype + "" //int
                                  + "\",\"m-value\":\"" + real_time_factor + "" // real time factor
                                  + "\",\"errorCode\":\"" + error_code
                                  + "\",\"connectionStatus\":\"OK\""
                                  + ",\"tonicSDKVersion\":\"" + version
                                  + "\",\"SDKKeyPrefix\":\"" + SDKKeyPrefix
                + "\"}";



            // A false flag skips the network entirely and writes the record to a file under path
            // instead.
            if (sendToServer)
            {
                using (var httpClient = new HttpClient())
                {
                    var content = new StringContent(myJson, System.Text.Encoding.UTF8, "application/json");

                    try
                    {
                        var deviceResponse = await httpClient.PostAsync(subscribe_URL, content);
                        // A reply such as 404 or 500 counts as a failure even though the request
                        // itself completed.
                        if (!deviceResponse.IsSuccessStatusCode)
                        {
                            // Error code
                            myJson = myJson.Replace("connectionStatus\":\"OK", "connectionStatus\":\"not OK");
                            return "1";
                        }
                    }
                    catch (Exception e)
                    {
                        // Error code
                        myJson = myJson.Replace("OK", "not OK");
                        return "2";
                    }

                    return "0";
                }
            }
            else {
                result = WriteLogFile(myJson, path);
            }
            return result;
        }

        /// <summary>
        /// The file is named from local time to the second, for example yyyy-MM-dd-HH-mm-ss plus
        /// ".txt", so two writes in the same second overwrite each other.
        /// </summary>
        private string WriteLogFile(string myJson, string path_logs)
        {
            //Write the diagnostics out to a file
            DateTime localDate = DateTime.Now;
            String filename = localDate.ToString("yyyy-MM-dd-HH-mm-ss");
            // The log directory is not created here; if it is missing, the method returns "1".
            if (Directory.Exists(path_logs))
            {
                try { 
                // A newline is added after every comma, including commas inside values, so that
                // each field sits on its own line.
                System.IO.File.WriteAllText(path_logs + "/" + filename + ".txt", myJson.Replace(",", ",\n"));
            }
                catch (Exception e){

                    // Error code
                    myJson = myJson.Replace("connectionStatus\":\"OK", "connectionStatus\":\"not OK");
                    return "2";

                }
                return "0";
            }
            else
            {
                return "1";
            }
        }
    }

}
