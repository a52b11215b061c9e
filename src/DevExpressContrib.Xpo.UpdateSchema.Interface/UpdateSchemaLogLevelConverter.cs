/*
 * Persists UpdateSchemaLogLevel as its name string, e.g. Error as "Error", and parses it back
 * ignoring case, so "error" also reads as Error.
 */
namespace DevExpressContrib.Xpo.UpdateSchema.Interface
{
    using DevExpress.Xpo.Metadata;
    using System;

    public class UpdateSchemaLogLevelConverter : ValueConverter
    {
        public override Type StorageType
        {
            get { return typeof(string); }
        }

        public override object ConvertFromStorageType(object value)
        {
            return Enum.Parse(typeof(UpdateSchemaLogLevel), value as string, true);
        }

        public override object ConvertToStorageType(object value) { return value.ToString(); }
    }
}
