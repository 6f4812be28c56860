/*
 * Loads a list of page paths from a remote JSON file into a static list when an instance is
 * created, and answers whether a given path is in it. The download runs synchronously on the
 * constructing thread. Failures are reported as analytics events and are not thrown to the caller.
 */
using System;
using System.Collections.Generic;

namespace Obvevik
{
   public class Refresh_Files
    {
        // Page paths (as Helper.Remove_Base_url gives them) that are reloaded on resume.
        public static List<string> Refresh_Files_List = new List<string>();
        /// <summary>
        /// Each construction downloads the file again and replaces the static list, so the most
        /// recent construction decides what check_refreshFiles sees on every instance.
        /// </summary>
        public Refresh_Files()
        {
            try
            {
                using (System.Net.WebClient wb = new System.Net.WebClient())
                {
                    var response = wb.DownloadString("http://apis.sample-host.example/json/Refresh_Files.json");

                    // An empty body clears the list rather than keeping the previous contents; a
                    // download or parse failure goes to the catch below and leaves the list as it
                    // was.
                    if (response != null && response != "")
                    {
                        Refresh_Files_List = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(response);
                    }
                    else
                    {
                        Refresh_Files_List = new List<string>();
                        try
                        {
                            async_FirebaseEvent _async_FirebaseEvent = new async_FirebaseEvent();
                            _async_FirebaseEvent.SendEvent("Refresh_Files", "Refresh_Files_Null_Or_Empty", "true");
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    async_FirebaseEvent _async_FirebaseEvent = new async_FirebaseEvent();
                    _async_FirebaseEvent.SendEvent("Exception", "Class", "Refresh_Files", "Method", "Refresh_Files", "Message", ex.Message);
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Exact, case-sensitive match against the shared list, so a path that differs only in
        /// letter case or a trailing slash returns false.
        /// </summary>
        public bool check_refreshFiles(string path)
        {
            return Refresh_Files_List.Contains(path);
        }
    }
}
