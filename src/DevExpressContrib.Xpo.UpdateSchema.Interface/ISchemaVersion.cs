/*
 * Reads and writes a schema version held in the single persisted object of XpoObjectType, reaching
 * its properties by reflection through VersionPropertyName and an optional date property name.
 * Subclasses supply the object type, the property name and the required version. The base class
 * compares the required version against the stored one, and UpdateSchemaVersion creates the row if
 * it is absent before writing the version and, optionally, a timestamp. All reads and writes go
 * through one lazily created Session, built on the given DataLayer or on one made from
 * ConnectionString, and Dispose releases both.
 */
namespace DevExpressContrib.Xpo.UpdateSchema.Interface
{
    using DevExpress.Xpo;
    using System;
    using System.Linq;

    public interface ISchemaVersion
    {
        string ConnectionString { get; set; }

        object CurrentSchemaVersion { get; }

        IDataLayer DataLayer { get; set; }

        bool HasSchemaVersionBeenUpdated { get; }

        object RequiredSchemaVersion { get; }

        bool UpdateSchemaVersion();
    }

    public abstract class SchemaVersionBase<T> : ISchemaVersion, IDisposable
    {
        private const string ClassDoesNotHaveAPropertyNamed = "{0} does not have a property named {1}.";
        private IDataLayer ownDataLayer = null;
        private Session schemaSession = null;

        public SchemaVersionBase(IDataLayer dataLayer) : this() { this.DataLayer = dataLayer; }

        public SchemaVersionBase(string connectionString) : this() { this.ConnectionString = connectionString; }

        public SchemaVersionBase() { }

        public string ConnectionString { get; set; }

        public object CurrentSchemaVersion
        {
            get { return this.GetCurrentSchemaVersion(); }
        }

        public IDataLayer DataLayer { get; set; }

        public virtual DateTimeKind DateVersionUpdatedKind
        {
            get { return DateTimeKind.Utc; }
        }

        public virtual string DateVersionUpdatedPropertyName
        {
            get { return string.Empty; }
        }

        public virtual bool HasSchemaVersionBeenUpdated
        {
            get
            {
                // CaseInsensitiveComparer ignores case only for strings, so "1.0A" and "1.0a"
                // count as equal, and it compares other values through IComparable. With no stored
                // row the current value is default(T), which matches only a required value equal
                // to that default.
                return new System.Collections.CaseInsensitiveComparer().Compare(this.RequiredSchemaVersion, this.CurrentSchemaVersion) == 0;
            }
        }

        public object RequiredSchemaVersion
        {
            get { return this.GetRequiredSchemaVersion(); }
        }

        public void Dispose()
        {
            // The session is released before the data layer it runs on. ownDataLayer is set only
            // when GetDataLayer built a layer, so a caller-supplied layer is left open.
            if (this.schemaSession != null) { this.schemaSession.Dispose(); }
            if (this.ownDataLayer != null) { this.ownDataLayer.Dispose(); }
        }

        /// <summary>
        /// With no stored row the default(T) fallback is returned, so an unset version reads as
        /// null for reference types or zero for numbers.
        /// </summary>
        public T GetCurrentSchemaVersion() { return (T)this.GetPropertyValue(this.VersionPropertyName, typeof(T), default(T)); }

        public DateTime GetDateVersionUpdated()
        {
            // Without a configured date property this returns DateTime.MinValue without opening a
            // session or running a query.
            if (string.IsNullOrEmpty(this.DateVersionUpdatedPropertyName)) { return DateTime.MinValue; }
            return (DateTime)this.GetPropertyValue(this.DateVersionUpdatedPropertyName, typeof(DateTime), DateTime.MinValue);
        }

        public virtual bool UpdateSchemaVersion()
        {
            Session schemaSession = this.GetSession();
            using (XPCollection collection = new XPCollection(schemaSession, this.XpoObjectType))
            {
                DevExpressContrib.Core.GuardAgainst.ValueIsGreaterThan(collection.Count, 1, "collection.Count");
                XPBaseObject item;
                // An empty table gets a new object created in the shared session; otherwise the
                // single existing row is updated in place.
                if (collection.Count == 0)
                {
                    // XpoObjectType needs a public constructor that takes a Session, or
                    // Activator.CreateInstance throws.
                    item = (XPBaseObject)Activator.CreateInstance(this.XpoObjectType, new object[] { schemaSession });
                }
                else
                {
                    item = (XPBaseObject)collection[0];
                }
                return this.UpdateSchemaVersion(item);
            }
        }

        /// <summary>
        /// Falls back to the connection string only when no data layer was supplied, and never
        /// auto-creates database objects. A data layer made here is released by Dispose.
        /// </summary>
        private IDataLayer GetDataLayer()
        {
            if (this.DataLayer == null)
            {
                DevExpressContrib.Core.GuardAgainst.ValueIsNullOrEmpty(this.ConnectionString, "ConnectionString");
                // Assigning both fields makes later calls reuse this layer and lets Dispose tell
                // it apart from a caller-supplied one.
                this.DataLayer = this.ownDataLayer = DevExpress.Xpo.XpoDefault.GetDataLayer(this.ConnectionString, DevExpress.Xpo.DB.AutoCreateOption.None);
            }
            return this.DataLayer;
        }

        private object GetPropertyValue(string propertyName, Type expectedType, object defaultReturnValue)
        {
            Session metadataSession = this.GetSession();
            using (XPCollection collection = new XPCollection(metadataSession, this.XpoObjectType))
            {
                DevExpressContrib.Core.GuardAgainst.ValueIsGreaterThan(collection.Count, 1, "collection.Count");
                if (collection.Count == 0) { return defaultReturnValue; }

                XPBaseObject version = (XPBaseObject)collection[0];
                // The property is looked up by its exact, case-sensitive public name, and its
                // declared type is checked against expectedType before reading.
                var propertyInfo = this.XpoObjectType.GetProperty(propertyName);
                if (propertyInfo != null)
                {
                    DevExpressContrib.Core.GuardAgainst.ValueTypeIsNotTypeOf(propertyInfo.PropertyType, expectedType, "propertyInfo.PropertyType");
                    return propertyInfo.GetValue(version, null);
                }
                throw new InvalidOperationException(string.Format(ClassDoesNotHaveAPropertyNamed, this.XpoObjectType.ToString(), propertyName));
            }
        }

        private Session GetSession()
        {
            // The session is created once and reused, so the objects read and written by
            // GetPropertyValue and UpdateSchemaVersion share it.
            if (this.schemaSession == null) { this.schemaSession = new Session(this.GetDataLayer()); }
            return this.schemaSession;
        }

        private bool SetPropertyValue(XPBaseObject item, string propertyName, Type expectedType, object value)
        {
            var propertyInfo = this.XpoObjectType.GetProperty(propertyName);
            if (propertyInfo != null)
            {
                DevExpressContrib.Core.GuardAgainst.ValueTypeIsNotTypeOf(propertyInfo.PropertyType, expectedType, "propertyInfo.PropertyType");
                propertyInfo.SetValue(item, value, null);
                // Each successful set saves at once, so writing both the version and the date
                // saves the object twice; the method either returns true or throws.
                item.Save();
                return true;
            }
            throw new InvalidOperationException(string.Format(ClassDoesNotHaveAPropertyNamed, this.XpoObjectType.ToString(), propertyName));
        }

        private bool UpdateSchemaVersion(XPBaseObject item)
        {
            bool updated = SetPropertyValue(item, this.VersionPropertyName, typeof(T), this.RequiredSchemaVersion);
            if (updated && !string.IsNullOrEmpty(this.DateVersionUpdatedPropertyName))
            {
                updated = SetPropertyValue(item, this.DateVersionUpdatedPropertyName, typeof(DateTime), DateTime.SpecifyKind(DateTime.Now, this.DateVersionUpdatedKind));
            }

            return updated;
        }

        public abstract string VersionPropertyName { get; }

        public abstract Type XpoObjectType { get; }

        public abstract T GetRequiredSchemaVersion();
    }
}
