/*
 * Applies schema changes to a SQL Server database for the update tool. It reads catalog metadata
 * through SqlConnection.GetSchema and small queries, and it changes the schema with ALTER TABLE,
 * sp_rename and DROP DATABASE statements. One instance connection is created unopened, and Open
 * must be called before any instance query or change runs; Dispose closes that connection. The
 * database existence check and the drop run as static methods on their own connections to master,
 * built from the connection string with the catalog swapped. Each change method acts only in its
 * own stage (before or after XPO's update) and logs success to UpdateSchemaLogger when one is set.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DevExpress.Xpo.DB.Helpers;
using DevExpressContrib.Core.Interface;

namespace DevExpressContrib.Xpo.UpdateSchema {

    [UpdateSchemaProvider("MSSqlServer")]
    public class MSSqlUpdateSchemaProvider : BaseUpdateSchemaProvider, IUpdateSchemaProvider, IDisposable {
        /// <summary>
        /// Connection string key used both to read the target database name and to strip it when
        /// building the master connection string.
        /// </summary>
        private const string initialCatalog = "initial catalog";
        /// <summary>
        /// Shared by every instance query and change; its connection string is only assigned in
        /// Open, so calls made before Open have no usable connection.
        /// </summary>
        private SqlConnection connection;

        public MSSqlUpdateSchemaProvider(string connectionString, IServicesHelper servicesHelper) : base(servicesHelper) {
            // The XPO provider type parameter is removed so SqlConnection only receives SQL Server
            // settings.
            ConnectionString = UpdateSchemaProviderHelper.RemoveXpoProviderTypeParameter(connectionString);

            connection = new SqlConnection();
        }

        public int MaximumStringSize {
            // This is the largest explicit nvarchar length; ModifyStringColumnSize switches to
            // nvarchar(max) above it.
            get { return 4000; }
        }

        public string XpoProviderTypeString {
            get { return "MSSqlServer"; }
        }

        public bool ColumnExists(string tableName, string columnName) {
            // GetSchema("Columns") returns columns for all tables; the helper filters that table
            // by table and column name.
            using (var dataTable = connection.GetSchema("Columns")) {
                return ProviderLinqHelper.ColumnExists(tableName, columnName, dataTable);
            }
        }

        /// <summary>
        /// Runs sp_fkeys for every base table and merges the rows, so the cost grows with the
        /// number of tables. With no tables there is no relationship.
        /// </summary>
        public bool ColumnHasForeignKeyRelationship(string tableName, string columnName) {
            // Accumulates sp_fkeys rows across all tables; it stays null when there are no base
            // tables.
            DataTable foreignKeys = null;
            try {
                foreach (DataRow tableRow in TableNames().Rows) {
                    var name = tableRow.Field<string>("Name");
                    using (var tableForeignKeys = FillDataTable("EXECUTE sp_fkeys @fktable_name=@tableName",
                        new SqlParameter("@tableName", name))) {
                        if (foreignKeys == null) {
                            // Clone copies only the column layout of the first result, so
                            // ImportRow can add rows from every later table into the same shape.
                            foreignKeys = tableForeignKeys.Clone();
                        }
                        foreach (DataRow row in tableForeignKeys.Rows) {
                            foreignKeys.ImportRow(row);
                        }
                    }
                }
                return foreignKeys != null && ProviderLinqHelper.ColumnHasForeignKeyRelationship(tableName, columnName, foreignKeys);
            }
            finally {
                if (foreignKeys != null) {
                    foreignKeys.Dispose();
                }
            }
        }

        public bool ColumnHasIndex(string tableName, string columnName) {
            using (var dataTable = connection.GetSchema("IndexColumns")) {
                return ProviderLinqHelper.ColumnHasIndex(tableName, columnName, dataTable);
            }
        }

        public bool ColumnIsString(string tableName, string columnName) {
            Boolean result;
            using (var dataTable = connection.GetSchema("Columns")) {
                // Only these two SQL type names are passed to the helper as string types.
                result = ProviderLinqHelper.ColumnIsString(tableName, columnName, dataTable, new[] {"nvarchar", "varchar"});
            }
            return result;
        }

        public bool ColumnStringValuesWillBeTruncated(string tableName, string columnName, int newSize) {
            // Loads every value of the column into memory so the helper can compare value lengths
            // against newSize. Names are bracket-quoted with ']' doubled.
            using (var dataTable = FillDataTable(string.Format("SELECT [{0}] from [{1}]",
                EscapeIdentifier(columnName), EscapeIdentifier(tableName)))) {
                return ProviderLinqHelper.ColumnStringValuesWillBeTruncated(tableName, columnName, newSize, dataTable);
            }
        }

        public bool DatabaseExists() {
            return DatabaseExists(ConnectionString);
        }

        public bool DeleteColumn(UpdateSchemaOrder order, UpdateItemInfo updateItem) {
            string tableName = updateItem.TableName,
                   columnName = updateItem.ColumnName;

            // A drop happens only in the after stage and only while the column still exists, so a
            // repeated run does nothing.
            if (order == UpdateSchemaOrder.AfterXpoSchemaUpdate && ColumnExists(tableName, columnName)) {
                string sqlDropColumn = string.Format("ALTER TABLE [{0}] DROP COLUMN [{1}]",
                    EscapeIdentifier(tableName), EscapeIdentifier(columnName));
                using (var cmd = new SqlCommand(sqlDropColumn, connection)) {
                    cmd.ExecuteNonQuery();

                    if (UpdateSchemaLogger != null) {
                        UpdateSchemaLogger.Log(string.Format(ServicesHelper.GetString("UpdateItemSuccess"), updateItem));
                    }
                }
            }

            // Returns true whether or not a column was dropped; SQL failures surface as exceptions
            // to the caller.
            return true;
        }

        public void Dispose() {
            connection.Close();
            connection.Dispose();
        }

        /// <summary>
        /// Static, so it does not need an opened instance. It returns true when the database is
        /// gone afterwards, including when it never existed.
        /// </summary>
        public static bool DropDatabase(string connectionString) {
            var csp = new ConnectionStringParser(connectionString);

            string databaseName = csp.GetPartByName(initialCatalog);
            if (DatabaseExists(connectionString)) {
                string masterConnectionString = GetMasterConnectionString(connectionString);
                using (var conn = new SqlConnection(masterConnectionString)) {
                    conn.Open();
                    string sqlDropDatabase = string.Format("DROP DATABASE [{0}]", EscapeIdentifier(databaseName));
                    using (var cmd = new SqlCommand(sqlDropDatabase, conn)) {
                        // Pooled connections to the target database would otherwise stay open and
                        // keep DROP DATABASE from succeeding.
                        SqlConnection.ClearAllPools();
                        cmd.ExecuteNonQuery();
                    }
                    conn.Close();
                }
            }
            return !DatabaseExists(connectionString);
        }

        public int GetStringColumnSize(string tableName, string columnName) {
            int result;
            // Non-string columns report size 0. A string column reads the Columns schema twice,
            // once here through ColumnIsString and once below.
            if (ColumnIsString(tableName, columnName)) {
                using (var dataTable = connection.GetSchema("Columns")) {
                    result = ProviderLinqHelper.GetStringColumnSize(tableName, columnName, dataTable);
                }
            }
            else {
                return 0;
            }
            return result;
        }

        public bool ModifyStringColumnSize(UpdateSchemaOrder order, UpdateItemInfo updateItem) {
            string tableName = updateItem.TableName,
                      columnName = updateItem.ColumnName;
            int newSize = updateItem.Size;

            // Runs only in the after stage and only when the size differs. For example, a current
            // size of 100 and a new size of 200 gives nvarchar(200).
            if (order == UpdateSchemaOrder.AfterXpoSchemaUpdate && GetStringColumnSize(tableName, columnName) != newSize) {
                string sqlStatement;
                // Sizes from 1 to 4000 are used as given. Zero, negative values or anything above
                // 4000 (for example 5000) become nvarchar(max).
                if (newSize > 0 && newSize <= MaximumStringSize) {
                    sqlStatement = string.Format("ALTER TABLE [{0}] ALTER COLUMN [{1}] nvarchar({2})",
                        EscapeIdentifier(tableName), EscapeIdentifier(columnName), newSize);
                }
                else {
                    // The column becomes nvarchar in both branches, even if it was varchar before.
                    sqlStatement = string.Format("ALTER TABLE [{0}] ALTER COLUMN [{1}] nvarchar({2})",
                        EscapeIdentifier(tableName), EscapeIdentifier(columnName), "max");
                }
                using (var cmd = new SqlCommand(sqlStatement, connection)) {
                    cmd.ExecuteNonQuery();

                    if (UpdateSchemaLogger != null) {
                        UpdateSchemaLogger.Log(string.Format(ServicesHelper.GetString("UpdateItemSuccess"), updateItem));
                    }
                }
            }

            return true;
        }

        public void Open() {
            connection.ConnectionString = ConnectionString;
            connection.Open();
        }

        public bool RenameColumn(UpdateSchemaOrder order, UpdateItemInfo updateItem) {
            string tableName = updateItem.TableName,
                   oldColumnName = updateItem.OldColumnName,
                   newColumnName = updateItem.ColumnName;
            // Runs only in the before stage, and only when the old name exists and the new name
            // does not yet exist, so a rename that was already applied is skipped.
            if (order == UpdateSchemaOrder.BeforeXpoSchemaUpdate && ColumnExists(tableName, oldColumnName) && !ColumnExists(tableName, newColumnName)) {
                // Rename the column
                string sqlRenameColumn = "EXEC sp_rename @objname = @objectName, @newname = @newName, @objtype = 'COLUMN'";
                using (var cmd = new SqlCommand(sqlRenameColumn, connection)) {
                    // sp_rename expects the "table.column" form; the names are passed as parameter
                    // values and are not bracket-quoted.
                    cmd.Parameters.AddWithValue("@objectName", string.Format("{0}.{1}", tableName, oldColumnName));
                    cmd.Parameters.AddWithValue("@newName", newColumnName ?? string.Empty);
                    cmd.ExecuteNonQuery();

                    if (UpdateSchemaLogger != null) {
                        UpdateSchemaLogger.Log(string.Format(ServicesHelper.GetString("UpdateItemSuccess"), updateItem));
                    }
                }
            }
            return true;
        }

        public bool TableExists(string tableName) {
            using (var dataTable = connection.GetSchema("Tables")) {
                return ProviderLinqHelper.TableExists(tableName, dataTable);
            }
        }

        /// <summary>
        /// Connects to master because the target database may not exist, then counts sys.databases
        /// rows whose name matches the catalog. A missing catalog is queried as an empty name.
        /// </summary>
        private static bool DatabaseExists(string connectionString) {
            string masterConnectionString = GetMasterConnectionString(connectionString);
            using (SqlConnection conn = new SqlConnection(masterConnectionString)) {
                try {
                    conn.Open();

                    var csp = new ConnectionStringParser(connectionString);
                    string databaseName = csp.GetPartByName(initialCatalog);
                    string sqlTestDBexist = "SELECT Count(*) FROM sys.databases WHERE [name]=@databaseName";
                    int result;
                    using (var cmd = new SqlCommand(sqlTestDBexist, conn)) {
                        cmd.Parameters.AddWithValue("@databaseName", databaseName ?? string.Empty);
                        result = (int) cmd.ExecuteScalar();
                    }
                    return (result > 0);
                }
                finally {
                    conn.Close();
                }
            }
        }

        private static string EscapeIdentifier(string name) {
            // Doubling ']' keeps a name inside [...] as one identifier; null passes through
            // unchanged.
            return name == null ? null : name.Replace("]", "]]");
        }

        /// <summary>
        /// Runs the statement on the shared instance connection and returns a new table that the
        /// caller must dispose.
        /// </summary>
        private DataTable FillDataTable(string sql, params SqlParameter[] parameters) {
            var dataTable = new DataTable("Data");
            using (var command = new SqlCommand(sql, connection)) {
                if (parameters != null) {
                    command.Parameters.AddRange(parameters);
                }
                using (var da = new SqlDataAdapter(command)) {
                    da.Fill(dataTable);
                }
            }
            return dataTable;
        }

        private static string GetMasterConnectionString(string connectionString) {
            var csp = new ConnectionStringParser(connectionString);
            csp.RemovePartByName("XpoProvider");
            csp.RemovePartByName(initialCatalog);
            // For example, "initial catalog=Shop;data source=srv" becomes "initial
            // catalog=master;" followed by the remaining parts, which still include the server.
            return string.Format("{0}=master;{1}", initialCatalog, csp.GetConnectionString());
        }

        private DataTable TableNames() {
            // Lists only base tables and excludes views; it feeds the per-table sp_fkeys loop.
            return FillDataTable("SELECT TABLE_NAME AS Name FROM INFORMATION_SCHEMA.TABLES WHERE table_type = 'BASE TABLE'");
        }
    }
}
