using System;
using System.Globalization;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Xpo.Exceptions;
using DevExpressContrib.Core;

namespace DevExpressContrib.Xpo.UpdateSchema
{
    /// <summary>
    /// Provides helpers for working with <see cref="IUpdateSchemaProvider"/>.
    /// </summary>
    public static class UpdateSchemaProviderHelper
    {
        /// <summary>
        /// Removes the XPO provider type parameter from the specified connection string.
        /// </summary>
        /// <param name="connectionString">The connection string to remove it from.</param>
        /// <returns>The new connection string.</returns>
        /// <exception cref="InvalidOperationException">Thrown if the connection string is null, empty or whitespace.</exception>
        public static string RemoveXpoProviderTypeParameter(string connectionString)
        {
            // The guard runs before parsing, so a null or empty string fails with the guard's
            // exception rather than inside the parser.
            GuardAgainst.ArgumentIsNullOrEmpty(connectionString, "connectionString");
            ConnectionStringParser xpoParser = new ConnectionStringParser(connectionString);
            // Only the XpoProvider part is dropped; every other part is kept for the database
            // driver.
            xpoParser.RemovePartByName("XpoProvider");
            return xpoParser.GetConnectionString();
        }

        /// <summary>
        /// Tries to get the XPO provider type string from the connection string.
        /// </summary>
        /// <param name="connectionString">The connection string to get the XPO provider string from.</param>
        /// <param name="xpoProviderName">The XPO provider type string value from the connection string.</param>
        /// <returns><c>true</c>if the value was found, otherwise <c>false</c>.</returns>
        /// <exception cref="InvalidOperationException">Thrown if the connection string is null, empty or whitespace.</exception>
        /// <exception cref="CannotFindAppropriateConnectionProviderException">Thrown if the connection provider could not be determined from the provider information in the connection string.</exception>
        public static bool TryGetXpoProvider(string connectionString, out string xpoProviderName)
        {
            GuardAgainst.ArgumentIsNullOrEmpty(connectionString, "connectionString");
            ConnectionStringParser xpoParser = new ConnectionStringParser(connectionString);

            // Pull the provider name
            xpoProviderName = xpoParser.GetPartByName("XpoProvider");
            // An empty value is normalised to null, so callers see null whenever no explicit
            // provider was given.
            if (String.IsNullOrEmpty(xpoProviderName))
            {
                xpoProviderName = null;
            }

            // If we have a provider name, use it
            if ( !String.IsNullOrEmpty(xpoProviderName) )
            {
                return true;
            }

            // We didn't have a provider name, but we did have an "Initial Catalog" so, it's SQL Server.
            if ( !String.IsNullOrEmpty( xpoParser.GetPartByName( "Initial Catalog" ) ) 
                 && String.IsNullOrEmpty( xpoParser.GetPartByName( "Provider" ) ) )
            {
                xpoProviderName = "MSSqlServer";
                return true;
            }

            // We didn't have a provider name, but we did have an MS Access provider
            string accessDbProviderName = xpoParser.GetPartByName("Provider").ToLower(CultureInfo.InvariantCulture);
            if (accessDbProviderName.Contains("microsoft.ace.oledb") || accessDbProviderName.Contains("microsoft.jet.oledb"))
            {
                xpoProviderName = "MSAccess";
                return true;
            }

            // No provider name found and no information to infer it from.
            throw new CannotFindAppropriateConnectionProviderException(connectionString);
        }
    }
}
