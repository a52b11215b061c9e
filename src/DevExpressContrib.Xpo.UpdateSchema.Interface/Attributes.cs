/*
 * Declares three attributes that carry schema-change hints: a column to delete, placed on a class
 * and repeatable; a former column name, placed on a property or field and repeatable; and resize
 * options on a property or field, at most once. Each starts with IgnoreConditions set to None, and
 * a user can widen it with flags through named-argument syntax.
 */
namespace DevExpressContrib.Xpo.UpdateSchema.Interface
{
    using System;

    [AttributeUsage(AttributeTargets.Class, Inherited=true, AllowMultiple=true)]
    public class DeleteColumnAttribute : Attribute
    {
        public DeleteColumnAttribute(string columnNameToDelete)
        {
            this.ColumnNameToDelete = columnNameToDelete;
            // ColumnNameToDelete is stored as given, with no check for null or empty here.
            this.IgnoreConditions = UpdateSchemaIgnoreConditions.None;
        }

        public string ColumnNameToDelete { get; set; }

        public UpdateSchemaIgnoreConditions IgnoreConditions { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited=true, AllowMultiple=true)]
    public class RenameColumnAttribute : Attribute
    {
        public RenameColumnAttribute(string oldColumnName)
        {
            this.OldColumnName = oldColumnName;
            this.IgnoreConditions = UpdateSchemaIgnoreConditions.None;
        }

        public UpdateSchemaIgnoreConditions IgnoreConditions { get; set; }

        public string OldColumnName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited=true)]
    public class ResizeOptionsAttribute : Attribute
    {
        public ResizeOptionsAttribute()
        {
            this.IgnoreConditions = UpdateSchemaIgnoreConditions.None;
        }

        public UpdateSchemaIgnoreConditions IgnoreConditions { get; set; }
    }
}
