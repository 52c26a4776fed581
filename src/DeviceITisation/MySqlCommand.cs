/*
 * Static helpers that run SQL against SQL Server through System.Data.SqlClient: existence checks
 * for rows, tables and databases, renaming and dropping tables, single-value lookup,
 * insert-or-update of a row, deletion with renumbering, swapping two values, and creating,
 * dropping and copying databases. Each call opens its own SqlConnection and disposes it before
 * returning. Identifiers are spliced into the SQL text inside brackets via EscapeName, while data
 * values travel as parameters. AddRow is the one entry point that chains private helpers: on one
 * connection and transaction it asks CheckRecordExists whether the key is present, calls
 * UpdateRecord or InsertRecord accordingly, then commits, or rolls back on any exception.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace DeviceITisation
{
    /// <summary>
    /// MySQL数据库操作帮助类
    /// </summary>
    public class MySqlCommand
    {
        /// <summary>
        /// 数据库链接字符串
        /// </summary>
        public static string ConnectionString = "Data Source=203.0.113.10 ;Initial Catalog=EngDB;User ID=<user>;Password=<password>";

        /// <summary>
        /// Doubles every closing bracket so the name can sit inside [ ] as a quoted identifier:
        /// "a]b" becomes "a]]b", and [a]]b] then names the object a]b. A null name stays null,
        /// which string formatting and interpolation render as nothing, giving empty brackets.
        /// </summary>
        private static string EscapeName(string name)
        {
            return name?.Replace("]", "]]");
        }

        /// <summary>
        /// 检测指定数据表中的记录是否存在
        /// </summary>
        /// <param name="tableName">数据表名</param>
        /// <param name="columnName">数据表中列名</param>
        /// <param name="value">需要检查的值</param>
        /// <returns> 存在值返回true，不存在返回false</returns>
        public static bool IsExist(string tableName, string columnName, string value, string connectionString = "")
        {
            // A null or empty argument, which is the default, selects the class-wide
            // ConnectionString. Most methods below repeat this same fallback.
            if (string.IsNullOrEmpty(connectionString)) connectionString = ConnectionString;

            // CASE over EXISTS always yields exactly one integer, 1 or 0. ExecuteScalar therefore
            // never returns null here, and the int cast below is safe from that case. Example:
            // table Dev, column Code, value "A1" gives SELECT CASE WHEN EXISTS (SELECT 1 FROM
            // [Dev] WHERE [Code] = @Value) THEN 1 ELSE 0 END.
            string sql = string.Format("SELECT CASE WHEN EXISTS (SELECT 1 FROM [{0}] WHERE [{1}] = @Value) THEN 1 ELSE 0 END", EscapeName(tableName), EscapeName(columnName));

            using (var connection = new SqlConnection(connectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                // AddWithValue infers the parameter type from the .NET string, so the value is
                // sent as nvarchar and compared against the column under SQL Server's conversion
                // rules.
                command.Parameters.AddWithValue("@Value", value);
                connection.Open();
                int count = (int)command.ExecuteScalar();
                if (count == 1)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// 检测当前数据库中是否存在某个数据表
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public static bool IsExistTable(string tableName, string connectionString = "")
        {
            if (string.IsNullOrEmpty(connectionString)) connectionString = ConnectionString;
            // The match is on TABLE_NAME only, so a table of that name in any schema counts.
            // INFORMATION_SCHEMA.TABLES also lists views, and a count of 2 from two schemas still
            // returns true.
            string sql = $@"
            SELECT COUNT(*)
            FROM INFORMATION_SCHEMA.TABLES
            WHERE TABLE_NAME = @TableName";
            using (var connection = new SqlConnection(connectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                command.Parameters.AddWithValue("@TableName", tableName);
                connection.Open();
                int count = (int)command.ExecuteScalar();
                if (count > 0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// 重命名数据库中的数据表
        /// </summary>
        /// <param name="oldTableName">旧的数据表名</param>
        /// <param name="newTableName">新的数据表名</param>
        /// <returns>成功返回true，失败返回false</returns>
        public static bool RenameTable(string oldTableName, string newTableName, string connectionString = "")
        {
            if (string.IsNullOrEmpty(connectionString)) connectionString = ConnectionString;

            // The existence check runs on its own connection first, so a missing source name
            // returns false without calling sp_rename.
            if (!IsExistTable(oldTableName, connectionString)) return false;

            // sp_rename receives both names as parameters, so neither name needs bracket escaping
            // here.
            string sql = "EXEC sp_rename @OldTableName, @NewTableName"; // 执行数据表命名

            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand command = new SqlCommand(sql, connection))
            {
                command.Parameters.AddWithValue("@OldTableName", oldTableName);
                command.Parameters.AddWithValue("@NewTableName", newTableName);
                connection.Open();
                int result = command.ExecuteNonQuery();
                // Success is read as a result of exactly -1, the value ExecuteNonQuery reports
                // when the batch counts no affected rows. Any other count makes the method return
                // false.
                if (result == -1) return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// 删除数据库中的数据表
        /// </summary>
        /// <param name="tableName">要删除的数据表名</param>
        /// <returns>成功返回true，失败返回false</returns>
        public static bool DeleteTable(string tableName, string connectionString = "")
        {
            if (string.IsNullOrEmpty(connectionString)) connectionString = ConnectionString;

            // IF EXISTS turns a missing table into a no-op rather than an error. The method
            // therefore reports true whether or not the table was there.
            string sql = "DROP TABLE IF EXISTS [" + EscapeName(tableName) + "]"; // 在删除数据表同时检查是否有这张表


            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand command = new SqlCommand(sql, connection))
            {
                connection.Open();
                // ExecuteNonQuery 执行返回值-1表示执行成功
                int result = command.ExecuteNonQuery();
                if (result == -1) return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// 关键字变量，得到指定列的变量
        /// </summary>
        /// <param name="tableName">数据表名</param>
        /// <param name="indexName">关键字列名</param>
        /// <param name="indexValue">关键字列的值</param>
        /// <param name="columnName">数据列的名称</param>
        /// <returns> 返回对应的值</returns>
        public static string FindValueFromIndexName(string tableName, string indexName, string indexValue, string columnName, string connectionString = "")
        {
            try
            {
                if (string.IsNullOrEmpty(connectionString)) connectionString = ConnectionString;

                // Three identifiers are bracket-escaped and only the lookup value is a parameter.
                // ExecuteScalar returns the first column of the first row. With several matching
                // rows, only one value comes back, and with no ORDER BY which one is unspecified.
                string sql = $"SELECT [{EscapeName(columnName)}] FROM [{EscapeName(tableName)}] WHERE [{EscapeName(indexName)}] = @IndexValue";
                string resultStr = string.Empty;
                using (var connection = new SqlConnection(connectionString))
                using (var command = new SqlCommand(sql, connection))
                {
                    command.Parameters.AddWithValue("@IndexValue", indexValue);
                    connection.Open();
                    var data = command.ExecuteScalar();
                    // ExecuteScalar gives null when no row matches and DBNull when the cell is
                    // NULL. DBNull.ToString() yields "", so both cases return an empty string.
                    if (data != null)
                    {
                        resultStr = data.ToString();
                    }
                }
                return resultStr;
            }
            catch
            {
                // Any failure, such as an unreachable server or an unknown table or column, also
                // returns an empty string. Callers cannot tell an error apart from a missing row
                // or an empty value.
                return string.Empty;
            }
        }

        /// <summary>
        /// 通过提供关键列名称和值来检查数据库表中是否存在具有相同关键中的记录
        /// </summary>
        /// <param name="tableName">目标表名称。</param>
        /// <param name="columnNames">表中所有列。</param>
        /// <param name="keyColumns">数组，指示表中哪里的列构成唯一键。</param> 如果不填,则直接插入数据
        /// <param name="columnValues">与所有列对应的值</param>
        /// <returns></returns>
        public static bool AddRow(string tableName, string[] columnNames, string[] keyColumns = null, params object[] columnValues)
        {
            // 检查列名和列值的数量是否匹配
            if (columnNames.Length != columnValues.Length)
            {
                // The helpers pair names and values by index, so the counts must agree. For
                // example, three names and two values return false before any connection is
                // opened.
                System.Diagnostics.Debug.WriteLine("列名和列值的数量必须相同");
                return false;
            }

            // 连接到数据库
            using (var connection = new SqlConnection(ConnectionString))
            {
                // AddRow has no connection-string parameter and always uses the static
                // ConnectionString.
                connection.Open();

                // 开始一个事务
                var transaction = connection.BeginTransaction();

                try
                {
                    // The && short-circuits: with keyColumns null or empty, no lookup runs and the
                    // row is always inserted. Otherwise the key check runs inside the same
                    // transaction as the write that follows, so the locks it takes still hold when
                    // UpdateRecord or InsertRecord runs.
                    bool exists = keyColumns != null && keyColumns.Length > 0
                        && CheckRecordExists(connection, transaction, tableName, keyColumns, columnNames, columnValues);

                    // 如果记录不存在，则进行插入操作
                    if (exists)
                        UpdateRecord(connection, transaction, tableName, columnNames, columnValues, keyColumns);
                    else
                        InsertRecord(connection, transaction, tableName, columnNames, columnValues);

                    // 提交事务
                    transaction.Commit();
                    return true;
                }
                catch (Exception ex)
                {
                    // 回滚事务
                    transaction.Rollback();
                    // Any exception from the check, update or insert lands here. The rollback
                    // discards whatever the transaction had written, the message goes to debug
                    // output, and false is returned.
                    System.Diagnostics.Debug.WriteLine("执行插入/更新操作时出错: " + ex.Message);
                    return false;
                }
            }
        }

        private static bool CheckRecordExists(SqlConnection connection, SqlTransaction transaction, string tableName, string[] keyColumns, string[] allColumnNames, object[] allColumnValues)
        {
            // 构造SELECT语句,仅检查关键列
            string whereClause = string.Join(" AND ", keyColumns.Select((col, i) => $"[{EscapeName(col)}] = @k{i}"));
            // UPDLOCK with SERIALIZABLE holds an update lock on the matching key range until the
            // transaction ends. Another session therefore cannot insert or change a row with the
            // same key between this check and the write that follows it.
            string sql = $"SELECT COUNT(1) FROM [{EscapeName(tableName)}] WITH (UPDLOCK, SERIALIZABLE) WHERE {whereClause}";

            using (var command = new SqlCommand(sql, connection, transaction))
            {
                // 添加参数
                for (int i = 0; i < keyColumns.Length; i++)
                {
                    // Every key column must appear in allColumnNames, because the WHERE clause
                    // names @k{i} for each key whether or not a value is bound to it here.
                    int index = Array.IndexOf(allColumnNames, keyColumns[i]);
                    if (index >= 0)
                    {
                        // A null value is bound as DBNull. Under the default ANSI_NULLS setting,
                        // [col] = NULL is never true, so a null key value matches no row and
                        // counts as absent.
                        command.Parameters.AddWithValue("@k" + i, allColumnValues[index] ?? DBNull.Value);
                    }
                }

                // 执行SELECT语句
                int count = Convert.ToInt32(command.ExecuteScalar());
                return count > 0;
            }
        }

        /// <summary>
        /// Runs the same query as the private overload, but on its own connection from the static
        /// ConnectionString and inside a transaction it begins itself. The result is true when at
        /// least one row carries the given key values.
        /// </summary>
        public static bool CheckRecordExists(string tableName, string[] keyColumns, string[] allColumnNames, params object[] allColumnValues)
        {
            // 构造SELECT语句,仅检查关键列
            string whereClause = string.Join(" AND ", keyColumns.Select((col, i) => $"[{EscapeName(col)}] = @k{i}"));
            string sql = $"SELECT COUNT(1) FROM [{EscapeName(tableName)}] WITH (UPDLOCK, SERIALIZABLE) WHERE {whereClause}";
            // 连接到数据库
            using (var connection = new SqlConnection(ConnectionString))
            {
                connection.Open();
                var transaction = connection.BeginTransaction();
                using (var command = new SqlCommand(sql, connection, transaction))
                {
                    // 添加参数
                    for (int i = 0; i < keyColumns.Length; i++)
                    {
                        int index = Array.IndexOf(allColumnNames, keyColumns[i]);
                        if (index >= 0)
                        {
                            command.Parameters.AddWithValue("@k" + i, allColumnValues[index] ?? DBNull.Value);
                        }
                    }

                    // 执行SELECT语句
                    int count = Convert.ToInt32(command.ExecuteScalar());
                    return count > 0;
                }
            }
        }

        private static void UpdateRecord(SqlConnection connection, SqlTransaction transaction, string tableName, string[] columnNames, object[] columnValues, string[] keyColumns)
        {
            // Except uses default string equality, which is case-sensitive, and also drops
            // duplicate names from the result.
            var nonKeyColumns = columnNames.Except(keyColumns).ToList(); // 找到非关键列
            if (nonKeyColumns.Count == 0)
            {
                System.Diagnostics.Debug.WriteLine("没有需要更新的列");
                // When every column is a key there is nothing to set. No SQL runs, and AddRow
                // still commits and returns true.
                return;
            }

            string setClause = string.Join(", ", nonKeyColumns.Select(col => $"[{EscapeName(col)}] = @p{Array.IndexOf(columnNames, col)}"));
            string whereClause = string.Join(" AND ", keyColumns.Select(col => $"[{EscapeName(col)}] = @p{Array.IndexOf(columnNames, col)}"));
            string sql = $"UPDATE [{EscapeName(tableName)}] SET {setClause} WHERE {whereClause}";

            using (var command = new SqlCommand(sql, connection, transaction))
            {
                // Every column is bound, including those used only in WHERE, so the @p indices
                // match the ones written into both clauses.
                for (int i = 0; i < columnNames.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, columnValues[i] ?? DBNull.Value);
                }

                // The affected-row count is only logged, so an update that matched nothing still
                // counts as success.
                int rowsAffected = command.ExecuteNonQuery();
                System.Diagnostics.Debug.WriteLine($"更新了 {rowsAffected} 行记录");
            }
        }

        private static void InsertRecord(SqlConnection connection, SqlTransaction transaction, string tableName, string[] columnNames, object[] columnValues)
        {
            string columns = string.Join(", ", columnNames.Select(col => $"[{EscapeName(col)}]"));
            // Values are named by column position. Columns {"Id","Name"} give INSERT INTO [T]
            // ([Id], [Name]) VALUES (@p0, @p1), bound from columnValues at the same indices.
            string values = string.Join(", ", columnNames.Select((col, i) => $"@p{i}"));
            string sql = $"INSERT INTO [{EscapeName(tableName)}] ({columns}) VALUES ({values})";
            using (var command = new SqlCommand(sql, connection, transaction))
            {
                for (int i = 0; i < columnNames.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, columnValues[i] ?? DBNull.Value);
                }

                int rowsAffected = command.ExecuteNonQuery();
                System.Diagnostics.Debug.WriteLine($"插入了 {rowsAffected} 行记录");
            }
        }

        /// <summary>
        /// 通过提供关键列名称和值来删除数据库表中的记录
        /// 注意，该方法没有校验输入参数，因此调用时候需要确保输入参数的对应关系
        /// </summary>
        /// <param name="tableName">目标表名称。</param>
        /// <param name="indexName">删除的关键字段</param>
        /// <param name="indexValue">删除关键字段的值</param>
        /// <returns></returns>
        public static bool DeleteRowFromIndexName(string tableName, string indexName, string indexValue, string connectionString = "")
        {
            try
            {
                // 连接到数据库
                if (string.IsNullOrEmpty(connectionString)) connectionString = ConnectionString;
                // Deletes the matching rows, then renumbers the index column across the whole
                // table to 1..n in its current order. Both statements run on this one connection
                // without a transaction.
                using (var connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                    // 构造 DELETE 语句
                    string indexColumn = "[" + EscapeName(indexName) + "]";
                    string sql = string.Format("DELETE FROM [{0}] WHERE {1} = @indexValue", EscapeName(tableName), indexColumn);

                    using (var command = new SqlCommand(sql, connection))
                    {
                        // The value is passed as a string parameter, so it is compared with the
                        // index column under SQL Server's implicit conversion rules.
                        command.Parameters.AddWithValue("@indexValue", indexValue);
                        command.ExecuteNonQuery();
                    }
                    // 重新排序剩余行的序号
                    string resetSql = string.Format(@"
                WITH OrderedSteps AS (
                    SELECT {1}, ROW_NUMBER() OVER (ORDER BY {1}) AS NewValue
                    FROM [{0}]
                )
                UPDATE [{0}]
                SET {1} = NewValue
                FROM [{0}] s
                JOIN OrderedSteps o ON s.{1} = o.{1};
            ", EscapeName(tableName), indexColumn);

                    // ROW_NUMBER orders the remaining rows by the index column, and the join maps
                    // each old value to its rank. Example: after deleting 2 from 1,2,3,4, the
                    // values 1,3,4 become 1,2,3. The join is keyed on the old value, so the
                    // mapping is one-to-one only when those values are unique. The column must
                    // also accept the integer ranks.
                    using (var resetCommand = new SqlCommand(resetSql, connection))
                    {
                        resetCommand.ExecuteNonQuery();
                    }
                    return true;
                }
            }
            catch
            {
                // Any exception from either statement returns false.
                return false;
            }
        }

        /// <summary>
        /// 交换同名数值单元
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="swapName"></param>
        /// <param name="swapValue1"></param>
        /// <param name="swapValue2"></param>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        public static bool SwapRowFromIndexName(string tableName, string swapName, string swapValue1, string swapValue2, string connectionString = "")
        {
            if (string.IsNullOrEmpty(connectionString)) connectionString = ConnectionString;

            // 连接到数据库
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                // 开始事务
                var transaction = connection.BeginTransaction();
                try
                {
                    // 构造 SQL 语句
                    // One UPDATE swaps both values, so no temporary value has to fit the column.
                    string sql = string.Format(@"
                        BEGIN TRANSACTION;
                        UPDATE [{0}]
                        SET {1} = CASE WHEN {1} = @SwapValue1 THEN @SwapValue2 ELSE @SwapValue1 END
                        WHERE {1} IN (@SwapValue1, @SwapValue2);
                        COMMIT;", EscapeName(tableName), "[" + EscapeName(swapName) + "]");

                    // 执行 SQL 语句
                    using (var command = new SqlCommand(sql, connection, transaction))
                    {
                        // 交换指令序号
                        command.Parameters.AddWithValue("@SwapValue1", swapValue1);
                        command.Parameters.AddWithValue("@SwapValue2", swapValue2);

                        // Every row holding either value flips in this single statement. With Step
                        // values 3 and 5, the CASE maps 3 to 5 and 5 to 3. If only one of the two
                        // values exists, that row simply takes the other value, and rows with any
                        // other value are untouched.
                        command.ExecuteNonQuery();
                    }
                    // 提交事务
                    transaction.Commit();
                    return true;
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine("交换失败,原因是:" + ex.Message);
                    // 回滚事务
                    transaction.Rollback();
                    // On failure the message is logged and the outer transaction rolled back
                    // before false is returned.
                    return false;
                }
            }
        }

        /// <summary>
        ///  通过关键指定列的值来更新对应列的数值
        /// </summary>
        /// <param name="tableName">数据表</param>
        /// <param name="oriValue">所有要修改的原始值</param>
        /// <param name="newValue">新的值</param>
        /// <param name="columnName">被修改的列名</param>
        /// <returns></returns>
        public static bool UpdataValueFromIndexName(string tableName, string oriValue, string newValue, string columnName, string connectionString = "")
        {
            if (string.IsNullOrEmpty(connectionString)) connectionString = ConnectionString;

            // 构造 SQL 语句
            string sql = string.Format("UPDATE [{0}] SET [{1}] = @NewValue WHERE [{1}] = @OriValue", EscapeName(tableName), EscapeName(columnName));
            using (var connection = new SqlConnection(connectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                command.Parameters.AddWithValue("@OriValue", oriValue);
                command.Parameters.AddWithValue("@NewValue", newValue);
                connection.Open();
                int rowsAffected = command.ExecuteNonQuery();
                // True needs at least one changed row. When nothing matches, the method falls
                // through and returns false.
                if (rowsAffected > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 检查数据库是否存在
        /// </summary>
        public static bool DatabaseExists(string connectionString, string databaseName)
        {
            // Here connectionString is used exactly as given, with no fallback. sys.databases is a
            // server-level view, so the check works from whichever database the connection opens.
            // A missing name returns no row, which ExecuteScalar reports as null.
            string sql = "SELECT database_id FROM sys.databases WHERE name = @databaseName";
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (var command = new SqlCommand(sql, connection))
                {
                    command.Parameters.AddWithValue("@databaseName", databaseName);
                    object result = command.ExecuteScalar();
                    return result != null; // 如果结果不为空，则数据库存在
                }
            }
        }

        /// <summary>
        /// 创建数据库
        /// </summary>
        /// <param name="databaseName"></param>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        public static bool CreateDatabase(string connectionString, string databaseName)
        {
            if (string.IsNullOrEmpty(connectionString)) connectionString = ConnectionString;
            // String.Contains is an ordinal, case-sensitive substring test, so "master" may appear
            // anywhere in the string. Without it the method returns false and never connects.
            // DeleteDatabase and CopyDatabaseData apply the same guard.
            if (!connectionString.Contains("master")) return false;
            try
            {
                // 创建数据库的 SQL 语句
                string createDatabaseSql = "CREATE DATABASE [" + EscapeName(databaseName) + "]";
                using (var connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                    using (var command = new SqlCommand(createDatabaseSql, connection))
                    {
                        // CREATE DATABASE uses the server's defaults for files and options.
                        command.ExecuteNonQuery();
                    }
                }
                return true;
            }
            catch
            {
                // Any exception, for example a name already in use or a missing permission,
                // returns false.
                return false;
            }
        }

        /// <summary>
        /// 删除数据库
        /// </summary>
        /// <param name="databaseName"></param>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        public static bool DeleteDatabase(string databaseName, string connectionString)
        {
            // The parameter order is databaseName first and connectionString second, the reverse
            // of CreateDatabase and CopyDatabaseData.
            if (string.IsNullOrEmpty(connectionString)) connectionString = ConnectionString;
            if (!connectionString.Contains("master")) return false;

            string dropDatabaseSql = "DROP DATABASE IF EXISTS [" + EscapeName(databaseName) + "]";
            using (var connection = new SqlConnection(connectionString))
            {
                try
                {
                    connection.Open();
                    // SINGLE_USER WITH ROLLBACK IMMEDIATE rolls back other sessions' open
                    // transactions and disconnects them. Their connections then cannot block the
                    // DROP that follows on this same connection.
                    string alterDatabaseSql = $"ALTER DATABASE [{EscapeName(databaseName)}] SET SINGLE_USER WITH ROLLBACK IMMEDIATE;";
                    using (var command = new SqlCommand(alterDatabaseSql, connection))
                    {
                        command.ExecuteNonQuery();
                        System.Diagnostics.Debug.WriteLine($"Database {databaseName} is now in single-user mode.");
                    }
                    using (var command = new SqlCommand(dropDatabaseSql, connection))
                    {
                        command.ExecuteNonQuery();
                        System.Diagnostics.Debug.WriteLine("Database dropped successfully."); return true;
                    }
                }
                catch (Exception ex)
                {
                    // A failure in either the ALTER or the DROP is logged and reported as false.
                    System.Diagnostics.Debug.WriteLine("Error: " + ex.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// 复制数据库
        /// </summary> 
        /// <param name="sourceDatabase"></param>
        /// <param name="targetDatabase"></param>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        public static bool CopyDatabaseData(string connectionString, string sourceDatabase, string targetDatabase)
        {
            if (string.IsNullOrEmpty(connectionString)) connectionString = ConnectionString;
            if (!connectionString.Contains("master")) return false;

            try
            {
                // The copy runs table by table on one connection. It switches to the source, lists
                // its tables, and for each one creates an empty copy in the target and then fills
                // it. The target database must already exist and must not contain tables of the
                // same names, because SELECT INTO creates each table. Tables are read and written
                // under the dbo schema.
                using (var connection = new SqlConnection(connectionString))
                {
                    connection.Open();

                    string source = EscapeName(sourceDatabase);
                    string target = EscapeName(targetDatabase);

                    // 设置当前数据库为源数据库
                    string useSourceDbSql = $"USE [{source}];";

                    using (var command = new SqlCommand(useSourceDbSql, connection))
                    {
                        // USE changes this connection's current database for the commands that
                        // follow, so the sys.tables query lists the source database's tables.
                        command.ExecuteNonQuery();
                    }

                    // 获取源数据库中的所有表名
                    string getTablesSql = "SELECT name FROM sys.tables;";

                    // The names are collected in full before any copying starts, because the
                    // reader must be closed before the connection can run another command.
                    var tableNames = new List<string>();
                    using (var command = new SqlCommand(getTablesSql, connection))
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            tableNames.Add(reader.GetString(0));
                        }
                    }

                    foreach (string tableName in tableNames)
                    {
                        System.Diagnostics.Debug.WriteLine($"复制表: {tableName}");
                        string table = EscapeName(tableName);
                        // 创建目标表
                        string createTargetTableSql = $"SELECT * INTO [{target}].dbo.[{table}] FROM [{source}].dbo.[{table}] WHERE 1 = 0;";

                        using (var createCommand = new SqlCommand(createTargetTableSql, connection))
                        {
                            // SELECT INTO with the always-false WHERE 1 = 0 creates the columns,
                            // including any identity property, but no rows. Indexes and
                            // constraints are not carried over.
                            createCommand.ExecuteNonQuery();
                        }


                        // 复制数据从源表到目标表
                        // The columns are named, so that a table with an identity column takes the
                        // source's values while IDENTITY_INSERT is ON.
                        string columns;
                        bool identity;
                        using (var columnsCommand = new SqlCommand($"SELECT * FROM [{source}].dbo.[{table}] WHERE 1 = 0;", connection))
                        using (var columnsReader = columnsCommand.ExecuteReader())
                        {
                            // A zero-row query still returns its schema. Each column name is
                            // bracket-escaped and joined, so a table with Id and Name gives "[Id],
                            // [Name]".
                            columns = string.Join(", ", Enumerable.Range(0, columnsReader.FieldCount).Select(i => "[" + EscapeName(columnsReader.GetName(i)) + "]"));
                            // GetSchemaTable has one row per result column. Its IsIdentity flag
                            // marks a table that has an identity column.
                            identity = columnsReader.GetSchemaTable().Rows.Cast<System.Data.DataRow>().Any(column => (bool)column["IsIdentity"]);
                        }
                        string copyDataSql = $"INSERT INTO [{target}].dbo.[{table}] ({columns}) SELECT {columns} FROM [{source}].dbo.[{table}];";
                        if (identity)
                            copyDataSql = $"SET IDENTITY_INSERT [{target}].dbo.[{table}] ON; {copyDataSql} SET IDENTITY_INSERT [{target}].dbo.[{table}] OFF;";

                        using (var copyCommand = new SqlCommand(copyDataSql, connection))
                        {
                            copyCommand.ExecuteNonQuery();
                        }
                    }
                }
                return true;
            }
            catch
            {
                // Any exception ends the loop and returns false. Tables already created or filled
                // in the target remain there.
                return false;
            }
        }

        /// <summary>
        /// 获取用户数据库
        /// </summary>
        /// <returns></returns>
        public static List<string> GetUserDatabases()
        {
            var dbList = new List<string>();
            // This method ignores ConnectionString. It connects to the local default instance's
            // master database with Windows authentication.
            string connStr = "Server=localhost;Database=master;Integrated Security=True;";

            using (var conn = new SqlConnection(connStr))
            {
                try
                {
                    conn.Open();
                    // database_id values 1 to 4 are master, tempdb, model and msdb, so database_id
                    // > 4 drops them. The name list also excludes further databases by name, and
                    // source_database_id is set only on snapshots.
                    string sql = @"
                        SELECT name 
                        FROM sys.databases 
                        WHERE database_id > 4 -- 过滤系统数据库
                            AND name NOT IN ('model','msdb','tempdb','DWConfiguration','DWDiagnostics','DWQueue') 
                            AND source_database_id IS NULL -- 排除数据库快照";

                    using (var cmd = new SqlCommand(sql, conn))
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Each name is read by column name; ?. keeps a null cell from
                            // throwing.
                            dbList.Add(reader["name"]?.ToString());
                        }
                    }
                }
                catch (SqlException ex)
                {
                    // Only SqlException is caught; other exceptions propagate to the caller. After
                    // a SqlException, the names gathered so far are returned, which is an empty
                    // list if the connection failed to open.
                    System.Diagnostics.Debug.WriteLine("数据库查询失败: " + ex.Message);
                }
            }
            return dbList;
        }

    }
}
