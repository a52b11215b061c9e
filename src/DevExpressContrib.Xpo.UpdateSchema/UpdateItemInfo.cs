/*
 * Describes one schema change: its kind, the table and column, and either a new size or the
 * column's previous name. It formats this as a message taken from resource strings. Every
 * constructor chains into the one that checks that the table and column names are non-empty. The
 * size and rename constructors add their own checks, and the shorter overloads set
 * IgnoreConditions to None. The Access provider reads TableName, ColumnName, Size and
 * OldColumnName to build its statements, and logs ToString after each applied change.
 */
using DevExpress.Xpo;
using System;
using DevExpressContrib.Core;
using DevExpressContrib.Xpo.UpdateSchema.Interface;
using DevExpressContrib.Core.Interface;

namespace DevExpressContrib.Xpo.UpdateSchema
{
	/// <summary>
	/// Generic class containing information required for drop, create, rename etc
	/// </summary>
	public class UpdateItemInfo
	{
		#region Populate by type constructor
		
		public UpdateItemInfo(UpdateSchemaType updateSchemaType, string tableName, string columnName, int size, UpdateSchemaIgnoreConditions ignoreConditions, IServicesHelper servicesHelper)
			: this(updateSchemaType, tableName, columnName, ignoreConditions, servicesHelper)
		{
			// Size is checked against the range -1 to Int32.MaxValue before it is stored. The
			// Access provider turns any size outside 1 to 255 into MEMO.
			GuardAgainst.ArgumentIntegerOutOfRange(size, -1, Int32.MaxValue, "size");
			this.Size = size;
		}

		public UpdateItemInfo(UpdateSchemaType updateSchemaType, string tableName, string columnName, string oldColumnName, UpdateSchemaIgnoreConditions ignoreConditions, IServicesHelper servicesHelper)
			: this(updateSchemaType, tableName, columnName, ignoreConditions, servicesHelper)
		{
			// A rename needs the old name, because RenameColumn looks the column up by it.
			GuardAgainst.ArgumentIsNullOrEmpty(oldColumnName, "oldColumnName");
			this.OldColumnName = oldColumnName;
		}

		/// <summary>
		/// Size stays 0 and OldColumnName stays null here unless a chaining constructor sets them
		/// afterwards.
		/// </summary>
		public UpdateItemInfo(UpdateSchemaType updateSchemaType, string tableName, string columnName, UpdateSchemaIgnoreConditions ignoreConditions, IServicesHelper servicesHelper)
		{
			GuardAgainst.ArgumentIsNullOrEmpty(tableName, "tableName");
			GuardAgainst.ArgumentIsNullOrEmpty(columnName, "columnName");

			// servicesHelper is stored without a null check, and ToString calls it for every
			// message.
			this.servicesHelper = servicesHelper;
			this.UpdateSchemaType = updateSchemaType;
			this.TableName = tableName;
			this.ColumnName = columnName;

			this.IgnoreConditions = ignoreConditions;
		}

		public UpdateItemInfo(UpdateSchemaType updateSchemaType, string tableName, string columnName, int size, IServicesHelper servicesHelper)
			: this(updateSchemaType, tableName, columnName, size, UpdateSchemaIgnoreConditions.None, servicesHelper) { }

		public UpdateItemInfo(UpdateSchemaType updateSchemaType, string tableName, string columnName, string oldColumnName, IServicesHelper servicesHelper)
			: this(updateSchemaType, tableName, columnName, oldColumnName, UpdateSchemaIgnoreConditions.None, servicesHelper) { }

		#endregion

		#region ColumnName Property
		
		public string ColumnName { get; set; }

		#endregion
		
		#region IgnoreConditions Property

		public UpdateSchemaIgnoreConditions IgnoreConditions { get; set; }

		#endregion
		
		#region OldColumnName Property
		
		public string OldColumnName { get; set; }

		#endregion
		
		#region ServicesHelper Property
		
		private IServicesHelper servicesHelper { get; set; }

		#endregion
		
		#region Size Property
		
		public int Size { get; set; }

		#endregion
		
		#region TableName Property

		public string TableName { get; set; }

		#endregion
		
		#region UpdateSchemaType Property

		public UpdateSchemaType UpdateSchemaType { get; set; }

		#endregion
		
		#region ToString
		
		public override string ToString()
		{
			string result;

			// Each kind picks its own resource format. For a rename, TableName "Orders",
			// OldColumnName "Name" and ColumnName "Title" pass Orders, Name, Orders, Title, so the
			// table fills two placeholders.
			switch (this.UpdateSchemaType)
			{
				case UpdateSchemaType.ShrinkColumnStringLength:
					result = String.Format(servicesHelper.GetString("UpdateItemInfoToStringShrinkColumnStringLength"), TableName, ColumnName, Size);
					break;
				case UpdateSchemaType.GrowColumnStringLength:
					result = String.Format(servicesHelper.GetString("UpdateItemInfoToStringGrowColumnStringLength"), TableName, ColumnName, Size);
					break;
				case UpdateSchemaType.RenameColumn:
					result = String.Format(servicesHelper.GetString("UpdateItemInfoToStringRenameColumn"), TableName, OldColumnName, TableName, ColumnName);
					break;
				case UpdateSchemaType.DeleteColumn:
					result = String.Format(servicesHelper.GetString("UpdateItemInfoToStringDeleteColumn"), TableName, ColumnName);
					break;
				default:
					// Any other kind falls back to a generic format, with the enum's name as its
					// first argument.
					result = String.Format(servicesHelper.GetString("UpdateItemInfoToStringDefault"), UpdateSchemaType.ToString(), TableName, ColumnName);
					break;
			}

			return result;
		}
		
		#endregion
	}
}
