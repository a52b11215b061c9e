/*
 * Collects schema-update log entries in a private in-memory XPO store owned by each logger
 * instance. Log overloads default the level to Information, or to Error when exception details are
 * given, and each one saves a numbered entry at once. Count queries the underlying DataSet
 * directly, Save writes it to XML with its schema, and Dispose closes the session and then the
 * data layer.
 */
namespace DevExpressContrib.Xpo.UpdateSchema.Interface
{
    using DevExpress.Xpo;
    using DevExpress.Xpo.DB;
    using System;
    using System.Data;
    using System.Linq;

    public class UpdateSchemaLogger : IDisposable
    {
        private int counter;
        private XPCollection<UpdateSchemaLogEntry> entryCollection;
        private InMemoryDataStore inMemoryDataStore;
        private Session session;

        public UpdateSchemaLogger()
        {
            // With AutoCreateOption.DatabaseAndSchema the store creates the entry table on first
            // save, even if Initialize was never called.
            this.inMemoryDataStore = new InMemoryDataStore(new DataSet("Log"), AutoCreateOption.DatabaseAndSchema);
            this.DataLayer = new SimpleDataLayer(this.inMemoryDataStore);
            this.session = new Session(this.DataLayer);
            this.entryCollection = new XPCollection<UpdateSchemaLogEntry>(this.session);
            this.counter = 0;
        }

        public IDataLayer DataLayer { get; private set; }

        public int Count(UpdateSchemaLogLevel logLevel)
        {
            // Count reads the raw DataSet table, which exists only after Initialize or a first Log
            // has created it; before that the lookup returns null and the call fails.
            var tableData = this.inMemoryDataStore.Data.Tables["UpdateSchemaLogEntry"].AsEnumerable();

            // Matches the level name exactly as the converter stores it, e.g. Warning matches only
            // "Warning".
            return tableData.Where(data => data.Field<string>("UpdateSchemaLogLevel").Equals(logLevel.ToString())).Count();
        }

        public void Dispose()
        {
            if (session != null)
            {
                session.Disconnect();
                session.Dispose();
            }

            if (DataLayer != null)
            {
                if (DataLayer.Connection != null) { DataLayer.Connection.Close(); }
                DataLayer.Dispose();
            }
        }

        public void Initialize() { this.XpoUpdateSchema(); }

        public void Log(string message) { this.Log(message, UpdateSchemaLogLevel.Information); }

        public void Log(string message, UpdateSchemaLogLevel level) { this.Log(message, string.Empty, string.Empty, level); }

        public void Log(string message, string exceptionType, string exceptionText) { this.Log(message, exceptionType, exceptionText, UpdateSchemaLogLevel.Error); }

        public void Log(string message, string exceptionType, string exceptionText, UpdateSchemaLogLevel level)
        {
            // Post-increment numbers entries from 0 in logging order, and the entry is saved to
            // the in-memory store straight away.
            using (UpdateSchemaLogEntry entry = new UpdateSchemaLogEntry(session, message, exceptionType, exceptionText, level, this.counter++))
            {
                entry.Save();
                this.entryCollection.Add(entry);
            }
        }

        public void Save(string fileName) { this.inMemoryDataStore.Data.WriteXml(fileName, XmlWriteMode.WriteSchema); }

        private void XpoUpdateSchema()
        {
            var types = new Type[] { typeof(UpdateSchemaLogEntry) };
            session.UpdateSchema(types);
            session.CreateObjectTypeRecords(types);
        }
    }
}
