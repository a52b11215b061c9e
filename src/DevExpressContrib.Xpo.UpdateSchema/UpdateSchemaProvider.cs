using System;
namespace DevExpressContrib.Xpo.UpdateSchema
{
    /// <summary>
    /// UpdateSchemaType flags which represent the various kinds of updateschemas supported by XpoTools
    /// </summary>
    [Flags]
    public enum UpdateSchemaType
    {
        /// <summary>
        /// A shrink column string length update schema
        /// </summary>
        ShrinkColumnStringLength = 1 << 3,
        /// <summary>
        /// A grow column string length update schema
        /// </summary>
        GrowColumnStringLength = 1 << 0,
        /// <summary>
        /// An rename column update schema
        /// </summary>
        RenameColumn = 1 << 1,
        /// <summary>
        /// A delete columns schema update schema
        /// </summary>
        DeleteColumn = 1 << 2
    }

    /// <summary>
    /// Order of operations for schema upates
    /// </summary>
    public enum UpdateSchemaOrder
    {
        /// <summary>
        /// Indicates the operation prior to an XPO schema updates.
        /// </summary>
        BeforeXpoSchemaUpdate,
        /// <summary>
        /// Indicates an operation after the XPO schema updates.
        /// </summary>
        AfterXpoSchemaUpdate
    }

    /// <summary>
    /// The internface for the UpdateSchemaProviders. This interface is intended 
    /// to be leveraged internally ONLY for supporting new database types.
    /// </summary>
    public interface IUpdateSchemaProvider : IDisposable
    {
        /// <summary>
        /// Gets the connection string.
        /// </summary>
        /// <value>The connection string.</value>
        string ConnectionString { get; }
        /// <summary>
        /// Gets the maximum string size.
        /// </summary>
        /// <value>The maximum string size.</value>
        int MaximumStringSize { get; }
        /// <summary>
        /// The IUpdateSchemaLogger implementation has the potential to consume significant memory if Verbose is true.
        /// When set to true, actual query results will be captured in addition to performance metrics and success / failure messages.
        /// If you intend to utilize the verbose logging proprerty, it is important to set it to false during actual production use, or
        /// you will likely run out of memory long before your schema update runs.
        /// </summary>
        /// <value>The update schema logger.</value>
        DevExpressContrib.Xpo.UpdateSchema.Interface.UpdateSchemaLogger UpdateSchemaLogger { get; set; }
        /// <summary>
        /// Gets the type of the XPO provider.
        /// </summary>
        /// <value>The type of the XPO provider.</value>
        string XpoProviderTypeString { get; }

        /// <summary>
        /// Determines whether [has table] [the specified table name].
        /// </summary>
        /// <param name="tableName">The table name.</param>
        /// <returns>
        /// 	<c>true</c> if [has table] [the specified table name]; otherwise, <c>false</c>.
        /// </returns>
        bool TableExists(string tableName);

        /// <summary>
        /// Determines whether [the specified connection] [contains column].
        /// </summary>
        /// <param name="tableName">The table name.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <returns>
        /// 	<c>true</c> if [contains column] [the specified connection]; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="Exception"/>
        bool ColumnExists(string tableName, string columnName);

        /// <summary>
        /// Determines whether the provided column name is involved with a foreign key relationship.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <returns>
        /// 	<c>true</c> if [column has foreign key relationship] [the specified table name]; otherwise, <c>false</c>.
        /// </returns>
        bool ColumnHasForeignKeyRelationship(string tableName, string columnName);

        /// <summary>
        /// Determines whether the specified column has an index.
        /// </summary>
        /// <param name="tableName">The table name.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <returns>
        /// 	<c>true</c> if [has index] [the specified connection]; otherwise, <c>false</c>.
        /// </returns>
        bool ColumnHasIndex(string tableName, string columnName);

        /// <summary>
        /// Determines whether [column is string] [the specified table name].
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <returns>
        /// 	<c>true</c> if [column is string] [the specified table name]; otherwise, <c>false</c>.
        /// </returns>
        bool ColumnIsString(string tableName, string columnName);

        /// <summary>
        /// Determines whether the specified provided SQL is a truncated string.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="newSize">The new size.</param>
        /// <returns>
        /// 	<c>true</c> if the strings of this table will be truncated [the specified table name]; otherwise, <c>false</c>.
        /// </returns>
        bool ColumnStringValuesWillBeTruncated(string tableName, string columnName, int newSize);

        /// <summary>
        /// Determines whether the database exists.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [has database] [the specified table name]; otherwise, <c>false</c>.
        /// </returns>
        bool DatabaseExists();

        /// <summary>
        /// Deletes a table column.
        /// </summary>
        /// <param name="order">The order.</param>
        /// <param name="itemInfo">The item info.</param>
        /// <returns></returns>
        bool DeleteColumn(UpdateSchemaOrder order, UpdateItemInfo itemInfo);

        /// <summary>
        /// Gets the size of the string column.
        /// </summary>
        /// <param name="tableName">The table name.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <returns></returns>
        int GetStringColumnSize(string tableName, string columnName);

        /// <summary>
        /// Modifies the string column size.
        /// </summary>
        /// <param name="order">Order of execution.</param>
        /// <param name="itemInfo">The item info.</param>
        /// <returns></returns>
        bool ModifyStringColumnSize(UpdateSchemaOrder order, UpdateItemInfo itemInfo);

        /// <summary>
        /// Opens the connection.
        /// </summary>
        /// <exception cref="Exception"/>
        void Open();

        /// <summary>
        /// Renames a table column.
        /// </summary>
        /// <param name="order">The order.</param>
        /// <param name="itemInfo">The item info.</param>
        /// <returns></returns>
        bool RenameColumn(UpdateSchemaOrder order, UpdateItemInfo itemInfo);

        /// <summary>
        /// Determines whether the provider supports the specified update schema type.
        /// </summary>
        /// <param name="updateSchemaType">Type of the update schema.</param>
        /// <returns>
        /// 	<c>true</c> if the provider supports the specified update schema type; otherwise, <c>false</c>.
        /// </returns>
        bool SupportsUpdateSchemaType(UpdateSchemaType updateSchemaType);
    }
}
