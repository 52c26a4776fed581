//<summary>
//虽然叫ODAdd 但是结合了生产型号的添加
//</summary>
using System;
using System.Collections.Generic;
using static DeviceITisation.GetWebserver;
using DeviceITisation;
using Newtonsoft.Json;


namespace DeviceITisation
{
    /// <summary>
    /// Each method here is independent and the class keeps no state. Both Add methods write one row
    /// per device_sn into device_ol_log. AddDeviceBySN first calls GetBomAndOdf to fill the bom and
    /// odf columns, which AddDevice takes as parameters.
    /// </summary>
    public class DeviceOnline
    {
        /// <summary>
        /// 添加设备
        /// </summary>
        /// <param name="device_type"></param>
        /// <param name="device_name"></param>
        /// <param name="device_sn"></param>
        /// <param name="device_fw"></param>
        /// <param name="location"></param>
        /// <param name="user_name"></param>
        /// <param name="assets_no"></param>
        /// <param name="device_status">
        /// is_pass True 通过
        /// False 不通过
        /// is_released True 在线
        /// False 离线
        /// is_mass True 量产
        /// False 试产
        /// </param>
        /// <returns></returns>
        public bool AddDevice(out string msg,string test_date, string device_type, string device_name, string device_sn, string device_fw, string location, string user_name, string assets_no, string device_status, string remark = "", string pc_name = "", string pc_ip = "", string pc_mac = "", string bom = "", string odf = "")
        {
            // Every path, the catch included, sets msg before returning, as the out parameter
            // requires. The bool says whether the write succeeded, and msg pairs device_sn with
            // the outcome text.
            try
            {
                // 自动获取系统信息
                if (string.IsNullOrEmpty(pc_name)) pc_name = SystemInfoHelper.GetComputerName();
                // Only null or empty values are replaced, so a caller can pass its own PC name, IP
                // or MAC. The helpers return an empty string when no address qualifies, and that
                // empty value is then stored.
                if (string.IsNullOrEmpty(pc_ip)) pc_ip = SystemInfoHelper.GetLocalIPAddress();
                if (string.IsNullOrEmpty(pc_mac)) pc_mac = SystemInfoHelper.GetFirstMacAddress();

                // Column names pair by position with the value arrays built below. Adding,
                // removing or reordering a column means changing this array and every value array
                // the same way. device_sn is passed separately as the key column.
                string[] columns = { "bom", "odf", "test_date", "device_type", "device_name", "device_sn", "device_fw", "location", "pc_name", "pc_ip", "pc_mac", "user_name", "assets_no", "device_status", "remark" };
                // 直接使用传入的参数，不进行任何格式化处理
               
                if (MySqlCommand.CheckRecordExists("device_ol_log", new string[] { "device_sn" }, columns, new object[] { bom, odf, test_date, device_type, device_name, device_sn, device_fw, location, pc_name, pc_ip, pc_mac, user_name, assets_no, device_status, remark }))
                {
                    // These reads look up the stored row by device_sn, so location and test_date
                    // are the values from before this write.
                    string location_old = MySqlCommand.FindValueFromIndexName("device_ol_log", "device_sn", device_sn, "location", "");
                    string remark_old = MySqlCommand.FindValueFromIndexName("device_ol_log", "device_sn", device_sn, "remark", "");
                    string date = MySqlCommand.FindValueFromIndexName("device_ol_log", "device_sn", device_sn, "test_date", "");
                    // A location change is recorded in the remark that gets written, which is the
                    // passed remark plus this note. Example: stored location L1 with test_date d,
                    // new location L2 and passed remark "x" gives "x[d位置为L1]".
                    if (location_old != location)
                    {
                        remark += $"[{date}位置为{location_old}]";
                    }

                    // This call is identical to the one in the new-row branch, with device_sn as
                    // the key. The branches differ only in the remark note and in the message text
                    // (更新 versus 添加).
                    if (MySqlCommand.AddRow("device_ol_log", columns, new string[] { "device_sn" }, new object[] { bom, odf, test_date, device_type, device_name, device_sn, device_fw, location, pc_name, pc_ip, pc_mac, user_name, assets_no, device_status, remark }))
                    {
                        System.Diagnostics.Debug.WriteLine(device_sn + "更新成功");
                        msg = device_sn + "更新成功";
                        return true;
                    }
                    else
                    {
                        System.Diagnostics.Debug.WriteLine(device_sn + "更新失败");
                        msg = device_sn + "更新失败";
                        return false;
                    }

                }
                else
                {

                    if (MySqlCommand.AddRow("device_ol_log", columns, new string[] { "device_sn" }, new object[] { bom, odf, test_date, device_type, device_name, device_sn, device_fw, location, pc_name, pc_ip, pc_mac, user_name, assets_no, device_status, remark }))
                    {
                        System.Diagnostics.Debug.WriteLine(device_sn + "添加成功");
                        msg =  device_sn + "添加成功";
                        return true;
                    }
                    else
                    {
                        System.Diagnostics.Debug.WriteLine(device_sn + "添加失败");
                        msg = device_sn + "添加失败";
                        return false;
                    }

                }
            }
            catch (Exception ex)
            {

                // Any exception thrown inside the try lands here. msg then holds the exception
                // message and stack trace, and the method returns false.
                System.Diagnostics.Debug.WriteLine($"添加{device_sn}时发生异常:{ex.Message}【{ex.StackTrace}】");
                msg = $"添加{device_sn}时发生异常:{ex.Message}【{ex.StackTrace}】";
                return false;
            }


        }









        /// <summary>
        /// Works like AddDevice, but bom and odf are not parameters: they come from GetBomAndOdf
        /// using sn, a lookup key separate from device_sn, which is the database key. The return
        /// value and msg follow the same rules as in AddDevice.
        /// </summary>
        public bool AddDeviceBySN(out string msg, string test_date, string device_type, string device_name, string device_sn, string device_fw, string location, string user_name, string assets_no, string device_status, string sn, string remark = "", string pc_name = "", string pc_ip = "", string pc_mac = "")
        {

            try
            {
                // 自动获取系统信息
                if (string.IsNullOrEmpty(pc_name)) pc_name = SystemInfoHelper.GetComputerName();
                if (string.IsNullOrEmpty(pc_ip)) pc_ip = SystemInfoHelper.GetLocalIPAddress();
                if (string.IsNullOrEmpty(pc_mac)) pc_mac = SystemInfoHelper.GetFirstMacAddress();

                string[] columns = { "bom", "odf", "test_date", "device_type", "device_name", "device_sn", "device_fw", "location", "pc_name", "pc_ip", "pc_mac", "user_name", "assets_no", "device_status", "remark" };
                // 直接使用传入的参数，不进行任何格式化处理
                string bom;
                string odf;
                // On failure bom and odf are empty strings: a new row is written with them, and an
                // existing row keeps the bom and odf it has.
                bool found = GetBomAndOdf(sn, out bom, out odf);



                if (MySqlCommand.CheckRecordExists("device_ol_log", new string[] { "device_sn" }, columns, new object[] { bom, odf, test_date, device_type, device_name, device_sn, device_fw, location, pc_name, pc_ip, pc_mac, user_name, assets_no, device_status, remark }))
                {
                    string location_old = MySqlCommand.FindValueFromIndexName("device_ol_log", "device_sn", device_sn, "location", "");
                    string remark_old = MySqlCommand.FindValueFromIndexName("device_ol_log", "device_sn", device_sn, "remark", "");
                    string date = MySqlCommand.FindValueFromIndexName("device_ol_log", "device_sn", device_sn, "test_date", "");
                    if (!found)
                    {
                        bom = MySqlCommand.FindValueFromIndexName("device_ol_log", "device_sn", device_sn, "bom", "");
                        odf = MySqlCommand.FindValueFromIndexName("device_ol_log", "device_sn", device_sn, "odf", "");
                    }
                    // Same location note as in AddDevice: stored location L1, date d and new
                    // location L2 append "[d位置为L1]" to the passed remark.
                    if(location_old != location)
                    {
                        remark += $"[{date}位置为{location_old}]";
                    }
                    
                    if (MySqlCommand.AddRow("device_ol_log", columns, new string[] { "device_sn" }, new object[] { bom, odf, test_date, device_type, device_name, device_sn, device_fw, location, pc_name, pc_ip, pc_mac, user_name, assets_no, device_status, remark }))
                    {
                        System.Diagnostics.Debug.WriteLine(device_sn + "更新成功");
                        msg = device_sn + "更新成功";
                        return true;
                    }
                    else
                    {
                        System.Diagnostics.Debug.WriteLine(device_sn + "更新失败");
                        msg = device_sn + "更新失败";
                        return false;
                    }

                }
                else
                {

                    if (MySqlCommand.AddRow("device_ol_log", columns, new string[] { "device_sn" }, new object[] { bom, odf, test_date, device_type, device_name, device_sn, device_fw, location, pc_name, pc_ip, pc_mac, user_name, assets_no, device_status, remark }))
                    {
                        System.Diagnostics.Debug.WriteLine(device_sn + "添加成功");
                        msg = device_sn + "添加成功";
                        return true;
                    }
                    else
                    {
                        System.Diagnostics.Debug.WriteLine(device_sn + "添加失败");
                        msg = device_sn + "添加失败";
                        return false;
                    }

                }
            }
            catch (Exception ex)
            {

                System.Diagnostics.Debug.WriteLine($"添加{device_sn}时发生异常:{ex.Message}【{ex.StackTrace}】");
                msg = $"添加{device_sn}时发生异常:{ex.Message}【{ex.StackTrace}】";
                return false;
            }
        }

        /// <summary>
        /// 从服务器获取BOM和ODF信息
        /// </summary>
        /// <param name="sn">SN</param>
        /// <param name="bom">BOM</param>
        /// <param name="odf">ODF</param>
        /// <returns>是否获取成功</returns>
        public bool GetBomAndOdf(string sn, out string bom, out string odf)
        {
            // Two sources are tried in order: ClassLibrary1.Class1.GetTVinfo first, then the
            // PostXml request, but only when the first returns the exact text "null". Both out
            // values are cleared at the start and reset to empty in every catch. This way every
            // path assigns them as C# requires, and a caught failure always gives empty strings
            // with false.
            try
            {
                bom = string.Empty;
                odf = string.Empty;
            
            // 首先尝试使用GetTVInfo方法获取
            string resultInfo = ClassLibrary1.Class1.GetTVinfo(sn);
            
            // Only the literal string "null" switches to the fallback. Any other reply is parsed
            // here, and if parsing throws, the method returns false without trying the fallback.
            if (resultInfo != "null")
            {
                // 解析JSON格式的结果
                try
                {
                    // The reply is wrapped in brackets so that a single JSON object parses as a
                    // one-element list. For example, {"ODF":"o","ProductCode":"p"} gives bom "p"
                    // and odf "o". If several comma-separated objects come back, the loop keeps
                    // the last one's values.
                    List<GetTVInfo> tvInfoList = JsonConvert.DeserializeObject<List<GetTVInfo>>("[" + resultInfo + "]");
                        foreach (var tvInfo in tvInfoList)
                        {
                            bom = tvInfo.ProductCode;
                            odf = tvInfo.ODF;
                        }
                    return true;
                }
                catch
                {
                        bom = string.Empty;
                        odf = string.Empty;
                        return false;
                }
            }
            else
            {
                
                try
                {
                    string jsonContent = ClassLibrary1.Class1.PostXml(" http://mes-server.example:9002/SAPService.asmx?op=GetMaInfo", sn);
                    // If the response is the JSON literal null, maInfo is null and the field read
                    // throws, which leads to the empty-and-false path.
                    RootObject5 maInfo = JsonConvert.DeserializeObject<RootObject5>(jsonContent);
                    // Only BOM and ODF are copied from the reply; its other fields are ignored
                    // here.
                    bom = maInfo.BOM;
                    odf = maInfo.ODF;
                    return true; 
                }
                catch 
                {
                    bom = string.Empty;
                    odf = string.Empty;
                    return false;
                }
               
            }
                
            }
            catch
            {
                // Reached when GetTVinfo itself throws, since the inner catches cover only parsing
                // and the fallback request.
                bom = string.Empty;
                odf = string.Empty;
                return false;
            }
        }
    }
}
