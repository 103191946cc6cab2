/*
 * Fetches the feature authorities granted to a license from a remote server and exposes them as
 * static flags. GetData posts the two codes to Authority.cgi and parses the JSON reply with
 * JsonReader. When status is "ok", it fills Authority from the
 * systems.b-loop-for-revit.authorities array, and the Authority_ properties test that list. Any
 * network, parse or cast failure leaves Authority empty, so every flag reads false.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Linq;

namespace ElreTor
{
    public class CustomAuthority
    {
        /// <summary>
        /// Prefixed directly to "Authority.cgi" with no separator in between, so it must carry its
        /// own trailing slash.
        /// </summary>
        public static string LicenseServerDir { get; set; } = "";
        /// <summary>
        /// Replaced, not appended to, on each GetData call, and empty until a call succeeds.
        /// </summary>
        public static List<string> Authority { get; private set; } = new List<string>();
        public static bool Authority_Export => Authority.Contains("equipment-export");
        public static bool Authority_Sbs { get => Authority.Contains("sbs-transform"); }
        /// <summary>
        /// Always false, whatever the server grants.
        /// </summary>
        public static bool Authority_EquipmentFloor => false;

        /// <summary>
        /// Raw reply text and its parsed form from the last OK response, held after GetData
        /// returns.
        /// </summary>
        static string settingText = "";
        static JsonData settingData = null;
        public static void GetData(string redistCode, string activCode)
        {
            // Cleared first so that a failed request never leaves authorities from an earlier call
            // in place.
            Authority = new List<string>();

            var httpDir = LicenseServerDir + "Authority.cgi";
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                string urlParams = "incd=" + redistCode + "&accd=" + activCode + "&system=b-loop-for-revit" + "&format=json";
                var httpContent = new System.Net.Http.StringContent(urlParams, Encoding.UTF8, "application/x-www-form-urlencoded");
                    try {
                        // Blocks on .Result, and the outer catch swallows any exception from the
                        // request, the JSON parse or the path lookups.
                        using (var response = httpClient.PostAsync(httpDir, httpContent).Result)
                        {
                            if (response.StatusCode == HttpStatusCode.OK)
                            {
                                settingText = response.Content.ReadAsStringAsync().Result;

                                settingData = JsonReader.CreateDictionary(settingText);

                                string status = "";
                                bool check = settingData.GetFullPathValue("status", ref status);
                                if (check)
                                {
                                    if ("ok" == status)
                                    {
                                        List<object> objects = null;
                                        // The path splits on dots into systems, b-loop-for-revit
                                        // and authorities, and the final segment must hold a
                                        // List<object>.
                                        check = settingData.GetFullPathValue("systems.b-loop-for-revit.authorities", ref objects);
                                        if (check)
                                        {
                                            try
                                            {
                                                // If any element is not a string, the cast throws
                                                // and the catch keeps the empty list, so a partial
                                                // set is never stored.
                                                Authority = objects.ConvertAll<string>(x => (string)x);
                                            }
                                            catch
                                            {

                                            }
                                        }
                                    }
                                }
                            }
                        }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
