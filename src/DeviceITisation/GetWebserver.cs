/*
 * Sends HTTP GET requests to web service methods by joining a base URL, a method name and a query
 * string, then returns the whole response body as text. Each request passes through SetWebRequest,
 * which applies the current Windows credentials and a 50-second timeout. ReadXmlResponse then
 * reads the body. Scan catches failures and returns the exception text, while the other three
 * methods let exceptions from GetResponse reach the caller.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using static System.Net.WebRequestMethods;

namespace DeviceITisation
{
    internal class GetWebserver
    {
        public string QueryGetWebService(String URL, String MethodName, System.Collections.Hashtable Pars)
        {
            // URL, "/", MethodName and "?" are joined as given, so a base URL with a trailing
            // slash yields "//" in the path.
            HttpWebRequest Request = (HttpWebRequest)System.Net.WebRequest.Create(URL + "/" + MethodName + "?" + ParsToString(Pars));
            Request.Method = "GET";
            Request.ContentType = "application/x-www-form-urlencoded";
            SetWebRequest(Request);
            return (ReadXmlResponse(Request.GetResponse()));
        }




        public string GetTVInfo(string URL, string MethodName, string SN)
        {
            // Only SN is sent, escaped with Uri.EscapeDataString. GetNextProcessCode below makes
            // the same request but names the parameter TVSN.
            HttpWebRequest Request = (HttpWebRequest)System.Net.WebRequest.Create(URL + "/" + MethodName + "?SN=" + Uri.EscapeDataString(SN));
            Request.Method = "GET";
            Request.ContentType = "application/x-www-form-urlencoded";
            SetWebRequest(Request);
            return (ReadXmlResponse(Request.GetResponse()));
        }


        public string GetNextProcessCode(string URL, string MethodName, string SN)
        {
            HttpWebRequest Request = (HttpWebRequest)System.Net.WebRequest.Create(URL + "/" + MethodName + "?TVSN=" + Uri.EscapeDataString(SN));
            Request.Method = "GET";
            Request.ContentType = "application/x-www-form-urlencoded";
            SetWebRequest(Request);
            return (ReadXmlResponse(Request.GetResponse()));
        }

        public string Scan(string URL, string MethodName, string TVSN, string LineCode, string PcProcessCode, string Host, string IP, string User, string UserName)
        {
            // PartStrs is always sent with an empty value.
            try
            {
                // Every value is escaped, so an '&', '=' or space in it stays part of that value.
                HttpWebRequest Request = (HttpWebRequest)System.Net.WebRequest.Create(URL + "/" + MethodName + "?TVSN=" + Uri.EscapeDataString(TVSN) + "&LineCode=" + Uri.EscapeDataString(LineCode) + "&PcProcessCode=" + Uri.EscapeDataString(PcProcessCode) + "&Host=" + Uri.EscapeDataString(Host) + "&IP=" + Uri.EscapeDataString(IP) + "&User=" + Uri.EscapeDataString(User) + "&UserName=" + Uri.EscapeDataString(UserName)+"&PartStrs=");
                Request.Method = "GET";
                Request.ContentType = "application/x-www-form-urlencoded";
                SetWebRequest(Request);
                return (ReadXmlResponse(Request.GetResponse()));
            }
            catch (Exception ex)
            {

                // Any network or HTTP failure comes back as the exception's text, as Class1.Scan
                // gives it, so callers can tell a failure apart from an empty reply.
                return ex.ToString();
            }
        }





        private static void SetWebRequest(HttpWebRequest request)
        {
            request.Credentials = CredentialCache.DefaultCredentials;
            // Timeout is in milliseconds, so GetResponse waits up to 50 seconds before throwing a
            // WebException.
            request.Timeout = 50000;
        }


        private static string ReadXmlResponse(WebResponse response)
        {
            // The body is always decoded as UTF-8, whatever charset the response declares. The
            // reader closes the response even when reading fails.
            using StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
            // The text is returned as read; no XML is parsed here, so callers get the raw body.
            string retXml = sr.ReadToEnd();
            sr.Close();
            return (retXml);
        }

        private static string ParsToString(System.Collections.Hashtable Pars)
        {
            StringBuilder sb = new StringBuilder();
            // Keys and values are URL-encoded with HttpUtility.UrlEncode, which writes a space as
            // '+'. Hashtable order is not defined, so parameter order can vary. A non-string key
            // throws InvalidCastException, and a null value throws on ToString.
            foreach (string k in Pars.Keys)
            {
                if (sb.Length > 0)
                {
                    sb.Append("&");
                }

                sb.Append(System.Web.HttpUtility.UrlEncode(k) + "=" + System.Web.HttpUtility.UrlEncode(Pars[k].ToString()));
            }
            return (sb.ToString());
        }



    }
}
