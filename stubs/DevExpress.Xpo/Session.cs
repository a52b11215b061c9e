// Stand-in for the session, persistent objects and collections of DevExpress XPO (DevExpress.Xpo):
// objects are stored as rows of an InMemoryDataStore, one DataTable per persistent class.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo {
    public class Session : IDisposable {
        private const string objectTypeTableName = "XPObjectType";

        public Session(IDataLayer dataLayer) { DataLayer = dataLayer; }

        public IDbConnection Connection { get { return DataLayer.Connection; } }

        public IDataLayer DataLayer { get; }

        private InMemoryDataStore Store {
            // This cast works only when the data layer is a SimpleDataLayer over an
            // InMemoryDataStore. XPO's Session works with any data layer.
            get { return (InMemoryDataStore)((SimpleDataLayer)DataLayer).ConnectionProvider; }
        }

        /// <summary>
        /// Records each type once, by its full name and assembly.
        /// </summary>
        public void CreateObjectTypeRecords(Type[] types) {
            DataTable table = Store.Data.Tables[objectTypeTableName];
            if (table == null) {
                table = Store.Data.Tables.Add(objectTypeTableName);
                table.Columns.Add("OID", typeof(int));
                table.Columns.Add("TypeName", typeof(string));
                table.Columns.Add("AssemblyName", typeof(string));
            }
            foreach (Type type in types) {
                if (!table.AsEnumerable().Any(row => row.Field<string>("TypeName") == type.FullName)) {
                    table.Rows.Add(table.Rows.Count + 1, type.FullName, type.Assembly.GetName().Name);
                }
            }
        }

        public void CreateObjectTypeRecords(Assembly[] assemblies) { CreateObjectTypeRecords(PersistentTypes(assemblies)); }

        /// <summary>
        /// Does nothing in this stub, whereas XPO's Session.Disconnect closes the session's
        /// connection to the data store.
        /// </summary>
        public void Disconnect() { }

        public void Dispose() { }

        public void UpdateSchema(Type[] types) {
            foreach (Type type in types) { GetTable(type); }
        }

        public void UpdateSchema(Assembly[] assemblies) { UpdateSchema(PersistentTypes(assemblies)); }

        /// <summary>
        /// The type's table, with a column for each persistent member; what is missing is made
        /// when the store's AutoCreateOption allows it.
        /// </summary>
        internal DataTable GetTable(Type type) {
            bool canCreate = Store.AutoCreateOption == AutoCreateOption.DatabaseAndSchema || Store.AutoCreateOption == AutoCreateOption.SchemaOnly;
            string tableName = TableName(type);
            DataTable table = Store.Data.Tables[tableName];
            foreach (PersistentMember member in PersistentMember.Of(type)) {
                if (table == null || !table.Columns.Contains(member.ColumnName)) {
                    if (!canCreate) {
                        throw new InvalidOperationException("The schema lacks " + tableName + "." + member.ColumnName + " and may not be changed.");
                    }
                    table = table ?? Store.Data.Tables.Add(tableName);
                    table.Columns.Add(member.ColumnName, member.StorageType);
                }
            }
            return table;
        }

        internal XPBaseObject Load(Type type, DataRow row) {
            XPBaseObject item = (XPBaseObject)Activator.CreateInstance(type, this);
            foreach (PersistentMember member in PersistentMember.Of(type)) {
                member.Load(item, row[member.ColumnName]);
            }
            item.Row = row;
            return item;
        }

        /// <summary>
        /// The first save adds the object's row, giving an XPObject the next key; later saves
        /// update that row.
        /// </summary>
        internal void Save(XPBaseObject item) {
            DataTable table = GetTable(item.GetType());
            if (item.Row == null) {
                XPObject keyed = item as XPObject;
                if (keyed != null && keyed.Oid == 0) { keyed.Oid = table.Rows.Count + 1; }
                item.Row = table.NewRow();
                table.Rows.Add(item.Row);
            }
            foreach (PersistentMember member in PersistentMember.Of(item.GetType())) {
                item.Row[member.ColumnName] = member.Store(item);
            }
        }

        /// <summary>
        /// A class that keeps its members in its parent's table resolves to that table.
        /// </summary>
        private static string TableName(Type type) {
            MapInheritanceAttribute inheritance = type.GetCustomAttribute<MapInheritanceAttribute>();
            if (inheritance != null && inheritance.MapType == MapInheritanceType.ParentTable
                && type.BaseType != typeof(XPObject) && type.BaseType != typeof(XPBaseObject)) {
                return TableName(type.BaseType);
            }
            PersistentAttribute persistent = type.GetCustomAttribute<PersistentAttribute>();
            MapToAttribute mapTo = type.GetCustomAttribute<MapToAttribute>();
            return persistent != null && !string.IsNullOrEmpty(persistent.MapTo) ? persistent.MapTo
                : mapTo != null && !string.IsNullOrEmpty(mapTo.MappingName) ? mapTo.MappingName
                : type.Name;
        }

        private static Type[] PersistentTypes(Assembly[] assemblies) {
            return assemblies.SelectMany(assembly => assembly.GetTypes())
                .Where(type => type.IsSubclassOf(typeof(XPBaseObject)) && !type.IsAbstract && !type.IsGenericTypeDefinition
                               && type.GetCustomAttribute<NonPersistentAttribute>(false) == null)
                .ToArray();
        }
    }

    /// <summary>
    /// A public writable property of a persistent class and its column.
    /// </summary>
    internal class PersistentMember {
        private readonly ValueConverter converter;
        private readonly PropertyInfo property;

        private PersistentMember(PropertyInfo property) {
            this.property = property;
            PersistentAttribute persistent = property.GetCustomAttribute<PersistentAttribute>();
            ColumnName = persistent != null && !string.IsNullOrEmpty(persistent.MapTo) ? persistent.MapTo : property.Name;
            ValueConverterAttribute converterAttribute = property.GetCustomAttribute<ValueConverterAttribute>();
            if (converterAttribute != null) { converter = (ValueConverter)Activator.CreateInstance(converterAttribute.ConverterType); }
            StorageType = converter != null ? converter.StorageType : Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
        }

        public string ColumnName { get; }
        public Type StorageType { get; }

        public static IEnumerable<PersistentMember> Of(Type type) {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(property => property.CanWrite && property.DeclaringType.IsSubclassOf(typeof(XPBaseObject))
                                   && property.GetCustomAttribute<NonPersistentAttribute>() == null)
                .Select(property => new PersistentMember(property));
        }

        public void Load(XPBaseObject item, object stored) {
            object value = stored == DBNull.Value ? null : stored;
            property.SetValue(item, converter != null && value != null ? converter.ConvertFromStorageType(value) : value, null);
        }

        public object Store(XPBaseObject item) {
            object value = property.GetValue(item, null);
            if (converter != null && value != null) { value = converter.ConvertToStorageType(value); }
            return value ?? DBNull.Value;
        }
    }

    /// <summary>
    /// The base classes hold no table of their own.
    /// </summary>
    [NonPersistent]
    public class XPBaseObject : IDisposable {
        public XPBaseObject(Session session) { Session = session; }

        public Session Session { get; }

        internal DataRow Row { get; set; }

        public void Dispose() { }

        public virtual void Save() { Session.Save(this); }

        /// <summary>
        /// Only assigns the field. XPO's SetPropertyValue also compares the old and new values,
        /// raises the change notification and returns whether the value changed.
        /// </summary>
        protected void SetPropertyValue<T>(string propertyName, ref T propertyValueHolder, T newValue) {
            propertyValueHolder = newValue;
        }
    }

    /// <summary>
    /// A persistent object with an integer key, given on its first save.
    /// </summary>
    [NonPersistent]
    public class XPObject : XPBaseObject {
        public XPObject(Session session) : base(session) { }

        [Persistent("OID")]
        public int Oid { get; set; }
    }

    /// <summary>
    /// The objects of a class, read from its table when the collection is made.
    /// </summary>
    public class XPCollection : IDisposable {
        private readonly List<XPBaseObject> items = new List<XPBaseObject>();

        /// <summary>
        /// Rows are read at once in this stub, whereas XPO's XPCollection loads its objects only
        /// when they are first needed.
        /// </summary>
        public XPCollection(Session session, Type objectType) {
            foreach (DataRow row in session.GetTable(objectType).Rows) {
                items.Add(session.Load(objectType, row));
            }
        }

        public int Count { get { return items.Count; } }

        public object this[int index] { get { return items[index]; } }

        public void Dispose() { }
    }

    public class XPCollection<T> : IDisposable where T : XPBaseObject {
        private readonly List<T> items = new List<T>();

        /// <summary>
        /// The session is ignored and the collection starts empty, unlike XPO's
        /// XPCollection&lt;T&gt;, which holds the persisted objects of T from the session.
        /// </summary>
        public XPCollection(Session session) { }

        public void Add(T item) { items.Add(item); }

        public void Dispose() { }
    }
}
