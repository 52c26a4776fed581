/*
 * Drives the static MySqlCommand helpers and DeviceOnline against a live SQL Server, with
 * MySqlCommand.ConnectionString pointed at EngDB so helper calls that pass no connection string of
 * their own land there. xUnit makes a new instance for each test, so the constructor resets the
 * database before every one: it creates EngDB through master when missing, drops device_ol_log and
 * steps, and rebuilds device_ol_log from the project's schema script. Row tests add rows with
 * AddRow and read them back with FindValueFromIndexName, and tests that need a numbered table
 * build steps with Steps. Database tests work on their own named databases through the master
 * connection and first drop any left from earlier runs.
 */
using System.Data.SqlClient;
using DeviceITisation;
using Xunit;

namespace DaldaRel.Tests
{
    /// <summary>
    /// MySqlCommand and DeviceOnline against the SQL Server stand-in (stubs/SqlServer/start.sh)
    /// and, for the BOM lookups, the MES stand-in (stubs/MesServer/start.sh).
    /// </summary>
    public class DeviceDbTests
    {
        /// <summary>
        /// Creating, dropping and listing databases goes through this master connection; the
        /// CreateDatabase test shows creation failing when handed EngDB instead.
        /// </summary>
        const string Master = "Data Source=127.0.0.1;Initial Catalog=master;User ID=sa;Password=stand-in;";
        /// <summary>
        /// Default database for every test; the constructor stores it in the static
        /// MySqlCommand.ConnectionString.
        /// </summary>
        const string EngDB = "Data Source=127.0.0.1;Initial Catalog=EngDB;User ID=sa;Password=stand-in;";
        /// <summary>
        /// The three device_ol_log columns the row tests fill, in the order their values are passed
        /// to AddRow.
        /// </summary>
        static readonly string[] Columns = { "device_sn", "location", "remark" };

        public DeviceDbTests()
        {
            // Set first, since DeleteTable and most later helper calls take no connection string
            // and so use this static value.
            MySqlCommand.ConnectionString = EngDB;
            // The result is ignored: after the first run EngDB already exists and CreateDatabase
            // gives false, as the CreateDatabase test shows for a repeated name.
            MySqlCommand.CreateDatabase(Master, "EngDB");
            // Dropping a table that is not there still gives true (see DeleteTable), so a fresh
            // server needs no special case here.
            MySqlCommand.DeleteTable("device_ol_log");
            MySqlCommand.DeleteTable("steps");
            // The schema script is found four folders above the test output folder; device_ol_log
            // is recreated empty, so no test sees another's rows.
            Exec(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../src/DeviceITisation/device_ol_log.sql")));
        }

        /// <summary>
        /// Runs raw SQL on its own connection, against EngDB unless told otherwise, for set-up the
        /// helpers do not cover, such as CREATE TABLE.
        /// </summary>
        static void Exec(string sql, string connectionString = EngDB)
        {
            using (var connection = new SqlConnection(connectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Builds steps with no key and no identity, then fills it with rows numbered from 1:
        /// Steps("a", "b", "c") gives (1, a), (2, b), (3, c). Passing null key columns makes each
        /// AddRow a plain insert.
        /// </summary>
        static void Steps(params string[] names)
        {
            Exec("CREATE TABLE steps (step INT, name NVARCHAR(50))");
            for (int i = 0; i < names.Length; i++)
                MySqlCommand.AddRow("steps", new[] { "step", "name" }, null, i + 1, names[i]);
        }

        /// <summary>
        /// Reads the location stored for an SN; when no row matches this gives "", as the
        /// FindValueFromIndexName test asserts.
        /// </summary>
        static string Location(string sn) => MySqlCommand.FindValueFromIndexName("device_ol_log", "device_sn", sn, "location");

        [Fact]
        public void IsExist()
        {
            MySqlCommand.AddRow("device_ol_log", Columns, null, "SN1", "L1", "");
            Assert.True(MySqlCommand.IsExist("device_ol_log", "device_sn", "SN1"));
            Assert.False(MySqlCommand.IsExist("device_ol_log", "device_sn", "SN2"));
            // A missing table surfaces here as SqlException, whereas DeleteRowFromIndexName gives
            // false for one.
            Assert.Throws<SqlException>(() => MySqlCommand.IsExist("no_such_table", "device_sn", "SN1"));
        }

        [Fact]
        public void IsExistTable()
        {
            Assert.True(MySqlCommand.IsExistTable("device_ol_log"));
            Assert.False(MySqlCommand.IsExistTable("no_such_table"));
        }

        [Fact]
        public void RenameTable()
        {
            Steps("a");
            Assert.True(MySqlCommand.RenameTable("steps", "steps_old"));
            Assert.False(MySqlCommand.IsExistTable("steps"));
            Assert.Equal("a", MySqlCommand.FindValueFromIndexName("steps_old", "step", "1", "name"));
            // steps is gone after the first rename, so renaming it again gives false.
            Assert.False(MySqlCommand.RenameTable("steps", "steps_old"));
            // The constructor drops only device_ol_log and steps, so steps_old has to be removed
            // here or it would outlast the test.
            MySqlCommand.DeleteTable("steps_old");
        }

        [Fact]
        public void DeleteTable()
        {
            Steps("a");
            Assert.True(MySqlCommand.DeleteTable("steps"));
            Assert.False(MySqlCommand.IsExistTable("steps"));
            // Dropping a table that no longer exists still counts as success.
            Assert.True(MySqlCommand.DeleteTable("steps"));
        }

        [Fact]
        public void FindValueFromIndexName()
        {
            // The remark is stored as null to show that a null cell reads back as an empty string.
            MySqlCommand.AddRow("device_ol_log", Columns, null, "SN1", "L1", null);
            Assert.Equal("L1", Location("SN1"));
            Assert.Equal("", MySqlCommand.FindValueFromIndexName("device_ol_log", "device_sn", "SN1", "remark"));
            // A missing row and a missing column both give "" rather than throwing.
            Assert.Equal("", Location("SN2"));
            Assert.Equal("", MySqlCommand.FindValueFromIndexName("device_ol_log", "device_sn", "SN1", "no_such_column"));
        }

        [Fact]
        public void AddRowInsertsThenUpdatesByKey()
        {
            // With device_sn as the key column, the second call finds SN1 and updates its location
            // to L2 instead of adding a row.
            Assert.True(MySqlCommand.AddRow("device_ol_log", Columns, new[] { "device_sn" }, "SN1", "L1", ""));
            Assert.True(MySqlCommand.AddRow("device_ol_log", Columns, new[] { "device_sn" }, "SN1", "L2", ""));
            Assert.Equal("L2", Location("SN1"));
            // Changes location L2 into L3; the second call finds no L2 left and gives false.
            Assert.True(MySqlCommand.UpdataValueFromIndexName("device_ol_log", "L2", "L3", "location"));
            Assert.False(MySqlCommand.UpdataValueFromIndexName("device_ol_log", "L2", "L3", "location"));
        }

        [Fact]
        public void AddRowWithMismatchedCountsOrDuplicateKeyFails()
        {
            // Three columns but only two values make AddRow give false without writing anything,
            // which is why the next insert of SN1 still succeeds.
            Assert.False(MySqlCommand.AddRow("device_ol_log", Columns, new[] { "device_sn" }, "SN1", "L1"));
            Assert.True(MySqlCommand.AddRow("device_ol_log", Columns, null, "SN1", "L1", ""));
            // Without key columns a second SN1 is a plain insert; it gives false and leaves the
            // first row's L1 in place.
            Assert.False(MySqlCommand.AddRow("device_ol_log", Columns, null, "SN1", "L2", ""));
            Assert.Equal("L1", Location("SN1"));
        }

        [Fact]
        public void CheckRecordExists()
        {
            MySqlCommand.AddRow("device_ol_log", Columns, null, "SN1", "L1", "");
            // Only the key columns decide a match: SN1 counts as present although the location
            // passed here, L9, differs from the stored L1.
            Assert.True(MySqlCommand.CheckRecordExists("device_ol_log", new[] { "device_sn" }, Columns, "SN1", "L9", ""));
            Assert.False(MySqlCommand.CheckRecordExists("device_ol_log", new[] { "device_sn" }, Columns, "SN2", "L1", ""));
        }

        [Fact]
        public void DeleteRowFromIndexNameRenumbers()
        {
            Steps("a", "b", "c");
            // Deleting step 2 of a, b, c moves the later row down, so c becomes step 2 and step 3
            // no longer exists.
            Assert.True(MySqlCommand.DeleteRowFromIndexName("steps", "step", "2"));
            Assert.Equal("a", MySqlCommand.FindValueFromIndexName("steps", "step", "1", "name"));
            Assert.Equal("c", MySqlCommand.FindValueFromIndexName("steps", "step", "2", "name"));
            Assert.False(MySqlCommand.IsExist("steps", "step", "3"));
            // A missing table gives false here, not an exception.
            Assert.False(MySqlCommand.DeleteRowFromIndexName("no_such_table", "step", "2"));
        }

        [Fact]
        public void SwapRowFromIndexName()
        {
            Steps("a", "b");
            // Swaps the rows whose name is a and b, so they trade step numbers; a column that does
            // not exist gives false.
            Assert.True(MySqlCommand.SwapRowFromIndexName("steps", "name", "a", "b"));
            Assert.Equal("b", MySqlCommand.FindValueFromIndexName("steps", "step", "1", "name"));
            Assert.Equal("a", MySqlCommand.FindValueFromIndexName("steps", "step", "2", "name"));
            Assert.False(MySqlCommand.SwapRowFromIndexName("steps", "no_such_column", "a", "b"));
        }

        [Fact]
        public void DatabaseExists()
        {
            // Checked through the EngDB connection, so the lookup does not need to run on master.
            Assert.True(MySqlCommand.DatabaseExists(EngDB, "EngDB"));
            Assert.False(MySqlCommand.DatabaseExists(EngDB, "NoSuchDb"));
        }

        [Fact]
        public void CreateDatabase()
        {
            // Drops any database of this name left by an earlier run; the result is ignored
            // because it may not exist.
            MySqlCommand.DeleteDatabase("DeviceDbCreated", Master);
            // Creation through a connection to EngDB fails, while through master it succeeds; a
            // second creation of the same name then gives false.
            Assert.False(MySqlCommand.CreateDatabase(EngDB, "DeviceDbCreated"));
            Assert.True(MySqlCommand.CreateDatabase(Master, "DeviceDbCreated"));
            Assert.True(MySqlCommand.DatabaseExists(Master, "DeviceDbCreated"));
            Assert.False(MySqlCommand.CreateDatabase(Master, "DeviceDbCreated"));
        }

        [Fact]
        public void DeleteDatabase()
        {
            MySqlCommand.CreateDatabase(Master, "DeviceDbDeleted");
            // A second delete of the same name gives false, unlike DeleteTable, which succeeds on
            // a missing table.
            Assert.True(MySqlCommand.DeleteDatabase("DeviceDbDeleted", Master));
            Assert.False(MySqlCommand.DatabaseExists(Master, "DeviceDbDeleted"));
            Assert.False(MySqlCommand.DeleteDatabase("DeviceDbDeleted", Master));
        }

        [Fact]
        public void CopyDatabaseData()
        {
            MySqlCommand.DeleteDatabase("DeviceDbCopy", Master);
            MySqlCommand.CreateDatabase(Master, "DeviceDbCopy");
            MySqlCommand.AddRow("device_ol_log", Columns, null, "SN1", "L1", "");
            // Here steps gets an identity key, so AddRow passes only name and the server numbers
            // the row 1.
            Exec("CREATE TABLE steps (step INT IDENTITY(1,1) PRIMARY KEY, name NVARCHAR(50))");
            MySqlCommand.AddRow("steps", new[] { "name" }, null, "a");
            // Copies EngDB's tables and rows into the fresh DeviceDbCopy; the copied rows are then
            // read through a connection string that names that database.
            Assert.True(MySqlCommand.CopyDatabaseData(Master, "EngDB", "DeviceDbCopy"));
            var copy = "Data Source=127.0.0.1;Initial Catalog=DeviceDbCopy;User ID=sa;Password=stand-in;";
            Assert.Equal("L1", MySqlCommand.FindValueFromIndexName("device_ol_log", "device_sn", "SN1", "location", copy));
            Assert.Equal("a", MySqlCommand.FindValueFromIndexName("steps", "step", "1", "name", copy)); // the identity column keeps its values
            // A second copy into the same, now filled, target gives false.
            Assert.False(MySqlCommand.CopyDatabaseData(Master, "EngDB", "DeviceDbCopy"));
        }

        [Fact]
        public void GetUserDatabasesListsUserDatabasesByWindowsAuthentication()
        {
            // Its fixed Integrated Security login goes through gss-ntlmssp with the stand-in's NTLM user file.
            Environment.SetEnvironmentVariable("NTLM_USER_FILE", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/SqlServer/ntlm_users"));
            MySqlCommand.CreateDatabase(Master, "DeviceDbListed");
            // GetUserDatabases takes no connection string and lists user databases only: EngDB and
            // the one just made appear, master does not.
            var names = MySqlCommand.GetUserDatabases();
            Assert.Contains("EngDB", names);
            Assert.Contains("DeviceDbListed", names);
            Assert.DoesNotContain("master", names);
        }

        [Fact]
        public void AddDeviceTwiceNotesTheMove()
        {
            var device = new DeviceOnline();
            // The PC fields are passed by name here; the second call passes the remark "moved" and
            // then the PC fields by position.
            Assert.True(device.AddDevice(out string msg, "2025-06-01", "camera", "cam1", "SN1", "1.0", "L1", "li", "A1", "ok", pc_name: "pc", pc_ip: "ip", pc_mac: "mac"));
            Assert.Equal("SN1添加成功", msg);
            Assert.True(device.AddDevice(out msg, "2025-06-02", "camera", "cam1", "SN1", "1.0", "L2", "li", "A1", "ok", "moved", "pc", "ip", "mac"));
            Assert.Equal("SN1更新成功", msg);
            // The second call gives location L2, so the row is updated, and the remark becomes the
            // new remark followed by the first call's date and old location in brackets, as the
            // expected value below shows.
            Assert.Equal("L2", Location("SN1"));
            Assert.Equal("moved[2025-06-01位置为L1]", MySqlCommand.FindValueFromIndexName("device_ol_log", "device_sn", "SN1", "remark"));
        }

        [Fact]
        public void AddDeviceFillsThePcFields()
        {
            // bom and odf are named and the PC fields are left out, so AddDevice fills pc_name,
            // pc_ip and pc_mac from SystemInfoHelper.
            Assert.True(new DeviceOnline().AddDevice(out _, "2025-06-01", "camera", "cam1", "SN1", "1.0", "L1", "li", "A1", "ok", bom: null, odf: null));
            Assert.Equal(SystemInfoHelper.GetComputerName(), MySqlCommand.FindValueFromIndexName("device_ol_log", "device_sn", "SN1", "pc_name"));
            Assert.Equal(SystemInfoHelper.GetLocalIPAddress(), MySqlCommand.FindValueFromIndexName("device_ol_log", "device_sn", "SN1", "pc_ip"));
            Assert.Equal(SystemInfoHelper.GetFirstMacAddress(), MySqlCommand.FindValueFromIndexName("device_ol_log", "device_sn", "SN1", "pc_mac"));
        }

        [Fact]
        public void AddDeviceBySNTakesBomAndOdfFromMes()
        {
            // The last argument is the SN that is looked up in MES; the BOM and ODF it returns are
            // stored with the device.
            Assert.True(new DeviceOnline().AddDeviceBySN(out string msg, "2025-06-01", "camera", "cam1", "SN1", "1.0", "L1", "li", "A1", "ok", "TV2506010001"));
            Assert.Equal("SN1添加成功", msg);
            Assert.Equal("1500012345", MySqlCommand.FindValueFromIndexName("device_ol_log", "device_sn", "SN1", "bom"));
            Assert.Equal("DAA2506010", MySqlCommand.FindValueFromIndexName("device_ol_log", "device_sn", "SN1", "odf"));
            // An SN the MES does not know leaves the stored BOM and ODF as they are.
            Assert.True(new DeviceOnline().AddDeviceBySN(out msg, "2025-06-02", "camera", "cam1", "SN1", "1.0", "L1", "li", "A1", "ok", "NO-SUCH-SN"));
            Assert.Equal("1500012345", MySqlCommand.FindValueFromIndexName("device_ol_log", "device_sn", "SN1", "bom"));
            Assert.Equal("DAA2506010", MySqlCommand.FindValueFromIndexName("device_ol_log", "device_sn", "SN1", "odf"));
        }

        [Fact]
        public void GetBomAndOdf()
        {
            var device = new DeviceOnline();
            Assert.True(device.GetBomAndOdf("TV2506020007", out string bom, out string odf)); // not in PE: asks GetMaInfo
            Assert.Equal(("1500012399", "DAA2506020"), (bom, odf));
            // An SN that no lookup knows gives false and sets both outputs to empty strings.
            Assert.False(device.GetBomAndOdf("NO-SUCH-SN", out bom, out odf));
            Assert.Equal(("", ""), (bom, odf));
        }
    }
}
