/*
 * Tests for the schema-update library: provider-name detection in connection strings, the provider
 * register, the file and schema-table helpers, the text of update items, and whole runs of
 * UpdateSchema. Whole runs are checked through their log. LogMessages saves the log to XML and
 * reads back the messages in order, so each test can assert the exact sequence of steps. The
 * test-only provider below answers every schema question with fixed values. Its connection string
 * picks which update kind throws, which lets the runs reach each branch without a database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using DevExpress.Xpo.Exceptions;
using DevExpressContrib.Core;
using DevExpressContrib.Core.Interface;
using DevExpressContrib.Xpo.UpdateSchema;
using DevExpressContrib.Xpo.UpdateSchema.Interface;
using Xunit;

namespace DevExpressContrib.Tests {
    /// <summary>
    /// A provider of the tests' own, found through AdditionalProviderAssemblies: each column it is
    /// asked about holds text of 50 characters, and an update of the kind that the connection
    /// string names after "Fail=" throws.
    /// </summary>
    [UpdateSchemaProvider("TestProvider")]
    public class TestUpdateSchemaProvider : BaseUpdateSchemaProvider, IUpdateSchemaProvider {
        /// <summary>
        /// Keeps the connection string so Run can look for a "Fail=" marker in it; the services
        /// helper goes to the base class.
        /// </summary>
        public TestUpdateSchemaProvider(string connectionString, IServicesHelper servicesHelper) : base(servicesHelper) {
            ConnectionString = connectionString;
        }

        public int MaximumStringSize => 4000;
        public string XpoProviderTypeString => "TestProvider";
        /// <summary>
        /// Reports that every table and column exists, with no foreign key and no index.
        /// </summary>
        public bool TableExists(string tableName) => true;
        public bool ColumnExists(string tableName, string columnName) => true;
        public bool ColumnHasForeignKeyRelationship(string tableName, string columnName) => false;
        public bool ColumnHasIndex(string tableName, string columnName) => false;
        public bool ColumnIsString(string tableName, string columnName) => false;
        public bool ColumnStringValuesWillBeTruncated(string tableName, string columnName, int newSize) => false;
        public bool DatabaseExists() => true;
        public bool DeleteColumn(UpdateSchemaOrder order, UpdateItemInfo itemInfo) => Run(itemInfo);
        /// <summary>
        /// Every column reports size 50. An item mapped with 100 characters therefore comes out as
        /// a grow to 100, and one with 20 as a shrink to 20, as the log in the test below expects.
        /// </summary>
        public int GetStringColumnSize(string tableName, string columnName) => 50;
        public bool ModifyStringColumnSize(UpdateSchemaOrder order, UpdateItemInfo itemInfo) => Run(itemInfo);
        public void Open() { }
        public bool RenameColumn(UpdateSchemaOrder order, UpdateItemInfo itemInfo) => Run(itemInfo);
        public void Dispose() { }

        /// <summary>
        /// Matches by substring of the enum's name. For example,
        /// "XpoProvider=TestProvider;Fail=RenameColumn" contains "Fail=RenameColumn", so a rename
        /// throws while a delete or resize returns true.
        /// </summary>
        private bool Run(UpdateItemInfo itemInfo) {
            if (ConnectionString.Contains("Fail=" + itemInfo.UpdateSchemaType)) {
                throw new InvalidOperationException("The test store refused the update.");
            }
            return true;
        }
    }

    /// <summary>
    /// Each run test disposes its UpdateSchema through using, and reads the log before that
    /// disposal.
    /// </summary>
    public class UpdateSchemaTests {
        /// <summary>
        /// Saves the log to a fresh temp file, loads it into a DataSet and returns the Message
        /// column of the UpdateSchemaLogEntry rows in file order.
        /// </summary>
        private static string[] LogMessages(UpdateSchema update) {
            string file = Path.GetTempFileName();
            update.SaveLog(file);
            var log = new DataSet();
            log.ReadXml(file);
            File.Delete(file);
            return log.Tables["UpdateSchemaLogEntry"].Rows.Cast<DataRow>().Select(row => (string)row["Message"]).ToArray();
        }

        private static DataTable Table(string[] columns, params object[][] rows) {
            var table = new DataTable();
            foreach (string column in columns) {
                table.Columns.Add(column, column == "CHARACTER_MAXIMUM_LENGTH" ? typeof(int) : typeof(string));
            }
            foreach (object[] row in rows) {
                table.Rows.Add(row);
            }
            return table;
        }

        /// <summary>
        /// Expects OwnTableItem to appear twice, so TableNames keeps duplicates rather than
        /// returning distinct names. It also expects mapped table names to be used and
        /// non-persistent or base XPO classes to be left out.
        /// </summary>
        [Fact]
        public void TableNamesFollowTheMappingAttributes() {
            List<string> names = UpdateSchemaHelper.TableNames(new[] { typeof(OwnTableItem).Assembly });

            Assert.Equal(2, names.Count(name => name == "OwnTableItem"));
            Assert.Contains("MappedItems", names);
            Assert.Contains("PersistentItems", names);
            Assert.DoesNotContain("NonPersistentItem", names);
            Assert.DoesNotContain("XPObject", names);
        }

        /// <summary>
        /// An explicit XpoProvider key wins. Otherwise lower-case SQL Server keys infer
        /// MSSqlServer, and the ACE and Jet OLE DB providers infer MSAccess.
        /// </summary>
        [Theory]
        [InlineData("XpoProvider=MSAccess;Data Source=data.mdb", "MSAccess")]
        [InlineData("data source=server;initial catalog=Sales;integrated security=SSPI", "MSSqlServer")]
        [InlineData("Provider=Microsoft.ACE.OLEDB.12.0;Data Source=data.accdb", "MSAccess")]
        [InlineData("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=data.mdb", "MSAccess")]
        public void TryGetXpoProviderNamesOrInfersTheProvider(string connectionString, string expected) {
            string provider;
            Assert.True(UpdateSchemaProviderHelper.TryGetXpoProvider(connectionString, out provider));
            Assert.Equal(expected, provider);
        }

        /// <summary>
        /// With no XpoProvider key and no recognised Provider value, the call throws instead of
        /// returning false.
        /// </summary>
        [Theory]
        [InlineData("Data Source=data.db")]
        [InlineData("Provider=SQLOLEDB;Data Source=server;Initial Catalog=Sales")]
        public void TryGetXpoProviderThrowsWithNothingToGoOn(string connectionString) {
            string provider;
            Assert.Throws<CannotFindAppropriateConnectionProviderException>(() => UpdateSchemaProviderHelper.TryGetXpoProvider(connectionString, out provider));
        }

        /// <summary>
        /// The key is matched case-insensitively ("xpoprovider") and removed with its separator, so
        /// the remaining parts keep their order. A blank string throws.
        /// </summary>
        [Fact]
        public void RemoveXpoProviderTypeParameterKeepsTheOtherParts() {
            Assert.Equal("Data Source=server;Initial Catalog=Sales",
                UpdateSchemaProviderHelper.RemoveXpoProviderTypeParameter("Data Source=server;xpoprovider=MSSqlServer;Initial Catalog=Sales"));
            Assert.Throws<InvalidOperationException>(() => UpdateSchemaProviderHelper.RemoveXpoProviderTypeParameter(" "));
        }

        [Fact]
        public void RegisterFindsBothProvidersByName() {
            // The register fills the dictionary with upper-case names as keys.
            var providers = new Dictionary<string, Type>();
            UpdateSchemaProviderRegister.GetAvailableProviders(providers);

            Assert.Equal(typeof(MSSqlUpdateSchemaProvider), providers["MSSQLSERVER"]);
            Assert.Equal(typeof(AccessUpdateSchemaProvider), providers["MSACCESS"]);
        }

        [Fact]
        public void FileBasedProviderHelperFindsAndDropsTheFile() {
            // GetTempFileName creates an empty file, so the database exists before the first drop.
            // The second drop, on a file already gone, still returns true.
            string path = Path.GetTempFileName();
            string connectionString = "XpoProvider=MSAccess;Data Source=" + path;

            Assert.Equal(path, FileBasedProviderHelper.GetDatabaseName(connectionString));
            Assert.True(FileBasedProviderHelper.DatabaseExists(connectionString));
            Assert.True(FileBasedProviderHelper.DropDatabase(connectionString));
            Assert.False(File.Exists(path));
            Assert.False(FileBasedProviderHelper.DatabaseExists(connectionString));
            Assert.True(FileBasedProviderHelper.DropDatabase(connectionString));
        }

        [Fact]
        public void LinqHelperReadsColumnSchemas() {
            // The int column holds DBNull for a non-string column, as a real schema table would.
            DataTable columns = Table(new[] { "TABLE_NAME", "COLUMN_NAME", "DATA_TYPE", "CHARACTER_MAXIMUM_LENGTH" },
                new object[] { "Customer", "Name", "nvarchar", 50 },
                new object[] { "Customer", "Age", "int", DBNull.Value },
                new object[] { "Orders", "Name", "varchar", 20 });

            // Table and column names match case-insensitively.
            Assert.True(ProviderLinqHelper.ColumnExists("customer", "NAME", columns));
            Assert.False(ProviderLinqHelper.ColumnExists("Customer", "Missing", columns));
            Assert.True(ProviderLinqHelper.ColumnIsString("Orders", "Name", columns, new[] { "nvarchar", "varchar" }));
            Assert.False(ProviderLinqHelper.ColumnIsString("Customer", "Age", columns, new[] { "nvarchar", "varchar" }));
            Assert.Equal(50, ProviderLinqHelper.GetStringColumnSize("Customer", "Name", columns));
            // A column that is not in the table throws rather than giving a size of 0.
            Assert.Throws<InvalidOperationException>(() => ProviderLinqHelper.GetStringColumnSize("Customer", "Missing", columns));
        }

        [Fact]
        public void LinqHelperReadsTableIndexAndKeySchemas() {
            DataTable tables = Table(new[] { "TABLE_NAME" }, new object[] { "Customer" }, new object[] { "Orders" });
            // The duplicate index row stands for a column in more than one index and must still
            // count as one match.
            DataTable indexes = Table(new[] { "TABLE_NAME", "COLUMN_NAME" }, new object[] { "Customer", "Name" }, new object[] { "Customer", "Name" });
            DataTable keys = Table(new[] { "PKTABLE_NAME", "PKCOLUMN_NAME", "FKTABLE_NAME", "FKCOLUMN_NAME" },
                new object[] { "Customer", "Oid", "Orders", "Customer" },
                new object[] { "Customer", "Oid", "Invoices", "Customer" });

            Assert.True(ProviderLinqHelper.TableExists("ORDERS", tables));
            Assert.False(ProviderLinqHelper.TableExists("Missing", tables));
            Assert.True(ProviderLinqHelper.ColumnHasIndex("Customer", "Name", indexes));
            Assert.False(ProviderLinqHelper.ColumnHasIndex("Customer", "Age", indexes));
            // A column counts as keyed on either side of a relationship: as the foreign column
            // (Orders.Customer) or as the referenced primary column (Customer.Oid).
            Assert.True(ProviderLinqHelper.ColumnHasForeignKeyRelationship("Orders", "Customer", keys));
            Assert.True(ProviderLinqHelper.ColumnHasForeignKeyRelationship("Customer", "Oid", keys));
            Assert.False(ProviderLinqHelper.ColumnHasForeignKeyRelationship("Customer", "Name", keys));
        }

        [Theory]
        [InlineData(10, true)]
        [InlineData(11, false)]
        public void LinqHelperFindsValuesLongerThanTheNewSize(int newSize, bool expected) {
            // "abcdefghijk" has 11 characters, so a new size of 10 truncates it and 11 does not.
            // "abc" and the DBNull row never count.
            DataTable data = Table(new[] { "Name" }, new object[] { "abcdefghijk" }, new object[] { "abc" }, new object[] { DBNull.Value });
            Assert.Equal(expected, ProviderLinqHelper.ColumnStringValuesWillBeTruncated("Customer", "Name", newSize, data));
        }

        [Fact]
        public void UpdateItemInfoDescribesEachUpdateType() {
            var services = new DefaultServicesHelper();

            // The int overload gives a grow or shrink size. In the string overload the fourth
            // argument is the old name, so ("Name", "FullName") renames FullName to Name. A
            // combined flag value falls back to the enum's comma list.
            Assert.Equal("Shrink column Customer.Name to 20 characters", new UpdateItemInfo(UpdateSchemaType.ShrinkColumnStringLength, "Customer", "Name", 20, services).ToString());
            Assert.Equal("Grow column Customer.Name to 200 characters", new UpdateItemInfo(UpdateSchemaType.GrowColumnStringLength, "Customer", "Name", 200, services).ToString());
            Assert.Equal("Rename column Customer.FullName to Customer.Name", new UpdateItemInfo(UpdateSchemaType.RenameColumn, "Customer", "Name", "FullName", services).ToString());
            Assert.Equal("Delete column Customer.Name", new UpdateItemInfo(UpdateSchemaType.DeleteColumn, "Customer", "Name", UpdateSchemaIgnoreConditions.None, services).ToString());
            Assert.Equal("RenameColumn, DeleteColumn of column Customer.Name",
                new UpdateItemInfo(UpdateSchemaType.RenameColumn | UpdateSchemaType.DeleteColumn, "Customer", "Name", UpdateSchemaIgnoreConditions.None, services).ToString());
        }

        [Fact]
        public void UpdateItemInfoRefusesAnInvalidSizeOrName() {
            var services = new DefaultServicesHelper();
            // A negative size, an empty old name and a blank table name are each refused in the
            // constructor.
            Assert.Throws<InvalidOperationException>(() => new UpdateItemInfo(UpdateSchemaType.GrowColumnStringLength, "Customer", "Name", -2, services));
            Assert.Throws<InvalidOperationException>(() => new UpdateItemInfo(UpdateSchemaType.RenameColumn, "Customer", "Name", "", services));
            Assert.Throws<InvalidOperationException>(() => new UpdateItemInfo(UpdateSchemaType.DeleteColumn, " ", "Name", UpdateSchemaIgnoreConditions.None, services));
        }

        [Fact]
        public void UpdateOnAnUnreachableSqlServerFailsRatherThanFindingNoDatabase() {
            // Binding to port 0 takes a free port, and stopping at once leaves nothing listening
            // there. Connect Timeout=2 keeps the failed connect short.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string connectionString = string.Format(
                "XpoProvider=MSSqlServer;Data Source=127.0.0.1,{0};Initial Catalog=Sales;User ID=tester;Password=none;Connect Timeout=2", port);

            // The log stops after the provider line, so the existence check's SqlException
            // propagates instead of being read as a missing database.
            using (var update = new UpdateSchema(connectionString)) {
                Assert.Throws<SqlException>(() => update.Update(typeof(OwnTableItem)));
                Assert.Equal(new[] { "Schema update started.", "Provider: MSSqlServer." }, LogMessages(update));
            }
            // The static DropDatabase propagates the same connection failure.
            Assert.Throws<SqlException>(() => MSSqlUpdateSchemaProvider.DropDatabase(connectionString));
        }

        [Fact]
        public void UpdateItemsTakeEachPersistentColumnFromItsOwnTableAndShrinkOnlyWhenAllowed() {
            // TestProvider is found only through AdditionalProviderAssemblies. The columns come
            // from each class's own table (SubItem.Code, not OwnTableItem). The shrink is logged
            // as not allowed and is not run by default. The XPO phase then throws, because XPO
            // itself has no "TestProvider" connection provider.
            using (var update = new UpdateSchema("XpoProvider=TestProvider")) {
                update.AdditionalProviderAssemblies.Add(typeof(TestUpdateSchemaProvider).Assembly);
                Assert.Throws<CannotFindAppropriateConnectionProviderException>(() => update.Update(new[] { typeof(OwnTableItem), typeof(SubItem) }));
                Assert.Equal(new[] {
                    "Schema update started.", "Provider: TestProvider.", "Retrieving the update items.",
                    "Update item: Grow column OwnTableItem.Name to 100 characters.",
                    "Update item: Shrink column SubItem.Code to 20 characters.",
                    "This kind of update is not allowed: Shrink column SubItem.Code to 20 characters.",
                    "XPO schema update started."
                }, LogMessages(update));
            }
        }

        [Fact]
        public void AFailedRenameStopsTheUpdateBeforeTheXpoUpdateWhenAsked() {
            // The connection string makes every rename throw, and AbortUpdateWithFirstError stops
            // the run there. Update then returns false with one error counted, the abort notice is
            // the second-to-last message, and the XPO phase never starts.
            using (var update = new UpdateSchema("XpoProvider=TestProvider;Fail=RenameColumn") { AbortUpdateWithFirstError = true }) {
                update.AdditionalProviderAssemblies.Add(typeof(TestUpdateSchemaProvider).Assembly);
                Assert.False(update.Update(typeof(RenamedItem)));
                Assert.Equal(1, update.ErrorCount);
                string[] messages = LogMessages(update);
                Assert.Contains("Update failed: Rename column RenamedItem.FullName to RenamedItem.Name.", messages);
                Assert.Equal("The updates were aborted after the first error.", messages[messages.Length - 2]);
                Assert.DoesNotContain("XPO schema update started.", messages);
            }
        }

        [Fact]
        public void UpdateRefusesAProviderThatIsNotRegistered() {
            // Oracle is not among the registered providers, so the lookup failure arrives wrapped
            // in an InvalidOperationException. Empty assembly and type arrays are rejected with an
            // ArgumentException.
            using (var update = new UpdateSchema("XpoProvider=Oracle;Data Source=server")) {
                var exception = Assert.Throws<InvalidOperationException>(() => update.Update(typeof(OwnTableItem)));
                Assert.IsType<CannotFindAppropriateConnectionProviderException>(exception.InnerException);
                Assert.Throws<ArgumentException>(() => update.Update(new System.Reflection.Assembly[0], new Type[0]));
            }
        }
    }
}
