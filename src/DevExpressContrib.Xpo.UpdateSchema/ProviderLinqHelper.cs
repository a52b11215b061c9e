using System;
using System.Data;
using System.Linq;

namespace DevExpressContrib.Xpo.UpdateSchema
{
    /// <summary>
    /// A provider helper class built to make extending UpdateSchemaProviders with Linq a no brainer
    /// </summary>
    public static class ProviderLinqHelper
    {
        /// <summary>
        /// Determines whether [the specified connection] [contains column].
        /// </summary>
        /// <param name="tableName">The table name.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="schema">The schema.</param>
        /// <returns>
        /// 	<c>true</c> if [contains column] [the specified connection]; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="Exception"/>
        public static bool ColumnExists(string tableName, string columnName, DataTable schema)
        {
            // Names are compared case-insensitively by upper-casing both sides. Any matching row
            // counts, so the same table and column in two schemas still gives true. A null
            // TABLE_NAME or COLUMN_NAME cell throws.
            return schema.AsEnumerable().Where(
                data => data.Field<string>("TABLE_NAME").ToUpper().Equals(tableName.ToUpper())
                        && data.Field<string>("COLUMN_NAME").ToUpper().Equals(columnName.ToUpper()
                )).Count() > 0;
        }

        /// <summary>
        /// Determines whether the provided sql column is involved with a foreign KEY.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="schema">The schema.</param>
        /// <returns>
        /// 	<c>true</c> if [has foreign key relationship] [the specified table name]; otherwise, <c>false</c>.
        /// </returns>
        public static bool ColumnHasForeignKeyRelationship(string tableName, string columnName, DataTable schema)
        {
            // A row matches when the column is on either side of the key, primary or foreign. Any
            // matching row counts, so a column that both holds a key and is referenced, or sits in
            // two keys, gives true.
            return schema.AsEnumerable().Where(
                data => ((data.Field<string>("PKTABLE_NAME").ToUpper().Equals(tableName.ToUpper())
                        && data.Field<string>("PKCOLUMN_NAME").ToUpper().Equals(columnName.ToUpper()))
                        || (data.Field<string>("FKTABLE_NAME").ToUpper().Equals(tableName.ToUpper())
                        && data.Field<string>("FKCOLUMN_NAME").ToUpper().Equals(columnName.ToUpper()
                ))))
                .Count() > 0;
        }

        /// <summary>
        /// Determines whether [has index] [the specified table name].
        /// </summary>
        /// <param name="tableName">The table name.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="schema">The schema.</param>
        /// <returns>
        /// 	<c>true</c> if [has index] [the specified table name]; otherwise, <c>false</c>.
        /// </returns>
        public static bool ColumnHasIndex(string tableName, string columnName, DataTable schema)
        {
            // Expects an index schema with one row per indexed column. A column in two indexes
            // matches twice and still gives true.
            return schema.AsEnumerable().Where(
                data => data.Field<string>("TABLE_NAME").ToUpper().Equals(tableName.ToUpper())
                        && data.Field<string>("COLUMN_NAME").ToUpper().Equals(columnName.ToUpper()
                )).Count() > 0;
        }

        /// <summary>
        /// Determines whether provided sql column will be changed to a string.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="schema">The schema.</param>
        /// <param name="validDataTypes">The valid data types.</param>
        /// <returns>
        /// 	<c>true</c> if [column is string] [the specified table name]; otherwise, <c>false</c>.
        /// </returns>
        public static bool ColumnIsString(string tableName, string columnName, DataTable schema, string[] validDataTypes)
        {
            // Upper-cases the caller's array in place, so the caller sees its entries changed
            // after the call. A null entry throws here.
            for (int x = 0; x < validDataTypes.Length; x++) { validDataTypes[x] = validDataTypes[x].ToUpper(); }

            // DATA_TYPE must be one of the given names, compared without regard to case. For
            // example, with { "varchar", "nvarchar" }, a row typed NVARCHAR matches.
            return schema.AsEnumerable().Where(
                   data => data.Field<string>("TABLE_NAME").ToUpper().Equals(tableName.ToUpper())
                           && data.Field<string>("COLUMN_NAME").ToUpper().Equals(columnName.ToUpper())
                               && validDataTypes.ToList().Contains(data.Field<string>("DATA_TYPE").ToUpper())
                           ).Count() > 0;
        }

        /// <summary>
        /// Determines whether [the strings of this table will be truncated] [the specified table name].
        /// </summary>
        /// <param name="tableName">The table name.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="newSize">The new size.</param>
        /// <param name="dataTable">The DataTable.</param>
        /// <returns>
        /// 	<c>true</c> if [is truncated string size] [the specified SQL]; otherwise, <c>false</c>.
        /// </returns>
        public static bool ColumnStringValuesWillBeTruncated(string tableName, string columnName, int newSize, DataTable dataTable)
        {
            // The table and column are fixed by the query that filled dataTable, so tableName is
            // not used here. NULL values never count as truncated. For example, with newSize 10,
            // an 11-character value counts and a 10-character one does not.
            var results = from r in dataTable.AsEnumerable()
                          where r.Field<string>(columnName) != null && r.Field<string>(columnName).Length > newSize
                          select r.Field<string>(columnName);

            // Any single value that is too long makes the result true.
            return results.Count() > 0;
        }

        /// <summary>
        /// Gets the size of the string column.
        /// </summary>
        /// <param name="tableName">The table name.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="schema">The schema.</param>
        /// <returns></returns>
        public static int GetStringColumnSize(string tableName, string columnName, DataTable schema)
        {
            // When several rows match, the first one's size is taken. When none match, First
            // throws InvalidOperationException.
            var rows =  from data in schema.AsEnumerable()
                        where data.Field<string>("TABLE_NAME").ToUpper().Equals(tableName.ToUpper())
                                && data.Field<string>("COLUMN_NAME").ToUpper().Equals(columnName.ToUpper())
                        select data;

            // Convert.ToInt32 on a DBNull length, as returned for types with no character limit,
            // throws.
            return rows.Select(data => Convert.ToInt32(data["CHARACTER_MAXIMUM_LENGTH"])).First();
        }

        /// <summary>
        /// Determines whether [has table] [the specified table name].
        /// </summary>
        /// <param name="tableName">The table name.</param>
        /// <param name="schema">The schema.</param>
        /// <returns>
        /// 	<c>true</c> if [has table] [the specified table name]; otherwise, <c>false</c>.
        /// </returns>
        public static bool TableExists(string tableName, DataTable schema)
        {
            // Any matching row counts, so the same table in two schemas still gives true.
            return schema.AsEnumerable().Where(data => data.Field<string>("TABLE_NAME").ToUpper().Equals(tableName.ToUpper())).Count() > 0;
        }

    }
}
