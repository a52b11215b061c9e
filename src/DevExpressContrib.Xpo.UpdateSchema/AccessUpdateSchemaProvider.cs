/*
 * Applies schema changes to a Microsoft Access database through one shared OleDbConnection. It
 * answers questions about tables, columns, indexes and foreign keys from OLE DB schema tables, and
 * it changes columns with ALTER TABLE statements. Open must be called before any query, because
 * that is where the connection gets its connection string and is opened. Each update method takes
 * an UpdateSchemaOrder and acts in only one phase: renames run before the XPO schema update, while
 * deletes and string-size changes run after it. Column renames go through ADODB and ADOX COM
 * objects by late-bound reflection rather than through the OleDb connection.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using DevExpress.Xpo.DB;
using DevExpress.Xpo;
using System.Data.OleDb;
using System.Data;
using DevExpressContrib.Core.Interface;

namespace DevExpressContrib.Xpo.UpdateSchema
{
	/// <summary>
	/// Update the schema of a Microsoft Access database by calls to the database.
	/// </summary>
	[UpdateSchemaProvider("MSAccess")]
	public class AccessUpdateSchemaProvider : BaseUpdateSchemaProvider, IUpdateSchemaProvider, IDisposable
	{
    	// Private members
		private OleDbConnection connection;
		
    	// Public methods and properties

		#region AccessUpdateSchemaProvider Constructor
		
		public AccessUpdateSchemaProvider(string connectionString, IServicesHelper servicesHelper) : base(servicesHelper)
		{
			// ConnectionString keeps the string without the XPO provider type parameter, and Open,
			// DatabaseExists and RenameColumn all use this stripped form.
			this.ConnectionString = UpdateSchemaProviderHelper.RemoveXpoProviderTypeParameter(connectionString);
			// The connection is created with no connection string; it only gets one in Open.
			connection = new OleDbConnection();
		}
		
		#endregion
		
		#region MaximumStringSize Property

		/// <summary>
		/// The Access provider's reported limit for string sizes, while ModifyStringColumnSize
		/// itself turns any size above 255 into MEMO.
		/// </summary>
		public int MaximumStringSize
		{
			get { return 4000; }
		}

		#endregion

		#region XpoProviderTypeString Property

		public string XpoProviderTypeString
		{
			// Matches the name given in the UpdateSchemaProvider attribute on this class.
			get { return "MSAccess"; }
		}
		
		#endregion
		
		#region ColumnExists
		
		public bool ColumnExists(string tableName, string columnName)
		{
			// Loads the whole Columns metadata collection and lets ProviderLinqHelper search it
			// for the table and column pair.
			using (DataTable dataTable = connection.GetSchema(OleDbMetaDataCollectionNames.Columns))
			{
				return ProviderLinqHelper.ColumnExists(tableName, columnName, dataTable);
			}
		}

		#endregion

		#region ColumnHasForeignKeyRelationship
		
		public bool ColumnHasForeignKeyRelationship(string tableName, string columnName)
		{
			// Stays null until the first table's foreign-key result arrives, then collects the
			// rows of every user table into one table.
			DataTable allForeignKeys = null;

			try
			{
				foreach (DataRow dataRow in TableNames().Rows)
				{
					string aTableName = dataRow.Field<string>("TABLE_NAME");
					// Position 5 of the Foreign_Keys restrictions is FK_TABLE_NAME, so each call
					// returns the keys in which aTableName is the referencing table.
					DataTable foreignKeyTable = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Foreign_Keys, new Object[] { null, null, null, null, null, aTableName });

					if (allForeignKeys == null)
					{
						// Clone copies only the column layout of the first result, and ImportRow
						// below adds the rows of every table.
						allForeignKeys = foreignKeyTable.Clone();
					}

					foreach (DataRow row in foreignKeyTable.Rows)
					{
						allForeignKeys.ImportRow(row);
					}
				}

				// Comparison is case-insensitive, as is Access. With no tables in the database,
				// allForeignKeys stays null and there is no relationship.
				return allForeignKeys != null && allForeignKeys.AsEnumerable()
					.Where(result => result.Field<string>("PK_TABLE_NAME").ToUpper().Equals(tableName.ToUpper()) && result.Field<string>("PK_COLUMN_NAME").ToUpper().Equals(columnName.ToUpper())
						|| result.Field<string>("FK_TABLE_NAME").ToUpper().Equals(tableName.ToUpper()) && result.Field<string>("FK_COLUMN_NAME").ToUpper().Equals(columnName.ToUpper()))
					.Count() >= 1;
			}
			finally
			{
				// Disposes the combined table whether the return above completes or a schema call
				// throws.
				if (allForeignKeys != null)
				{
					allForeignKeys.Dispose();
				}
			}
		}

		#endregion
		
		#region ColumnHasIndex
		
		public bool ColumnHasIndex(string tableName, string columnName)
		{
			// Position 4 of the Indexes restrictions is TABLE_NAME, so only this table's index
			// rows come back. A column that is part of any index, including one over several
			// columns, counts.
			using (DataTable dataTable = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Indexes, new object[] { null, null, null, null, tableName }))
			{
				return dataTable.AsEnumerable()
					.Where(result => result.Field<string>("TABLE_NAME").ToUpper().Equals(tableName.ToUpper()) && result.Field<string>("COLUMN_NAME").ToUpper().Equals(columnName.ToUpper()))
					.Count() >= 1;
			}
		}

		#endregion
		
		#region ColumnIsString
		
		public bool ColumnIsString(string tableName, string columnName)
		{
			// GetColumnDataType returns OleDbType.Empty when the column is not found, which ends
			// in false.
			OleDbType oleDbType = GetColumnDataType(tableName, columnName);
			if (oleDbType == OleDbType.VarWChar || oleDbType == OleDbType.LongVarWChar || oleDbType == OleDbType.WChar || oleDbType == OleDbType.Char)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		
		#endregion
		
		#region ColumnStringValuesWillBeTruncated
	
		public bool ColumnStringValuesWillBeTruncated(string tableName, string columnName, int newSize)
		{
			// Reads every value of the column into memory, with names bracketed so names
			// containing spaces still parse, and ProviderLinqHelper then compares them with
			// newSize.
			using (DataTable dataTable = FillDataTable(String.Format("SELECT [{0}] from [{1}]", columnName, tableName)))
			{
				return ProviderLinqHelper.ColumnStringValuesWillBeTruncated(tableName, columnName, newSize, dataTable);
			}		
		}
		
		#endregion
		
		#region DatabaseExists
		
		public bool DatabaseExists()
		{
			// Existence means the file named by the connection string's Data Source part is on
			// disk.
			return FileBasedProviderHelper.DatabaseExists(ConnectionString);
		}

		#endregion
		
		#region DeleteColumn
		
		public bool DeleteColumn(UpdateSchemaOrder order, UpdateItemInfo updateItem)
		{
			bool success = true;

			string tableName = updateItem.TableName;
			string columnName = updateItem.ColumnName;

			// Deletion runs only after the XPO update; in the before phase nothing happens and
			// true is returned.
			if (order == UpdateSchemaOrder.AfterXpoSchemaUpdate)
			{
				// The private overload returns true even when the column is absent and nothing is
				// dropped, and the log line is written either way.
				success = DeleteColumn(tableName, columnName);
				if (UpdateSchemaLogger != null)
					UpdateSchemaLogger.Log(String.Format(ServicesHelper.GetString("UpdateItemSuccess"), updateItem.ToString()));
			}

			return success;
		}

		#endregion
		
		#region Dispose
		
		public void Dispose()
		{
			// Closes and then disposes the shared connection, which every schema query and command
			// in this class uses.
			connection.Close();
			connection.Dispose();
		}
		
		#endregion
		
		#region DropDatabase
		
		/// <summary>
		/// Static, so it needs no instance or open connection; it receives the connection string as
		/// given and deletes the file it names.
		/// </summary>
		public static bool DropDatabase(string connectionString)
		{
			return FileBasedProviderHelper.DropDatabase(connectionString);
		}

		#endregion
		
		#region GetStringColumnSize
		
		public int GetStringColumnSize(string tableName, string columnName)
		{
			// Non-string columns report 0. For example, asking for size 100 on a numeric column
			// gives 0 != 100 in ModifyStringColumnSize, which then alters the column to TEXT(100).
			if (ColumnIsString(tableName, columnName))
			{
				using (DataTable dataTable = connection.GetSchema(OleDbMetaDataCollectionNames.Columns))
				{
					return ProviderLinqHelper.GetStringColumnSize(tableName, columnName, dataTable);
				}
			}
			else
			{
				return 0;
			}
		}
		
		#endregion
	
		#region ModifyStringColumnSize
		
		public bool ModifyStringColumnSize(UpdateSchemaOrder order, UpdateItemInfo updateItem)
		{
			string tableName = updateItem.TableName;
			string columnName = updateItem.ColumnName;
			int size = updateItem.Size;

			// Runs only after the XPO update, and only when the current size differs, so repeating
			// the same request changes nothing.
			if (order == UpdateSchemaOrder.AfterXpoSchemaUpdate && (GetStringColumnSize(tableName, columnName) != size))
			{
				string expression;
				// Access TEXT holds at most 255 characters. A size from 1 to 255 becomes TEXT(n),
				// and 0, -1 or anything above 255 becomes MEMO; size 100 gives TEXT(100) and size
				// 300 gives MEMO.
				if (size > 0 && size <= 255)
				{
					expression = String.Format(@"TEXT({0})", size);
				}
				else
				{
					expression = "MEMO";
				}

				ExecuteNonQuery(String.Format(@"ALTER TABLE [{0}] ALTER COLUMN [{1}] {2}", tableName, columnName, expression));
				if (UpdateSchemaLogger != null)
					UpdateSchemaLogger.Log(String.Format(ServicesHelper.GetString("UpdateItemSuccess"), updateItem.ToString()));
			}

			// True whether or not anything was altered, while a failing ALTER throws out of
			// ExecuteNonQuery.
			return true;
		}

		#endregion
		
		#region Open
		
		public void Open()
		{
			// The stripped connection string from the constructor is assigned here, so every
			// schema query above needs Open to have run first.
			connection.ConnectionString = ConnectionString;
			connection.Open();
		}
		
		#endregion
		
		#region RenameColumn
		
		public bool RenameColumn(UpdateSchemaOrder order, UpdateItemInfo updateItem)
		{
			// NOTE: Couldn't get this to work with OleDbConnection, instead using ADODB
			
			string tableName = updateItem.TableName;
			string oldColumnName = updateItem.OldColumnName;
			string newColumnName = updateItem.ColumnName;

			// Runs only before the XPO update, and only when the old column exists and the new
			// name is not taken, so a rename already applied is skipped.
			if (order == UpdateSchemaOrder.BeforeXpoSchemaUpdate && ColumnExists(tableName, oldColumnName) && !ColumnExists(tableName, newColumnName))
			{
				// If the ProgID is not registered, GetTypeFromProgID returns null and
				// CreateInstance throws.
				Type connectionType = Type.GetTypeFromProgID("ADODB.Connection");
				object adoConnection = Activator.CreateInstance(connectionType);
				try
				{
					SetProperty(adoConnection, "ConnectionString", this.ConnectionString);
					// Arguments follow ADO Connection.Open: connection string, user ID and
					// password (left null), and an options value.
					InvokeMethod(adoConnection, "Open", new object[] { this.ConnectionString, null, null, 0 });
					Type catalogType = Type.GetTypeFromProgID("ADOX.Catalog");
					object catalog = Activator.CreateInstance(catalogType);
					try
					{
						SetProperty(catalog, "ActiveConnection", adoConnection);
						object tables = GetProperty(catalog, "Tables");
						if (tables != null)
						{
							// Table and column are looked up case-insensitively, and if either is
							// missing nothing is renamed, yet success is still logged and true
							// returned.
							object tableToRename = GetCollectionItemFromName(tables, tableName);
							if (tableToRename != null)
							{
								object columns = GetProperty(tableToRename, "Columns");
								if (columns != null)
								{
									object columnToRename = GetCollectionItemFromName(columns, oldColumnName);
									if (columnToRename != null)
									{
										// Setting the ADOX column's Name performs the rename, and
										// Tables.Refresh reloads the catalog's table collection.
										SetProperty(columnToRename, "Name", newColumnName);
										InvokeMethod(tables, "Refresh", null);
									}
								}
							}
						}

						if (UpdateSchemaLogger != null)
							UpdateSchemaLogger.Log(String.Format(ServicesHelper.GetString("UpdateItemSuccess"), updateItem.ToString()));
					}
					finally
					{
						// The connection is closed even when a call above throws, so it does not
						// hold the database file. Setting the references to null only drops them;
						// the COM objects are released when the runtime collects them.
						InvokeMethod(adoConnection, "Close", null);
						catalog = null;
					}
				}
				finally
				{
					adoConnection = null;
				}
			}

			return true;
		}

		#endregion
		
		#region TableExists

		public bool TableExists(string tableName)
		{
			using (DataTable dataTable = connection.GetSchema(OleDbMetaDataCollectionNames.Tables))
			{
				return ProviderLinqHelper.TableExists(tableName, dataTable);
			}
		}
		
		#endregion
    	
    	// Private methods & properties
		
		#region DeleteColumn
		
		private bool DeleteColumn(string tableName, string columnNameToDelete)
		{
			// Checking first makes deleting an absent column a no-op rather than a failing ALTER.
			if (ColumnExists(tableName, columnNameToDelete))
			{
				ExecuteNonQuery(String.Format("ALTER TABLE [{0}] DROP COLUMN [{1}]", tableName, columnNameToDelete));
			}

			return true;
		}
		
		#endregion

		#region ExecuteNonQuery
		
		private void ExecuteNonQuery(string sql)
		{
			// Runs on the shared connection with no transaction, so each statement takes effect on
			// its own.
			using (OleDbCommand command = new OleDbCommand(sql, connection))
			{
				command.ExecuteNonQuery();
			}
		}
		
		#endregion

		#region FillDataTable

		private DataTable FillDataTable(string sql)
		{
			// The caller owns and disposes the returned table, as
			// ColumnStringValuesWillBeTruncated does with using.
			DataTable dataTable = new DataTable("Data");
			using (OleDbCommand command = new OleDbCommand(sql, connection))
			{
				using (OleDbDataAdapter dataAdapter = new OleDbDataAdapter(command))
				{
					dataAdapter.Fill(dataTable);
				}
			}

			return dataTable;
		}

		#endregion
		
		#region GetCollectionItemFromName
		
		private object GetCollectionItemFromName(object collection, string targetName)
		{
			// InvokeMember returns object, so the COM collection's Count is converted before
			// looping.
			int count = Convert.ToInt32(GetProperty(collection, "Count"));

			// Collections are 0-based
			for (int i = 0; i < count; i++)
			{
				// Item is read as an indexed property with the position as its argument. Names are
				// compared ignoring case, the first match is returned, and null means no match.
				object item = GetProperty(collection, "Item", i);
				if (item != null)
				{
					object name = GetProperty(item, "Name");
					if (name != null && String.Compare(name.ToString(), targetName, true) == 0)
					{
						return item;
					}
				}
			}

			return null;
		}

		#endregion

		#region GetColumnDataType

		private OleDbType GetColumnDataType(string tableName, string columnName)
		{
			// Positions 2 and 3 of the Columns restrictions are table and column name, and any row
			// count other than exactly 1 yields OleDbType.Empty.
			using (DataTable schemaTable = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, tableName, columnName }))
			{
				if (schemaTable.Rows.Count == 1)
				{
					DataRow column = schemaTable.Rows[0];
					// DATA_TYPE holds the OLE DB type code, which maps straight onto the OleDbType
					// enum.
					return (OleDbType)column["DATA_TYPE"];
				}
			}

			return OleDbType.Empty;
		}

		#endregion

		#region GetProperty / InvokeMethod / SetProperty helpers
		// Helper function calls to work around bug in .Net Framework v2.0 for COM interop

		private object GetProperty(object target, string propertyName)
		{
			// InvokeMember binds by name at run time, which lets the ProgID-created COM objects be
			// used without a compiled interop type.
			return target.GetType().InvokeMember(propertyName, BindingFlags.GetProperty, null, target, null);
		}

		/// <summary>
		/// The single argument makes this usable for indexed properties such as a collection's
		/// Item.
		/// </summary>
		private object GetProperty(object target, string propertyName, object value)
		{
			object[] args = new object[] { value };

			return target.GetType().InvokeMember(propertyName, BindingFlags.GetProperty, null, target, args);
		}

		private object GetProperty(object target, string propertyName, object value1, object value2)
		{
			return target.GetType().InvokeMember(propertyName, BindingFlags.GetProperty, null, target, new object[] { value1, value2 });
		}

		/// <summary>
		/// parameters may be null for methods without arguments, such as Close and Refresh.
		/// </summary>
		private object InvokeMethod(object target, string method, object[] parameters)
		{
			return target.GetType().InvokeMember(method, BindingFlags.InvokeMethod, null, target, parameters);
		}

		private void SetProperty(object target, string propertyName, object value)
		{
			object[] args = new object[] { value };

			target.GetType().InvokeMember(propertyName, BindingFlags.SetProperty, null, target, args);
		}

		#endregion

		#region TableNames

		/// <summary>
		/// Returns a DataTable containing the names of the tables in a database
		/// </summary>
		private DataTable TableNames()
		{
			// The fourth Tables restriction is TABLE_TYPE, and "TABLE" limits the result to user
			// tables, leaving out system tables and views.
			return connection.GetSchema("tables", new string[] { null, null, null, "TABLE" });
		}

		#endregion
	}
}
