using System.IO;
using DevExpress.Xpo;
using DevExpress.Xpo.DB.Helpers;

namespace DevExpressContrib.Xpo.UpdateSchema
{
    /// <summary>
    /// Allows for manipulation of a file based database named in a connection string.
    /// </summary>
    public class FileBasedProviderHelper
    {
        /// <summary>
        /// The connection-string key naming the file path, used by both OLE DB Access and XPO
        /// strings.
        /// </summary>
        private const string defaultDataSourcePartKey = "Data Source";
        
        /// <summary>
        /// Does the database specified in the connection string exist?
        /// </summary>
        public static bool DatabaseExists(string connectionString)
        {
            return DatabaseExists(connectionString, defaultDataSourcePartKey);
        }

        /// <summary>
        /// Does the database specified in the connection string exist?
        /// </summary>
        public static bool DatabaseExists(string connectionString, string dataSourcePartKey)
        {
            // A relative or missing Data Source is resolved against the current directory by
            // File.Exists; a missing key yields no path and false.
            return File.Exists(GetDatabaseName(connectionString, dataSourcePartKey));
        }

        /// <summary>
        /// Drops the database specified in the connection string.
        /// </summary>
        public static bool DropDatabase(string connectionString)
        {
            return DropDatabase(connectionString, defaultDataSourcePartKey);
        }

        /// <summary>
        /// Drops the database specified in the connection string.
        /// </summary>
        public static bool DropDatabase(string connectionString, string dataSourcePartKey)
        {
            string database = GetDatabaseName(connectionString, dataSourcePartKey);

            // Deletes only when the file exists; a missing file still counts as success.
            if (DatabaseExists(connectionString, dataSourcePartKey))
            {
                File.Delete(database);
            }

            // Success means the file is gone afterwards. File.Delete throws if the file is locked,
            // for example by an open connection.
            return !File.Exists(database);
        }
        
        /// <summary>
        /// Returns the database name (either actual name or full path)
        /// </summary>
        public static string GetDatabaseName(string connectionString)
        {
            return GetDatabaseName(connectionString, defaultDataSourcePartKey);
        }

        /// <summary>
        /// Returns the database name (either actual name or full path) using the specified data source key.
        /// </summary>
        public static string GetDatabaseName(string connectionString, string dataSourcePartKey)
        {
            // Key lookup is done by XPO's parser, so key matching follows its rules.
            ConnectionStringParser parser = new ConnectionStringParser(connectionString);
            return parser.GetPartByName(dataSourcePartKey);
        }
    }
}
