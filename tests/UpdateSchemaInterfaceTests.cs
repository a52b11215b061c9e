/*
 * Tests the UpdateSchema interface types. UpdateSchemaLogger counts entries per level and saves
 * them as XML that a DataSet can read back. SchemaVersionBase, run over an in-memory XPO store,
 * reads and writes a version that must live in a single SchemaVersionRecord row.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpressContrib.Xpo.UpdateSchema.Interface;
using Xunit;

namespace DevExpressContrib.Tests {
    public class UpdateSchemaInterfaceTests {
        /// <summary>
        /// Required is a public field so that the test can raise the required version partway
        /// through.
        /// </summary>
        private class TestSchemaVersion : SchemaVersionBase<int> {
            public TestSchemaVersion(IDataLayer dataLayer) : base(dataLayer) { }
            public int Required = 1;
            public override string DateVersionUpdatedPropertyName => "Updated";
            public override string VersionPropertyName => "Version";
            public override Type XpoObjectType => typeof(SchemaVersionRecord);
            /// <summary>
            /// SchemaVersionBase gets the required version from this override, so changing Required
            /// changes what counts as up to date.
            /// </summary>
            public override int GetRequiredSchemaVersion() => Required;
        }

        [Fact]
        public void LoggerCountsEachLevelAndSavesRowsThatReadBack() {
            // GetTempFileName creates an empty file, which Save writes over.
            string file = Path.GetTempFileName();
            using (var logger = new UpdateSchemaLogger()) {
                logger.Initialize();
                logger.Log("information");
                logger.Log("warning", UpdateSchemaLogLevel.Warning);
                // The overload that takes an exception type and message logs at Error level, and
                // the message-only one at Information, as the counts below show.
                logger.Log("error", "System.Exception", "boom");
                logger.Log("fatal", string.Empty, string.Empty, UpdateSchemaLogLevel.Fatal);
                logger.Log("second warning", UpdateSchemaLogLevel.Warning);

                Assert.Equal(1, logger.Count(UpdateSchemaLogLevel.Information));
                Assert.Equal(2, logger.Count(UpdateSchemaLogLevel.Warning));
                Assert.Equal(1, logger.Count(UpdateSchemaLogLevel.Error));
                Assert.Equal(1, logger.Count(UpdateSchemaLogLevel.Fatal));
                logger.Save(file);
            }

            var saved = new DataSet();
            saved.ReadXml(file);
            File.Delete(file);
            DataRow[] rows = saved.Tables["UpdateSchemaLogEntry"].Rows.Cast<DataRow>().ToArray();
            // The rows come back in the order they were logged, whatever their level.
            Assert.Equal(new[] { "information", "warning", "error", "fatal", "second warning" }, rows.Select(r => r["Message"]));
            Assert.Equal(new[] { "Information", "Warning", "Error", "Fatal", "Warning" }, rows.Select(r => r["UpdateSchemaLogLevel"]));
            // Counter numbers the rows from 0 across all levels, so the fifth entry gets 4.
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, rows.Select(r => Convert.ToInt32(r["Counter"])));
            Assert.Equal("System.Exception", rows[2]["ExceptionType"]);
            // An entry logged without an exception type leaves the column null, which the DataSet
            // reads as DBNull rather than an empty string.
            Assert.Equal(DBNull.Value, rows[0]["ExceptionType"]);
        }

        [Fact]
        public void SchemaVersionIsWrittenToOneRowAndFollowed() {
            // UpdateSchema creates the SchemaVersionRecord table before the version object reads
            // it.
            var store = new InMemoryDataStore(new DataSet(), AutoCreateOption.DatabaseAndSchema);
            var dataLayer = new SimpleDataLayer(store);
            new Session(dataLayer).UpdateSchema(new[] { typeof(SchemaVersionRecord) });

            using (var version = new TestSchemaVersion(dataLayer)) {
                // With no row yet, the version reads as 0 and the date as DateTime.MinValue, and
                // since 0 differs from the required 1 the schema is not up to date.
                Assert.Equal(0, version.GetCurrentSchemaVersion());
                Assert.Equal(DateTime.MinValue, version.GetDateVersionUpdated());
                Assert.False(version.HasSchemaVersionBeenUpdated);

                // The update writes the required version, 1, and returns true;
                // CurrentSchemaVersion then shows 1 without another read.
                Assert.True(version.UpdateSchemaVersion());
                Assert.Equal(1, version.CurrentSchemaVersion);
                Assert.True(version.HasSchemaVersionBeenUpdated);
                // The update date is the local time, checked to lie within one minute either way.
                Assert.InRange(version.GetDateVersionUpdated(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));

                version.Required = 2;
                // HasSchemaVersionBeenUpdated compares the stored version with the required one on
                // each read, so raising Required to 2 makes it false again.
                Assert.False(version.HasSchemaVersionBeenUpdated);
                Assert.True(version.UpdateSchemaVersion());
                Assert.Equal(2, version.GetCurrentSchemaVersion());
                // The second update rewrites the existing row instead of adding one.
                Assert.Equal(1, store.Data.Tables["SchemaVersionRecord"].Rows.Count);

                // A second row saved through another session makes both reading and updating throw
                // InvalidOperationException, so the version must stay in exactly one row.
                new SchemaVersionRecord(new Session(dataLayer)) { Version = 5 }.Save();
                Assert.Throws<InvalidOperationException>(() => version.GetCurrentSchemaVersion());
                Assert.Throws<InvalidOperationException>(() => version.UpdateSchemaVersion());
            }
        }
    }
}
