/*
 * Reads two lists from a JSON HTTP API at a given host and port: the actions, keyed by TaskID with
 * their names, and the cameras, keyed by IP address with their IDs. Each method downloads the
 * response, decodes it as UTF-8, parses it with DynamicJson and walks a top-level array. Any
 * failure is written to the console. The method then returns whatever entries it has collected so
 * far, which may be none. The two methods share no state and can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using Codeplex.Data;


namespace CydeRio.Utilities
{
    class VIUtility
    {

        public static Dictionary<string, string> getRuleList(string IPAddress, int Port)
        {
            Dictionary<String, String> ruleList = new Dictionary<String, String>();
            String strUrl = "http://"+IPAddress+":"+Port.ToString()+"/api/v1/actions";
            try
            {
                using (WebClient client = new WebClient())
                {
                    // Sets an empty query string, so nothing is appended to the URL.
                    client.QueryString = new NameValueCollection();

                    byte[] tmpData = client.DownloadData(strUrl);
                    string strResult = Encoding.UTF8.GetString(tmpData);
                    dynamic addrs = DynamicJson.Parse(strResult);
                    // If the response is not a JSON array, this cast throws and the method returns
                    // an empty dictionary.
                    foreach (dynamic s in (object[])addrs)
                    {
                        // The numeric TaskID is read as a double and turned into the key text, so
                        // 12 becomes "12".
                        double tmpStrVal = s.TaskID;
                        String TaskId = tmpStrVal.ToString();
                        // A repeated TaskID makes Add throw. The outer catch then ends the loop,
                        // and no later actions are added.
                        ruleList.Add(TaskId, s.Name);
                    }
                    
                }
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return(ruleList);
        }

        public static Dictionary<string, long> getCameraList(string IPAddress, int Port)
        {
            Dictionary<String, long> cameraList = new Dictionary<String, long>();
            String strUrl = "http://" + IPAddress + ":" + Port.ToString() + "/api/v1/cameras";
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.QueryString = new NameValueCollection();

                    byte[] tmpData = client.DownloadData(strUrl);
                    string strResult = Encoding.UTF8.GetString(tmpData);
                    dynamic addrs = DynamicJson.Parse(strResult);
                    foreach (dynamic s in (object[])addrs)
                    {
                        String strIpAddress = s.IPAddress;
                        dynamic tmpObject = s.ID;
                        try
                        {
                            // The cast truncates the numeric ID toward zero. When an IP address
                            // repeats, Add throws, the exception is swallowed, the first ID is
                            // kept and the loop goes on.
                            cameraList.Add(strIpAddress, (long)tmpObject);
                        }
                        catch (ArgumentException)
                        {
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return (cameraList);
        }
    }
}
