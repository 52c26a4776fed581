/*
 * Wraps HTTP calls to two back ends: a TPM REST service (login, configuration, station status,
 * run-message upload) and MES services (TV and M/A lookups, BOM description, test-result upload
 * and query, and a family of GET endpoints under /api/PE). Userlogin turns a user name and
 * password into a "Bearer <token>" string, which the other TPM methods take as their Header
 * argument. Most calls build their own HttpWebRequest, many of them through SetWebRequest, read
 * the whole body and map it with Json.NET onto the plain classes at the end of the file. Failures
 * are mostly turned into marker strings such as "false", "Erro", "INT ERR" or exception text, so
 * callers must compare the returned text to tell success from failure. GetBOMAndODF chains the TV
 * lookup and, when that fails, the SOAP-based M/A lookup.
 */
using DeviceITisation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;


namespace ClassLibrary1
{
    /// <summary>
    /// Has no fields. The only state any method leaves behind is the process-wide
    /// ServicePointManager.DefaultConnectionLimit that SetWebRequest sets. Methods can therefore be
    /// called in any order, except that the TPM calls which send a Header need one from Userlogin
    /// first.
    /// </summary>
    public class Class1
    {
        /// <summary>
        /// 获取配置数据
        /// </summary>
        /// <param name="Header"></param>
        /// <param name="Category"></param>
        /// <returns></returns>
        public string Get_BaseConfigData(string Header, string Category)
        {
            // Returns the raw JSON body without parsing it. GetResponse throws WebException for
            // HTTP error statuses as well as for network faults, and every exception comes back as
            // ex.ToString() in place of the body.
            try
            {
                // Category is URL-encoded so reserved characters cannot break the query: "a b&c"
                // is sent as Category=a+b%26c.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://tpm-server.example:21021/api/services/app/TPM_BaseConfigData/GetAll?Category=" + System.Web.HttpUtility.UrlEncode(Category));
                SetWebRequest(request);
                request.Method = "GET";
                request.ContentType = "application/json";
                // Header must be the complete Authorization value, such as the "Bearer ..." text
                // returned by Userlogin.
                request.Headers.Add("Authorization", Header);
                using HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream myResponseStream = response.GetResponseStream();
                // Disposing the response at the end of the try closes its stream, so the reader
                // needs no using of its own.
                return new StreamReader(myResponseStream, Encoding.UTF8).ReadToEnd();
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }

        /// <summary>
        /// 登录获取Header
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="PassWord"></param>
        /// <returns></returns>
        public string Userlogin(string UserName, string PassWord)
        {
            // Each value goes through JsonString, which quotes and escapes it. A password such as
            // ab"c becomes "ab\"c" and null becomes an empty JSON string, so the body stays valid
            // JSON.
            string param = "{\"userNameOrEmailAddress\":" + JsonString(UserName) + ",\"password\":" + JsonString(PassWord) + "}";
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://tpm-server.example:21021/api/TokenAuth/Authenticate");
            SetWebRequest(request);
            request.Method = "POST";
            // Sends the body straight after the headers instead of waiting for a 100-Continue
            // reply from the server.
            request.ServicePoint.Expect100Continue = false;

            // Opening the request stream is where an unreachable host first shows up; that
            // WebException becomes "INT ERR".
            try
            {
                // Disposing the writer closes the request stream, which completes the body before
                // GetResponse is called.
                using (StreamWriter requestWriter = new StreamWriter(request.GetRequestStream()))
                {
                    requestWriter.Write(param);
                }
            }
            catch (WebException ex)
            {
                return "INT ERR";
            }

            request.ContentType = "application/json";

            try
            {
                using HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream myResponseStream = response.GetResponseStream();
                string retString = new StreamReader(myResponseStream, Encoding.Default).ReadToEnd();
                RootObject2 root = JsonConvert.DeserializeObject<RootObject2>(retString);
                // On success the token is prefixed with "Bearer " so the result can be passed
                // unchanged as Header to the TPM methods. A rejected login arrives as an HTTP
                // error status, which GetResponse raises as WebException, giving "password err".
                // Other exception types are not caught here.
                return "Bearer " + root.result.accessToken;
            }
            catch (WebException ex)
            {
                return "password err";
            }
        }


        /// <summary>
        /// Returns the raw text that GetWebserver.GetTVInfo gives for the PE base URL, or "Erro" on
        /// any exception. Its name differs only in letter case from GetTVInfo(string) further down,
        /// which calls QueryGetWebService and returns exception text instead. GetTVInfo(SN, out
        /// ...) uses this one.
        /// </summary>
        public static string GetTVinfo(string SN)
        {

            try
            {
                GetWebserver getWebserver = new GetWebserver();
                return getWebserver.GetTVInfo("http://mes-server.example:9006/api/PE", "GetTVInfo", SN);
            }
            catch
            {
                return "Erro";
            }
        }

        /// <summary>
        /// TVInfo is set to a new empty instance before anything else, so callers get a non-null
        /// object even when false is returned. The result is true only when the body parses to at
        /// least one element, which then fills TVInfo.
        /// </summary>
        public static bool GetTVInfo(string SN, out GetTVInfo TVInfo)
        {
            TVInfo = new DeviceITisation.GetTVInfo();
            try
            {
                var JsonInfo = GetTVinfo(SN);
                // "Erro" is the failure marker from GetTVinfo; a body of exactly null is also
                // treated as not found.
                if ("Erro" != JsonInfo && "null" != JsonInfo)
                {
                    // Wrapping in brackets turns a single object {...} into a one-element list
                    // [{...}]. An empty body becomes [], which parses to an empty list and ends in
                    // the Count check below. Text that is not JSON throws, and the catch returns
                    // false.
                    List<GetTVInfo> parsed = JsonConvert.DeserializeObject<List<GetTVInfo>>("[" + JsonInfo + "]");
                    if (parsed.Count > 0)
                    {
                        TVInfo = parsed[0];
                        return true;
                    }
                    else
                        return false;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 获取M/A数据
        /// </summary>
        public static string GetMainfo(string SN)
        {

            // Any exception from PostXml, such as a GetResponse timeout or a failed cut of the
            // result text, becomes "Erro". PostXml's own "INT ERR" and "error..." results pass
            // through unchanged.
            try
            {
                return PostXml(@" http://mes-server.example:9002/SAPService.asmx?op=GetMaInfo", SN);
            }
            catch
            {
                return "Erro";
            }
        }

        /// <summary>
        /// Follows the same shape as GetTVInfo(SN, out ...): MaInfo starts as an empty instance.
        /// The result is true only when PostXml's Msg text deserializes to a non-null RootObject5.
        /// </summary>
        public static bool GetMaInfo(string SN, out DeviceITisation.RootObject5 MaInfo)
        {
            MaInfo = new DeviceITisation.RootObject5();
            try
            {
                var JsonInfo = GetMainfo(SN);
                // Texts such as "INT ERR" or "error..." from PostXml are not JSON, so they throw
                // in DeserializeObject and reach the catch, giving false.
                if ("Erro" != JsonInfo && "null" != JsonInfo)
                {
                    RootObject5 parsed = JsonConvert.DeserializeObject<RootObject5>(JsonInfo);

                    // Json.NET returns null for an empty string, so an empty Msg ends here with
                    // false.
                    if (parsed != null)
                    {
                        MaInfo = parsed;
                        return true;
                    }
                    else
                        return false;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// 获取M/A数据
        /// </summary>
        public static bool GetBOMAndODF(string SN, out string BOM, out string ODF)
        {
            // Both outputs start empty, so on false they hold "" rather than null.
            BOM = string.Empty;
            ODF = string.Empty;
            DeviceITisation.GetTVInfo TVInfo;
            // The TV lookup is tried first, and the M/A lookup runs only when it returns false.
            // Success depends on the lookup alone, so a found record with an empty ProductCode
            // still yields true with that value in BOM.
            if (GetTVInfo(SN, out TVInfo))
            {
                BOM = TVInfo.ProductCode;
                ODF = TVInfo.ODF;
                return true;
            }
            else
            {
                DeviceITisation.RootObject5 maInfo;
                if (GetMaInfo(SN, out maInfo))
                {
                    BOM = maInfo.BOM;
                    ODF = maInfo.ODF;
                    return true;
                }
                else
                    return false;
            }
        }



        /// <summary>
        /// Applies shared settings: a direct connection with no proxy, no keep-alive, the process's
        /// default credentials, and a 2000 ms limit covering GetRequestStream and GetResponse. It
        /// touches no method, content type or header, so callers may run it before or after setting
        /// those. The connection limit is a process-wide static, set to 50 again on every call, and
        /// applies to ServicePoint objects created afterwards.
        /// </summary>
        private static void SetWebRequest(HttpWebRequest request)
        {
            request.Proxy = null;//关闭代理
            request.KeepAlive = false;//关闭KeepAlive
            request.Credentials = CredentialCache.DefaultCredentials;
            request.Timeout = 2000;//设置超时时间

            // 使用 ServicePointManager 设置全局连接限制（影响所有请求）
            System.Net.ServicePointManager.DefaultConnectionLimit = 50;
        }

        /// <summary>
        /// 检查工位状态
        /// </summary>
        /// <param name="Header"></param>
        /// <param name="Line"></param>
        /// <param name="Device"></param>
        /// <param name="Station"></param>
        /// <param name="StationNumber"></param>
        /// <returns></returns>
        public string CHECKSTATUS(string Header, string StatusType, string Line, string Device, string Station, string StationNumber)
        {
            try
            {
                // Each of the five values is URL-encoded. HttpUtility.UrlEncode returns null for
                // null, so a null argument sends an empty value, e.g. "&Line=&Device=".
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://tpm-server.example:21021/api/services/app/TPM_DeviceStatusConfigHis/GetAllByCondition?StatusType=" + System.Web.HttpUtility.UrlEncode(StatusType) + "&Line=" + System.Web.HttpUtility.UrlEncode(Line) + "&Device=" + System.Web.HttpUtility.UrlEncode(Device) + "&Station=" + System.Web.HttpUtility.UrlEncode(Station) + "&StationNumber=" + System.Web.HttpUtility.UrlEncode(StationNumber));
                request.Method = "GET";
                request.ContentType = "application/json";

                request.Headers.Add("Authorization", Header);

                SetWebRequest(request);

                using HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream myResponseStream = response.GetResponseStream();
                string retString = new StreamReader(myResponseStream, Encoding.UTF8).ReadToEnd();
                RootObject1 root = JsonConvert.DeserializeObject<RootObject1>(retString);
                // success is compared with the exact text "true". On a match the server's status
                // string is returned; otherwise the server's error message is returned.
                if (root.success == "true")
                {
                    return root.result.status;
                }
                else
                {
                    return root.error.message;
                }
            }
            catch (Exception ex)
            {
                // Network, HTTP-status and parsing exceptions all come back as their full
                // ToString() text, in the same string slot as a status value.
                return ex.ToString();
            }
        }

        /// <summary>
        /// 上传TPM信息
        /// </summary>
        /// <param name="Header"></param>
        /// <param name="Line"></param>
        /// <param name="Device"></param>
        /// <param name="Station"></param>
        /// <param name="StationNumber"></param>
        /// <returns></returns>
        public string RunmsgData(string Header, string SoftWare, string TvSn, string MessageType, string Message, bool ProcessStatus, string Line, string Device, string Station, string StationNumber, string HostName, string Mac)
        {
            // Builds the body with JsonTextWriter, so every string is escaped and processStatus is
            // written as a JSON true/false rather than a quoted string. Returns "UpDateOk" when
            // success is "true" and the server's error message otherwise. Any exception gives a
            // fixed failure text and its details are dropped.
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://tpm-server.example:21021/api/services/app/TPM_SoftwareRunMsgData/Create");
                SetWebRequest(request);
                request.Method = "POST";
                request.Headers.Add("Authorization", Header);

                var MessageJson = new StringWriter();
                JsonWriter Writer = new JsonTextWriter(MessageJson);
                Writer.WriteStartObject();
                Writer.WritePropertyName("softWare");
                Writer.WriteValue(SoftWare);
                Writer.WritePropertyName("tvSn");
                Writer.WriteValue(TvSn);
                Writer.WritePropertyName("messageType");
                Writer.WriteValue(MessageType);
                Writer.WritePropertyName("message");
                Writer.WriteValue(Message);
                Writer.WritePropertyName("processStatus");
                Writer.WriteValue(ProcessStatus);
                Writer.WritePropertyName("line");
                Writer.WriteValue(Line);
                Writer.WritePropertyName("device");
                Writer.WriteValue(Device);
                Writer.WritePropertyName("station");
                Writer.WriteValue(Station);
                Writer.WritePropertyName("stationNumber");
                Writer.WriteValue(StationNumber);
                Writer.WritePropertyName("hostName");
                Writer.WriteValue(HostName);
                Writer.WritePropertyName("mac");
                Writer.WriteValue(Mac);
                Writer.WriteEndObject();
                // Flush pushes any buffered output into the StringWriter before its text is read
                // below.
                Writer.Flush();
                // The text has the form
                // {"softWare":"...","tvSn":"...",...,"processStatus":true,...,"mac":"..."}, with
                // keys in the order written above.
                string param = MessageJson.GetStringBuilder().ToString();

                // StreamWriter writes UTF-8 without a byte-order mark. Disposing it closes the
                // request stream, so the body is complete before GetResponse.
                using (StreamWriter requestWriter = new StreamWriter(request.GetRequestStream()))
                {
                    requestWriter.Write(param);
                }
                request.ContentType = "application/json";
                using HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream myResponseStream = response.GetResponseStream();
                string retString = new StreamReader(myResponseStream, Encoding.UTF8).ReadToEnd();
                RootObject1 root = JsonConvert.DeserializeObject<RootObject1>(retString);
                if (root.success == "true")
                {
                    return "UpDateOk";
                }
                else
                {
                    return root.error.message;
                }
            }
            catch (Exception ex)
            {
                return "TPM上传失败！";
            }
        }
        /// <summary>
        /// 3.获取检查状态历史接口(ActionContinueAttribute工站)
        /// </summary>
        /// <param name="Header"></param>
        /// <param name="Line"></param>
        /// <param name="Station"></param>
        /// <param name="StationNumber"></param>
        /// <returns></returns>
        public string getCheckStatusHistResult(string Header, string Line, string Station, string StationNumber)
        {
            // RootObject3.result is a plain string and is returned as sent. A success value other
            // than "true" and any exception both return "false", the same text a failed call
            // gives.
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://tpm-server.example:21021/api/services/app/TPM_SoftwareRunMsgData/getCheckStatusHistResult?LINE=" + System.Web.HttpUtility.UrlEncode(Line) + "&Station=" + System.Web.HttpUtility.UrlEncode(Station) + "&StationNumber=" + System.Web.HttpUtility.UrlEncode(StationNumber));
                request.Method = "GET";
                request.ContentType = "application/json";
                request.Headers.Add("Authorization", Header);
                SetWebRequest(request);
                using HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream myResponseStream = response.GetResponseStream();
                string retString = new StreamReader(myResponseStream, Encoding.UTF8).ReadToEnd();
                RootObject3 root = JsonConvert.DeserializeObject<RootObject3>(retString);
                if (root.success == "true")
                {
                    return root.result;
                }
                else
                {
                    return "false";
                }
            }
            catch (Exception ex)
            {
                return "false";
            }
        }

        /// <summary>
        /// 查询机型配置
        /// </summary>
        /// <param name="Header"></param>
        /// <param name="Line"></param>
        /// <param name="Station"></param>
        /// <param name="StationNumber"></param>
        /// <returns></returns>
        public string getDeviceStatusConfigHis(string Header, string Line, string Station, string StationNumber)
        {
            // Queries the same GetAllByCondition endpoint as CHECKSTATUS, but with only line,
            // station and station number, and returns result.isCheck instead of status. Any
            // failure, or a success value other than "true", returns "false".
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://tpm-server.example:21021/api/services/app/TPM_DeviceStatusConfigHis/GetAllByCondition?LINE=" + System.Web.HttpUtility.UrlEncode(Line) + "&Station=" + System.Web.HttpUtility.UrlEncode(Station) + "&StationNumber=" + System.Web.HttpUtility.UrlEncode(StationNumber));
                request.Method = "GET";
                request.ContentType = "application/json";
                request.Headers.Add("Authorization", Header);
                SetWebRequest(request);
                using HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream myResponseStream = response.GetResponseStream();
                string retString = new StreamReader(myResponseStream, Encoding.UTF8).ReadToEnd();
                RootObject1 root = JsonConvert.DeserializeObject<RootObject1>(retString);
                if (root.success == "true")
                {
                    return root.result.isCheck;
                }
                else
                {
                    return "false";
                }
            }
            catch (Exception ex)
            {
                return "false";
            }
        }

        /// <summary>
        /// Asks the getOrderProductStatus endpoint for an SN's production status. Returns
        /// returnObject.ProdStatus when Result is "true" and "false" otherwise; exceptions also
        /// return "false".
        /// </summary>
        public string getstate(string sn)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://mes-server.example/FireTVApi/api/SMES/getOrderProductStatus?SN=" + System.Web.HttpUtility.UrlEncode(sn));
                request.Method = "POST";
                request.ContentType = "application/json";
                // For a POST, ContentLength 0 declares an empty body, so GetResponse can send the
                // request without a request stream ever being opened.
                request.ContentLength = 0;
                SetWebRequest(request);
                using HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream myResponseStream = response.GetResponseStream();
                // Every '[' and ']' is removed, so a one-element array reads as one object:
                // [{"Result":"true",...}] becomes {"Result":"true",...}. Brackets inside string
                // values are removed as well.
                string retString = new StreamReader(myResponseStream, Encoding.UTF8).ReadToEnd().Replace("[", "").Replace("]", "");
                RootObject root = JsonConvert.DeserializeObject<RootObject>(retString);
                if (root.Result == "true")
                {
                    return root.returnObject.ProdStatus;
                }
                else
                {
                    return "false";
                }
            }
            catch (Exception ex)
            {
                return "false";
            }
        }
        /// <summary>
        /// Posts a SOAP 1.1 GetMaInfo request for one SN and cuts the JSON out of the
        /// GetMaInfoResult element. It does not call SetWebRequest and allows 7000 ms. Only a
        /// failure to open the request stream is caught ("INT ERR"); exceptions from GetResponse or
        /// from the string cutting go to the caller, which GetMainfo turns into "Erro".
        /// </summary>
        public static string PostXml(string url, string SN)
        {

            var recvStr = "";
            Stream stream = null;


            // SecurityElement.Escape replaces <, >, &, " and ' with entities, so an SN such as A<1
            // is sent as A&lt;1 inside the sn element.
            var strPost = @"<?xml version=""1.0"" encoding=""utf-8""?><soap:Envelope xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/""><soap:Body><GetMaInfo xmlns=""http://tempuri.org/""><sn>" + System.Security.SecurityElement.Escape(SN) + @"</sn></GetMaInfo></soap:Body></soap:Envelope>";
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            // The declared length and the bytes written both come from the same UTF-8 encoding of
            // strPost, so they match; HttpWebRequest fails the send when the body and
            // ContentLength disagree.
            request.ContentLength = Encoding.UTF8.GetByteCount(strPost);
            request.ContentType = "text/xml";//"text/xml;charset='UTF-8'" 
            request.KeepAlive = false;
            request.Credentials = CredentialCache.DefaultCredentials;
            request.Timeout = 7000;
            Encoding encoding = Encoding.GetEncoding("UTF-8");
            byte[] bytes = encoding.GetBytes(strPost);
            HttpWebResponse response;
            try
            {
                stream = request.GetRequestStream();
            }
            catch (System.Exception ex)
            {
                return "INT ERR";
            }
            stream.Write(bytes, 0, bytes.Length);


            response = (HttpWebResponse)request.GetResponse();
            using (System.IO.StreamReader sr = new StreamReader(response.GetResponseStream()))
            {
                recvStr = sr.ReadToEnd();
                sr.Close();
            }

            // Keeps the text up to and including the last "}" before </GetMaInfoResult>. If that
            // marker is absent, LastIndexOf gives -1, the cut leaves an empty string, and the next
            // line's Substring(16) throws.
            recvStr = recvStr.Substring(0, recvStr.LastIndexOf("}</GetMaInfoResult>") + 1);
            // "<GetMaInfoResult>" is 17 characters long, so adding 17 starts the cut at the
            // opening brace. For example,
            // ...<GetMaInfoResult>{"IsSuccess":"true","Msg":"..."}</GetMaInfoResult>... becomes
            // {"IsSuccess":"true","Msg":"..."}.
            recvStr = recvStr.Substring(recvStr.LastIndexOf("<GetMaInfoResult>{") + 17);
            RootObject4 root = JsonConvert.DeserializeObject<RootObject4>(recvStr);
            // IsSuccess must be the exact text "true". In that case Msg is returned as is, and
            // GetMaInfo parses it as JSON in turn; any other value is prefixed with "error".
            if (root.IsSuccess == "true")
            {
                return (root.Msg);
            }
            else
            {
                return "error" + root.Msg;
            }
        }

        /// <summary>
        /// Sends a FA_MM0001 function call carrying the BOM as MATNR to the exchange endpoint.
        /// Returns the Data text when Result contains "true", or a fixed not-found message
        /// otherwise. It does not call SetWebRequest and uses an 8000 ms timeout. Only opening the
        /// request stream is guarded; exceptions from GetResponse or parsing go to the caller.
        /// </summary>
        public static string getBOMDesc(string BOM)
        {
            // JsonString quotes and escapes the BOM, so a value with quotes or backslashes keeps
            // the body valid JSON.
            string param = "{\"FuncCode\":\"FA_MM0001\",\"FuncData\":{\"MATNR\":" + JsonString(BOM) + "},\"Token\":\"YOUR_API_TOKEN\"}";
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(@"http://mes-server.example/SMESCommAPI/api/SAPEDI/SAPExchage");
            request.Timeout = 8000;
            request.Method = "POST";
            request.ContentType = "application/json";
            try
            {
                using (StreamWriter requestWriter = new StreamWriter(request.GetRequestStream()))
                {
                    requestWriter.Write(param);
                }
            }
            catch (System.Exception e)
            {
                return "ERROR:网络无连接";
            }
            using HttpWebResponse response = request.GetResponse() as HttpWebResponse;
            System.IO.StreamReader sr = new System.IO.StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
            string retString = sr.ReadToEnd();
            RootObject6 root = JsonConvert.DeserializeObject<RootObject6>(retString);
            // Uses Contains instead of equality, so any Result text that includes true counts as
            // success.
            if (root.Result.Contains("true")) return root.Data;
            else
                return "不存在此BOM号或你的操作有误！";
        }
        /// <summary>
        /// Posts an UploadResult call to the data-exchange endpoint, with PARAS as one JSON object
        /// of six string fields; costtime is also sent as a string. Returns "TRUE" when Result
        /// contains "true" and the prefixed server Error otherwise. When the request stream cannot
        /// be opened, it returns the network message with e.Message.
        /// </summary>
        public static string UploadResult(string sn, string station, string function, string result, string remark, string costtime)
        {

            // Each value passes through JsonString, so a null argument is sent as an empty string
            // and quotes or backslashes are escaped.
            string param = "{\"USERCODE\":\"SAPEDI\",\"TOKEN\":\"YOUR_API_TOKEN\",\"METHOD\":\"UploadResult\",\"PARAS\":{\"SN\":" + JsonString(sn) + ",\"Station\":" + JsonString(station) + ",\"FunctionName\":" + JsonString(function) + ",\"TestResult\":" + JsonString(result) + ",\"CostTime\":" + JsonString(costtime) + ",\"Remark\":" + JsonString(remark) + "}}";
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(@"http://mes-server.example/SMESCommAPI/API/SAPEDI/SMESDataExchage");
            request.Timeout = 8000;
            request.Method = "POST";
            request.ContentType = "application/json";
            try
            {

                using (StreamWriter requestWriter = new StreamWriter(request.GetRequestStream()))
                {
                    requestWriter.Write(param);
                }
            }
            catch (System.Exception e)
            {
                return "ERROR:网络无连接[" + e.Message + "]";
            }
            using HttpWebResponse response = request.GetResponse() as HttpWebResponse;
            System.IO.StreamReader sr = new System.IO.StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
            string retString = sr.ReadToEnd();
            RootObject6 root = JsonConvert.DeserializeObject<RootObject6>(retString);
            if (root.Result.Contains("true")) return "TRUE";
            else
                return "ERROR防呆上传失败:" + root.Error;
        }
        /// <summary>
        /// Asks whether an SN passed a given function. PARAS is an array holding one object, unlike
        /// UploadResult's single object. The reply is walked with JObject, so a missing or null
        /// Data or TableInfo yields "false" rather than an exception.
        /// </summary>
        public static string getResult(string sn, string function)
        {
            string param = "{\"USERCODE\":\"SAPEDI\",\"TOKEN\":\"YOUR_API_TOKEN\",\"METHOD\":\"getResult\",\"PARAS\":[{\"SN\":" + JsonString(sn) + ",\"FunctionName\":" + JsonString(function) + "    }] }";
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(@"http://mes-server.example/SMESCommAPI/API/SAPEDI/SMESDataExchage");
            request.Timeout = 5000;
            request.Method = "POST";
            request.ContentType = "application/json";
            try
            {
                using (StreamWriter requestWriter = new StreamWriter(request.GetRequestStream()))
                {
                    requestWriter.Write(param);
                }
            }
            catch (System.Exception e)
            {
                // Appends the request body text after the message.
                return "ERROR:网络无连接" + param;
            }
            using HttpWebResponse response = request.GetResponse() as HttpWebResponse;
            System.IO.StreamReader sr = new System.IO.StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
            string retString = sr.ReadToEnd();
            JObject resultRoot = JObject.Parse(retString);

            // The indexer gives null when Data is absent, and a token of type Null when the reply
            // has "Data": null; both mean no result.
            if (resultRoot["Data"] == null || resultRoot["Data"].Type == JTokenType.Null)
            {
                return "false";
            }
            else
            {
                // The as-cast yields null when Data is an array or a scalar, which the check below
                // treats like a missing TableInfo.
                JObject data = resultRoot["Data"] as JObject;
                if (data == null || data["TableInfo"] == null || data["TableInfo"].Type != JTokenType.Array)
                {
                    return "false";
                }
                else
                {
                    JArray tableInfo = (JArray)resultRoot["Data"]["TableInfo"];
                    // Only the first row is examined. The final test returns "TRUE" only when sn
                    // appears anywhere in the raw reply text and that row's TestResult equals OK
                    // ignoring case, e.g. [{"TestResult":"ok"}]. An empty TableInfo, a missing
                    // TestResult or any other value returns "ERROR:未找到SN".
                    JToken testResult = tableInfo.Count > 0 ? tableInfo[0]["TestResult"] : null;

                    if (tableInfo.Count > 0)
                    {
                        // The console lines are diagnostic only and do not change the returned
                        // value.
                        Console.WriteLine(testResult?.ToString());
                    }
                    else
                    {
                        Console.WriteLine("TableInfo 数组为空");
                    }
                    //如果SN号掉了直接返回一个False,防止产生盲区
                    if (retString.Contains(sn) && testResult != null && testResult.ToString().Equals("OK", StringComparison.OrdinalIgnoreCase)) return "TRUE";
                    else
                        return "ERROR:未找到SN";
                }

            }
        }
        /// <summary>
        /// SMT213电测
        /// </summary>
        /// <param name="TVSN"></param>
        /// <returns></returns>
        public static string IsExitTVSN(string TVSN)
        {
            // Trim runs inside the try, so a null TVSN throws there and its exception text is
            // returned like any other failure. This and the PE wrappers below return either the
            // raw body from QueryGetWebService or an exception's ToString().
            try
            {
                return (QueryGetWebService("http://mes-server.example:9006/api/PE", "IsExitTVSN", new Hashtable() { { "TVSN", TVSN.Trim() } }));
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }
        public static string GetTVInfo(string SN)
        {
            try
            {
                // Uses the same base URL and method name that GetTVinfo passes to GetWebserver,
                // but calls QueryGetWebService and returns exception text rather than "Erro" on
                // failure.
                return (QueryGetWebService("http://mes-server.example:9006/api/PE", "GetTVInfo", new Hashtable() { { "SN", SN } }));
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }
        public static string IsExitParts(int PFlowId, string NextProcessCode)
        {
            try
            {
                // Integer values are stored boxed and become text through ToString in
                // ParsToString, e.g. PFlowId 42 gives PFlowId=42.
                return (QueryGetWebService("http://mes-server.example:9006/api/PE", "IsExitParts", new Hashtable() { { "PFlowId", PFlowId }, { "NextProcessCode", NextProcessCode } }));
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }
        public static string UpcCheck(string SN, string UpcCode)
        {
            try
            {
                return (QueryGetWebService("http://mes-server.example:9006/api/PE", "UpcCheck", new Hashtable() { { "SN", SN }, { "UpcCode", UpcCode } }));
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }
        public static string GetPartsBySN(int PFID, string NextProcessCode, string PWNo)
        {
            try
            {
                return (QueryGetWebService("http://mes-server.example:9006/api/PE", "GetPartsBySN", new Hashtable() { { "PFID", PFID }, { "NextProcessCode", NextProcessCode }, { "PWNo", PWNo } }));
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }
        public static string GetNextProcessCode(string TVSN)
        {
            try
            {
                return (QueryGetWebService("http://mes-server.example:9006/api/PE", "GetNextProcessCode", new Hashtable() { { "TVSN", TVSN.Trim() } }));
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }
        public static string UserLoginRs(string UserAccount, string Pwd)
        {
            try
            {
                // Both values are trimmed and sent in the GET query string. A null for either
                // throws inside the try and returns the exception text.
                return (QueryGetWebService("http://mes-server.example:9006/api/PE", "UserLoginRs", new Hashtable() { { "UserAccount", UserAccount.Trim() }, { "Pwd", Pwd.Trim() } }));
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }
        public static string Scan(string TVSN, string LineCode, string PcProcessCode, string Host, string IP, string User, string UserName, string PartStrs)
        {
            try
            {
                // None of the eight values is trimmed. A null value makes ParsToString throw,
                // which returns the exception text.
                return (QueryGetWebService("http://mes-server.example:9006/api/PE", "Scan", new Hashtable() { { "TVSN", TVSN }, {"LineCode",LineCode  }, { "PcProcessCode", PcProcessCode }, { "Host", Host }, {"IP", IP }, { "User",User }, { "UserName", UserName }, {"PartStrs",PartStrs } }));
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }

        /// <summary>
        /// Builds URL/MethodName?query and returns the body text. For example, base "…/api/PE",
        /// method "UpcCheck" and pairs SN "A 1", UpcCode "9" request
        /// …/api/PE/UpcCheck?SN=A+1&amp;UpcCode=9, with the pair order following the Hashtable.
        /// Nothing is caught here; each wrapper above supplies its own try.
        /// </summary>
        public static string QueryGetWebService(string URL, string MethodName, Hashtable Pars)
        {
            HttpWebRequest http = (HttpWebRequest)WebRequest.Create(URL + @"/" + MethodName + @"?" + ParsToString(Pars));
            http.Method = "GET";
            http.ContentType = "application/x-www-form-urlencoded";
            SetWebRequest(http);
            // ReadXmlResponse returns the text as read, without parsing it as XML or JSON.
            return ReadXmlResponse(http.GetResponse());
        }

        private static string ReadXmlResponse(WebResponse response)
        {
            using StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
            string retXml = reader.ReadToEnd();
            reader.Close();
            return retXml;
        }
        /// <summary>
        /// JsonConvert.ToString produces a quoted, escaped JSON string literal, so a"b becomes
        /// "a\"b". null is mapped to an empty string first, so it is sent as an empty JSON string.
        /// </summary>
        private static string JsonString(string value)
        {
            return JsonConvert.ToString(value ?? string.Empty);
        }
        /// <summary>
        /// URL-encodes every key and value and joins the pairs with '&amp;'. Hashtable enumeration
        /// order is unspecified, so the query order can differ from the order the pairs were added.
        /// Keys are cast to string by the foreach and values are read with ToString(), so a null
        /// value throws NullReferenceException.
        /// </summary>
        private static string ParsToString(Hashtable Pars)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string key in Pars.Keys)
            {
                // The separator goes before every pair except the first, so the query has no
                // leading or trailing '&'.
                if (sb.Length > 0)
                {
                    sb.Append("&");
                }
                sb.Append(System.Web.HttpUtility.UrlEncode(key) + "=" + System.Web.HttpUtility.UrlEncode(Pars[key].ToString()));
            }
            return sb.ToString();
        }
        // 写一个获取GetBOMList接口的方法
        public string GetBOMList(string ODF = "DAA2506010", string WorkOrderNo = "000080858216", string url = "http://mes-server.example:9002/SAPService.asmx?op=GetMaInfo", int Timeout = 10000)
        {
            // Posts a SOAP 1.2 GetBOMList request with an ODF and a work-order number. Returns the
            // Msg from the JSON inside GetBOMListResult, or "error" plus Msg when IsSuccess is not
            // "true". "INT ERR" means the request stream could not be opened, and every other
            // exception, including a failed cut of the result, returns "exception". The timeout
            // comes from the Timeout argument, and SetWebRequest is not called.
            try
            {
                string recvStr = "";
                Stream stream = null;
                // ODF and WorkOrderNo are escaped with SecurityElement.Escape, so &, <, >, quotes
                // and apostrophes cannot break the envelope.
                var strPost = @"<?xml version=""1.0"" encoding=""utf-8""?><soap12:Envelope xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:soap12=""http://www.w3.org/2003/05/soap-envelope""><soap12:Body><GetBOMList xmlns=""http://tempuri.org/""><odf>" + System.Security.SecurityElement.Escape(ODF) + @"</odf><workorder>" + System.Security.SecurityElement.Escape(WorkOrderNo) + @"</workorder></GetBOMList></soap12:Body></soap12:Envelope>";
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentLength = Encoding.UTF8.GetByteCount(strPost);
                // application/soap+xml with a charset is the SOAP 1.2 media type, matching the
                // soap12 envelope above; PostXml's SOAP 1.1 request uses text/xml.
                request.ContentType = "application/soap+xml; charset=utf-8";
                request.KeepAlive = false;
                request.Credentials = CredentialCache.DefaultCredentials;
                request.Timeout = Timeout;
                Encoding encoding = Encoding.GetEncoding("UTF-8");
                byte[] bytes = encoding.GetBytes(strPost);
                HttpWebResponse response;
                try
                {
                    stream = request.GetRequestStream();
                }
                catch (System.Exception ex)
                {
                    return "INT ERR";
                }
                stream.Write(bytes, 0, bytes.Length);
                response = (HttpWebResponse)request.GetResponse();
                using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                {
                    recvStr = sr.ReadToEnd();
                    sr.Close();
                }

                // "<GetBOMListResult>" is 18 characters long, so start points just past the
                // opening tag, and the text up to the first closing tag is cut out. For example,
                // <GetBOMListResult>{"IsSuccess":"true"}</GetBOMListResult> yields
                // {"IsSuccess":"true"}. If the closing tag is missing, end is -1, the length goes
                // negative, Substring throws and the catch returns "exception".
                int start = recvStr.IndexOf("<GetBOMListResult>") + "<GetBOMListResult>".Length;
                int end = recvStr.IndexOf("</GetBOMListResult>");
                // The text is taken verbatim, not XML-decoded, so entity references such as &amp;
                // reach the JSON parser unchanged.
                string jsonString  = recvStr.Substring(start, end - start);

                RootObject4 root = JsonConvert.DeserializeObject<RootObject4>(jsonString);
                if (root.IsSuccess == "true")
                    return root.Msg;
                else
                    return "error" + root.Msg;
            }
            catch 
            {
                return "exception";
            }
        }
    }
    //获取配置数据
    public class Items
    {
        /// <summary>
        /// Result.items holds a list of these configuration entries, and every property is kept as
        /// text.
        /// </summary>
        public string name { get; set; }
        public string desc { get; set; }
        public string category { get; set; }
        public string no { get; set; }
        public string createTime { get; set; }
        public string updateTime { get; set; }
        public string id { get; set; }
    }
    /// <summary>
    /// Error block nested in RootObject1; CHECKSTATUS and RunmsgData return its message when
    /// success is not "true".
    /// </summary>
    public class Error
    {
        public string code { get; set; }
        public string message { get; set; }
        public string details { get; set; }
        public string validationErrors { get; set; }
    }
    /// <summary>
    /// Reply shape for getstate after its brackets are stripped: Result is compared with "true",
    /// and returnObject.ProdStatus is what gets returned.
    /// </summary>
    public class RootObject
    {
        public string Result { get; set; }
        public string EroMsg { get; set; }
        public returnObject returnObject { get; set; }
    }

    public class returnObject
    {
        public string ODF { get; set; }
        public string ProdStatus { get; set; }
    }
    /// <summary>
    /// Reply envelope read by CHECKSTATUS, RunmsgData and getDeviceStatusConfigHis. success is kept
    /// as text and compared with "true", and error is a nested object here.
    /// </summary>
    public class RootObject1
    {
        public Result result { get; set; }
        public string targetUrl { get; set; }
        public string success { get; set; }
        public Error error { get; set; }
        public string unAuthorizedRequest { get; set; }
        public string __abp { get; set; }
    }
    /// <summary>
    /// JSON carried inside the SOAP result elements and read by PostXml and GetBOMList; IsSuccess
    /// decides between returning Msg and "error" plus Msg.
    /// </summary>
    public class RootObject4
    {
        public string Guid { get; set; }
        public string IsSuccess { get; set; }
        public string Msg { get; set; }
        public string UpdateUser { get; set; }
    }
    /// <summary>
    /// One class shared by the login, status and configuration replies: Userlogin reads
    /// accessToken, CHECKSTATUS reads status and getDeviceStatusConfigHis reads isCheck. Properties
    /// that a given reply does not contain stay null.
    /// </summary>
    public class Result
    {
        public string accessToken { get; set; }
        public string encryptedAccessToken { get; set; }
        public string expireInSeconds { get; set; }
        public string userId { get; set; }
        //检查站
        public string totalCount { get; set; }
        //检查站
        public string statusType { get; set; }
        //检查站
        public string status { get; set; }

        public string line { get; set; }
        public string device { get; set; }
        public string station { get; set; }
        public string stationNumber { get; set; }
        public string createTime { get; set; }
        public string updateTime { get; set; }
        //机型查询
        public string isCheck { get; set; }
        public string isUse { get; set; }
        public string isPower { get; set; }
        public string hostName { get; set; }
        public string mac { get; set; }
        public string id { get; set; }
        //检查站
        public List<Items> items { get; set; }
    }

    /// <summary>
    /// Login reply read by Userlogin, which uses only result.accessToken. Here error is typed as a
    /// plain string, unlike in RootObject1.
    /// </summary>
    public class RootObject2
    {
        public Result result { get; set; }
        public string targetUrl { get; set; }
        public string success { get; set; }
        public string error { get; set; }
        public string unAuthorizedRequest { get; set; }
        public string __abp { get; set; }
    }
    /// <summary>
    /// Reply for getCheckStatusHistResult, where result is plain text rather than an object.
    /// </summary>
    public class RootObject3
    {
        public string result { get; set; }
        public string targetUrl { get; set; }
        public string success { get; set; }
        public string error { get; set; }
        public string unAuthorizedRequest { get; set; }
        public string __abp { get; set; }
    }

    /// <summary>
    /// BOM
    /// </summary>
    public class RootObject6
    {
        /// <summary>
        /// Reply for getBOMDesc and UploadResult. Result is checked with Contains("true"); Data is
        /// what getBOMDesc returns, and Error is what UploadResult appends on failure.
        /// </summary>
        public string Result { get; set; }
        public string Data { get; set; }
        public string Error { get; set; }
        public string ReciveTime { get; set; }
        public string FinishTime { get; set; }
    }
}
