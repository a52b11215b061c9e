using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using DevExpress.Xpo.Exceptions;
using DevExpressContrib.Core;
using DevExpressContrib.Xpo.UpdateSchema;
using DevExpressContrib.Xpo.UpdateSchema.Interface;
using Xunit;

namespace DevExpressContrib.Tests {
    public class UpdateSchemaTests {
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

        [Fact]
        public void TableNamesFollowTheMappingAttributes() {
            List<string> names = UpdateSchemaHelper.TableNames(new[] { typeof(OwnTableItem).Assembly });

            Assert.Equal(2, names.Count(name => name == "OwnTableItem"));
            Assert.Contains("MappedItems", names);
            Assert.Contains("PersistentItems", names);
            Assert.DoesNotContain("NonPersistentItem", names);
            Assert.DoesNotContain("XPObject", names);
        }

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

        [Theory]
        [InlineData("Data Source=data.db")]
        [InlineData("Provider=SQLOLEDB;Data Source=server;Initial Catalog=Sales")]
        public void TryGetXpoProviderThrowsWithNothingToGoOn(string connectionString) {
            string provider;
            Assert.Throws<CannotFindAppropriateConnectionProviderException>(() => UpdateSchemaProviderHelper.TryGetXpoProvider(connectionString, out provider));
        }

        [Fact]
        public void RemoveXpoProviderTypeParameterKeepsTheOtherParts() {
            Assert.Equal("Data Source=server;Initial Catalog=Sales",
                UpdateSchemaProviderHelper.RemoveXpoProviderTypeParameter("Data Source=server;xpoprovider=MSSqlServer;Initial Catalog=Sales"));
            Assert.Throws<InvalidOperationException>(() => UpdateSchemaProviderHelper.RemoveXpoProviderTypeParameter(" "));
        }

        [Fact]
        public void RegisterFindsBothProvidersByName() {
            var providers = new Dictionary<string, Type>();
            UpdateSchemaProviderRegister.GetAvailableProviders(providers);

            Assert.Equal(typeof(MSSqlUpdateSchemaProvider), providers["MSSQLSERVER"]);
            Assert.Equal(typeof(AccessUpdateSchemaProvider), providers["MSACCESS"]);
        }

        [Fact]
        public void FileBasedProviderHelperFindsAndDropsTheFile() {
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
            DataTable columns = Table(new[] { "TABLE_NAME", "COLUMN_NAME", "DATA_TYPE", "CHARACTER_MAXIMUM_LENGTH" },
                new object[] { "Customer", "Name", "nvarchar", 50 },
                new object[] { "Customer", "Age", "int", DBNull.Value },
                new object[] { "Orders", "Name", "varchar", 20 });

            Assert.True(ProviderLinqHelper.ColumnExists("customer", "NAME", columns));
            Assert.False(ProviderLinqHelper.ColumnExists("Customer", "Missing", columns));
            Assert.True(ProviderLinqHelper.ColumnIsString("Orders", "Name", columns, new[] { "nvarchar", "varchar" }));
            Assert.False(ProviderLinqHelper.ColumnIsString("Customer", "Age", columns, new[] { "nvarchar", "varchar" }));
            Assert.Equal(50, ProviderLinqHelper.GetStringColumnSize("Customer", "Name", columns));
            Assert.Throws<InvalidOperationException>(() => ProviderLinqHelper.GetStringColumnSize("Customer", "Missing", columns));
        }

        [Fact]
        public void LinqHelperReadsTableIndexAndKeySchemas() {
            DataTable tables = Table(new[] { "TABLE_NAME" }, new object[] { "Customer" }, new object[] { "Orders" });
            DataTable indexes = Table(new[] { "TABLE_NAME", "COLUMN_NAME" }, new object[] { "Customer", "Name" });
            DataTable keys = Table(new[] { "PKTABLE_NAME", "PKCOLUMN_NAME", "FKTABLE_NAME", "FKCOLUMN_NAME" },
                new object[] { "Customer", "Oid", "Orders", "Customer" });

            Assert.True(ProviderLinqHelper.TableExists("ORDERS", tables));
            Assert.False(ProviderLinqHelper.TableExists("Missing", tables));
            Assert.True(ProviderLinqHelper.ColumnHasIndex("Customer", "Name", indexes));
            Assert.False(ProviderLinqHelper.ColumnHasIndex("Customer", "Age", indexes));
            Assert.True(ProviderLinqHelper.ColumnHasForeignKeyRelationship("Orders", "Customer", keys));
            Assert.True(ProviderLinqHelper.ColumnHasForeignKeyRelationship("Customer", "Oid", keys));
            Assert.False(ProviderLinqHelper.ColumnHasForeignKeyRelationship("Customer", "Name", keys));
        }

        [Theory]
        [InlineData(10, true)]
        [InlineData(11, false)]
        public void LinqHelperFindsValuesLongerThanTheNewSize(int newSize, bool expected) {
            DataTable data = Table(new[] { "Name" }, new object[] { "abcdefghijk" }, new object[] { "abc" }, new object[] { DBNull.Value });
            Assert.Equal(expected, ProviderLinqHelper.ColumnStringValuesWillBeTruncated("Customer", "Name", newSize, data));
        }

        [Fact]
        public void UpdateItemInfoDescribesEachUpdateType() {
            var services = new DefaultServicesHelper();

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
            Assert.Throws<InvalidOperationException>(() => new UpdateItemInfo(UpdateSchemaType.GrowColumnStringLength, "Customer", "Name", -2, services));
            Assert.Throws<InvalidOperationException>(() => new UpdateItemInfo(UpdateSchemaType.RenameColumn, "Customer", "Name", "", services));
            Assert.Throws<InvalidOperationException>(() => new UpdateItemInfo(UpdateSchemaType.DeleteColumn, " ", "Name", UpdateSchemaIgnoreConditions.None, services));
        }

        [Fact]
        public void UpdateOnSqlServerWithoutADatabaseReachesTheXpoUpdate() {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string file = Path.GetTempFileName();

            using (var update = new UpdateSchema(string.Format(
                "XpoProvider=MSSqlServer;Data Source=127.0.0.1,{0};Initial Catalog=Sales;User ID=tester;Password=none;Connect Timeout=2", port))) {
                Assert.Throws<CannotFindAppropriateConnectionProviderException>(() => update.Update(typeof(OwnTableItem)));
                Assert.Equal(0, update.ErrorCount);
                update.SaveLog(file);
            }

            var log = new DataSet();
            log.ReadXml(file);
            File.Delete(file);
            Assert.Equal(new[] { "Schema update started.", "Provider: MSSqlServer.", "XPO schema update started." },
                log.Tables["UpdateSchemaLogEntry"].Rows.Cast<DataRow>().Select(row => row["Message"]));
        }

        [Fact]
        public void UpdateRefusesAProviderThatIsNotRegistered() {
            using (var update = new UpdateSchema("XpoProvider=Oracle;Data Source=server")) {
                var exception = Assert.Throws<InvalidOperationException>(() => update.Update(typeof(OwnTableItem)));
                Assert.IsType<CannotFindAppropriateConnectionProviderException>(exception.InnerException);
                Assert.Throws<ArgumentException>(() => update.Update(new System.Reflection.Assembly[0], new Type[0]));
            }
        }
    }
}
