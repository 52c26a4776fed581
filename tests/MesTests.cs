/*
 * Runs the Class1 MES and PE client methods, both instance and static, against a server that
 * answers from fixed data. Three serial numbers are used: Known has a TV record, SapOnly is found
 * by GetMaInfo but not by GetTVInfo, and Unknown matches nothing. The client methods return plain
 * strings such as "true", "false", "TRUE" or an error text instead of throwing, so the tests
 * compare those strings. Token logs in again each time it is read.
 */
using ClassLibrary1;
using DeviceITisation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DaldaRel.Tests
{
    /// <summary>Class1 against the MES/TPM stand-in (stubs/MesServer/start.sh) and its data.json.</summary>
    public class MesTests
    {
        const string Known = "TV2506010001", SapOnly = "TV2506020007", Unknown = "TV0000000000";
        readonly Class1 mes = new Class1();
        /// <summary>
        /// Each read is a new login, so a test that posts and then reads back copies it into a
        /// local first and uses the same token for both calls.
        /// </summary>
        string Token => mes.Userlogin("operator", "op-2025");

        [Fact]
        public void LoginGivesBearerTokenAndRefusesWrongPassword()
        {
            Assert.StartsWith("Bearer ", Token);
            // A wrong password yields the text "password err" rather than a token or an exception.
            Assert.Equal("password err", mes.Userlogin("operator", "wrong"));
        }

        [Fact]
        public void BaseConfigIsFilteredByCategoryAndNeedsToken()
        {
            // Only items of the Line category come back: L1 and L2, in that order.
            var result = JObject.Parse(mes.Get_BaseConfigData(Token, "Line"))["result"];
            Assert.Equal(new[] { "L1", "L2" }, result["items"].Select(i => (string)i["name"]));
            // A token the server does not accept gets a reply text containing 401 instead of an
            // exception.
            Assert.Contains("401", mes.Get_BaseConfigData("Bearer stale", "Line"));
        }

        [Fact]
        public void CheckStatusOfStation()
        {
            Assert.Equal("Running", mes.CHECKSTATUS(Token, "Power", "L1", "AOI-01", "ST01", "1"));
            // An unknown station gets a text naming the category and the four identifiers instead
            // of a status.
            Assert.Equal("No Power status for L1/AOI-01/ST09/1", mes.CHECKSTATUS(Token, "Power", "L1", "AOI-01", "ST09", "1"));
        }

        [Fact]
        public void DeviceStatusConfigGivesIsCheck()
        {
            Assert.Equal("true", mes.getDeviceStatusConfigHis(Token, "L1", "ST01", "1"));
            Assert.Equal("false", mes.getDeviceStatusConfigHis(Token, "L1", "ST02", "1"));
        }

        [Fact]
        public void RunMessagesAreWhatCheckStatusHistoryReports()
        {
            string token = Token;
            // The history reports the latest result posted, so the order matters: true after the
            // passed post, false after the failed one.
            Assert.Equal("UpDateOk", mes.RunmsgData(token, "Vision", Known, "Check", "passed", true, "L1", "AOI-01", "ST03", "1", "AOI-PC-03", "02-FC-00-00-00-03"));
            Assert.Equal("true", mes.getCheckStatusHistResult(token, "L1", "ST03", "1"));
            Assert.Equal("UpDateOk", mes.RunmsgData(token, "Vision", Known, "Check", "failed", false, "L1", "AOI-01", "ST03", "1", "AOI-PC-03", "02-FC-00-00-00-03"));
            Assert.Equal("false", mes.getCheckStatusHistResult(token, "L1", "ST03", "1"));
        }

        [Fact]
        public void OrderProductStatus()
        {
            Assert.Equal("Online", mes.getstate(Known));
            Assert.Equal("false", mes.getstate(Unknown));
        }

        [Fact]
        public void MaInfoBySoap()
        {
            Assert.True(Class1.GetMaInfo(SapOnly, out RootObject5 ma));
            Assert.Equal(("1500012399", "DAA2506020", "43"), (ma.BOM, ma.ODF, ma.SIZE));
            Assert.Equal("errorSN 电视01 not found", Class1.GetMainfo("电视01")); // the body is sent whole in UTF-8
        }

        [Fact]
        public void TvInfoBySn()
        {
            Assert.True(Class1.GetTVInfo(Known, out GetTVInfo tv));
            Assert.Equal(("1500012345", "DAA2506010", "55 inch UHD TV"), (tv.ProductCode, tv.ODF, tv.ProductName));
            // For a serial with no TV record, GetTVinfo returns the text null and GetTVInfo
            // returns false.
            Assert.Equal("null", Class1.GetTVinfo(SapOnly));
            Assert.False(Class1.GetTVInfo(SapOnly, out tv));
        }

        [Fact]
        public void BomAndOdfFallBackToMaInfo()
        {
            Assert.True(Class1.GetBOMAndODF(Known, out string bom, out string odf));
            Assert.Equal(("1500012345", "DAA2506010"), (bom, odf));
            // SapOnly has no TV record, so its BOM and ODF come from GetMaInfo and match
            // MaInfoBySoap; Unknown is found by neither and gives false.
            Assert.True(Class1.GetBOMAndODF(SapOnly, out bom, out odf));
            Assert.Equal(("1500012399", "DAA2506020"), (bom, odf));
            Assert.False(Class1.GetBOMAndODF(Unknown, out bom, out odf));
        }

        [Fact]
        public void BomDescription()
        {
            // A known BOM gives JSON, from which JX is read under E_CLASS; an unknown one gives a
            // plain message instead.
            Assert.Equal("UHD55-A", JsonConvert.DeserializeObject<REject>(Class1.getBOMDesc("1500012345")).E_CLASS.JX);
            Assert.Equal("不存在此BOM号或你的操作有误！", Class1.getBOMDesc("0000000000"));
        }

        [Fact]
        public void UploadedResultIsReadBack()
        {
            // A fresh function name per run keeps earlier uploads out of the read-back.
            string function = "Screen-" + Guid.NewGuid().ToString("N");
            Assert.Equal("false", Class1.getResult(Known, function));
            Assert.Equal("TRUE", Class1.UploadResult(Known, "ST01", function, "OK", "", "3.2"));
            Assert.Equal("TRUE", Class1.getResult(Known, function));
            // After an NG upload for the same serial and function, the read-back gives an error
            // text rather than FALSE.
            Assert.Equal("TRUE", Class1.UploadResult(Known, "ST01", function, "NG", "dead pixel", "3.4"));
            Assert.Equal("ERROR:未找到SN", Class1.getResult(Known, function));
            // An empty serial is refused with a text beginning with the upload error prefix.
            Assert.StartsWith("ERROR防呆上传失败:", Class1.UploadResult("", "ST01", function, "OK", "", "1"));
        }

        [Fact]
        public void PeLookups()
        {
            // Spaces around the serial do not stop it from being found.
            Assert.Equal(("true", "false"), (Class1.IsExitTVSN(" " + Known + " "), Class1.IsExitTVSN(SapOnly)));
            Assert.Contains("\"ProductCode\": \"1500012345\"", Class1.GetTVInfo(Known));
            Assert.Equal(("true", "false"), (Class1.IsExitParts(7001, "TEST"), Class1.IsExitParts(7001, "ASSY")));
            // The two UPCs differ only in the last digit, and only the first is accepted for
            // Known.
            Assert.Equal(("true", "false"), (Class1.UpcCheck(Known, "0812345678905"), Class1.UpcCheck(Known, "0812345678906")));
            // The parts list for 7001 at TEST and PW02 is a JSON array with exactly one entry.
            Assert.Equal("RC-IR-02", (string)JArray.Parse(Class1.GetPartsBySN(7001, "TEST", "PW02")).Single()["PartNo"]);
            Assert.Equal("TEST", Class1.GetNextProcessCode(Known));
            // QueryGetWebService calls a named method with parameters taken from a Hashtable and
            // gives the same answer as IsExitTVSN.
            Assert.Equal("true", Class1.QueryGetWebService("http://mes-server.example:9006/api/PE", "IsExitTVSN", new System.Collections.Hashtable { { "TVSN", Known } }));
        }

        [Fact]
        public void PeLoginAndScan()
        {
            // A trailing space in the user name still logs in, and the reply is JSON carrying the
            // user's display name.
            Assert.Equal("Li Wei", (string)JObject.Parse(Class1.UserLoginRs("operator ", "op-2025"))["UserName"]);
            Assert.Equal("false", (string)JObject.Parse(Class1.UserLoginRs("operator", "wrong"))["Result"]);
            Assert.Equal("OK", Class1.Scan(Known, "L1", "TEST", "AOI-PC-01", "127.0.0.1", "operator", "Li Wei", "MB-55UHD-01,RC-IR-02"));
            // A scan at PACK is refused with an NG text naming the process the serial is actually
            // at, TEST.
            Assert.Equal("NG:SN " + Known + " is at process TEST, not PACK", Class1.Scan(Known, "L1", "PACK", "AOI-PC-01", "127.0.0.1", "operator", "Li Wei", ""));
        }

        [Fact]
        public void BomListBySoap()
        {
            // With no arguments, the reply is a JSON array whose MATNR fields come in this order.
            Assert.Equal(new[] { "1500012345", "MB-55UHD-01" }, JArray.Parse(mes.GetBOMList()).Select(m => (string)m["MATNR"]));
            // With an ODF and a work order that match nothing, the reply is an error text naming
            // both.
            Assert.Equal("errorNo work order 工单 for ODF DAA2506010", mes.GetBOMList("DAA2506010", "工单"));
        }
    }
}
