// Stand-in for the data stores, data layers, connection-string parser and provider lookup of
// DevExpress XPO (DevExpress.Xpo, .DB, .DB.Helpers, .Exceptions). The one store is the in-memory
// DataSet; no database provider can be had here.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Exceptions;

namespace DevExpress.Xpo.DB {
    public enum AutoCreateOption { DatabaseAndSchema, SchemaOnly, None, SchemaAlreadyExists }

    public interface IDataStore {
        AutoCreateOption AutoCreateOption { get; }
    }

    /// <summary>
    /// Keeps each persistent class as a DataTable of Data.
    /// </summary>
    public class InMemoryDataStore : IDataStore {
        public InMemoryDataStore(DataSet data, AutoCreateOption autoCreateOption) {
            Data = data;
            AutoCreateOption = autoCreateOption;
        }

        public AutoCreateOption AutoCreateOption { get; }
        public DataSet Data { get; }
    }
}

namespace DevExpress.Xpo.DB.Helpers {
    /// <summary>
    /// Splits "key=value;..." strings; keys match without regard to case.
    /// </summary>
    public class ConnectionStringParser {
        private readonly List<KeyValuePair<string, string>> parts = new List<KeyValuePair<string, string>>();

        public ConnectionStringParser(string connectionString) {
            foreach (string part in connectionString.Split(';')) {
                int equals = part.IndexOf('=');
                if (equals > 0) {
                    parts.Add(new KeyValuePair<string, string>(part.Substring(0, equals).Trim(), part.Substring(equals + 1).Trim()));
                }
            }
        }

        public string GetConnectionString() {
            return string.Join(";", parts.Select(part => part.Key + "=" + part.Value));
        }

        /// <summary>
        /// A missing key gives an empty string.
        /// </summary>
        public string GetPartByName(string partName) {
            return parts.Where(part => IsNamed(part, partName)).Select(part => part.Value).FirstOrDefault() ?? string.Empty;
        }

        public void RemovePartByName(string partName) {
            parts.RemoveAll(part => IsNamed(part, partName));
        }

        private static bool IsNamed(KeyValuePair<string, string> part, string partName) {
            return string.Equals(part.Key, partName, StringComparison.OrdinalIgnoreCase);
        }
    }
}

namespace DevExpress.Xpo.Exceptions {
    public class CannotFindAppropriateConnectionProviderException : Exception {
        public CannotFindAppropriateConnectionProviderException(string connectionString)
            : base("No connection provider can be found for the connection string '" + connectionString + "'.") { }
    }
}

namespace DevExpress.Xpo {
    public interface IDataLayer : IDisposable {
        IDbConnection Connection { get; }
    }

    public class SimpleDataLayer : IDataLayer {
        public SimpleDataLayer(IDataStore provider) { ConnectionProvider = provider; }

        /// <summary>
        /// Null, as for any store without a database connection.
        /// </summary>
        public IDbConnection Connection { get { return null; } }

        public IDataStore ConnectionProvider { get; }

        public void Dispose() { }
    }

    public static class XpoDefault {
        /// <summary>
        /// The stand-in holds no SQL Server or Access provider, so every connection string is
        /// refused.
        /// </summary>
        public static IDataLayer GetDataLayer(string connectionString, AutoCreateOption autoCreateOption) {
            throw new CannotFindAppropriateConnectionProviderException(connectionString);
        }
    }
}
