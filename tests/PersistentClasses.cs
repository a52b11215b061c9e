/*
 * XPO persistent classes for the schema tests. SchemaVersionRecord holds the version row that
 * TestSchemaVersion reads and writes. The other classes each carry one mapping feature: a derived
 * class with its own table, a sized column, a non-persistent property, a renamed column,
 * parent-table inheritance, MapTo and Persistent table names, and a non-persistent class.
 */
using System;
using DevExpress.Xpo;
using DevExpressContrib.Xpo.UpdateSchema.Interface;

namespace DevExpressContrib.Tests {
    public class SchemaVersionRecord : XPObject {
        public SchemaVersionRecord(Session session) : base(session) { }
        /// <summary>
        /// This property and Updated must keep the names that TestSchemaVersion returns as
        /// VersionPropertyName and DateVersionUpdatedPropertyName.
        /// </summary>
        public int Version { get; set; }
        public DateTime Updated { get; set; }
    }

    public class OwnTableItem : XPObject {
        public OwnTableItem(Session session) : base(session) { }
        public string Name { get; set; }
    }

    public class SubItem : OwnTableItem {
        public SubItem(Session session) : base(session) { }
        [Size(20)]
        public string Code { get; set; }
        [NonPersistent]
        public string Display { get { return Code; } }
    }

    public class RenamedItem : XPObject {
        public RenamedItem(Session session) : base(session) { }
        /// <summary>
        /// RenameColumn is this project's attribute, from the UpdateSchema.Interface namespace, not
        /// one of XPO's.
        /// </summary>
        [RenameColumn("FullName")]
        public string Name { get; set; }
    }

    /// <summary>
    /// With ParentTable, XPO stores this class's members in the table of OwnTableItem rather than
    /// in a table of its own.
    /// </summary>
    [MapInheritance(MapInheritanceType.ParentTable)]
    public class ParentTableItem : OwnTableItem {
        public ParentTableItem(Session session) : base(session) { }
    }

    [MapTo("MappedItems")]
    public class MapToItem : XPObject {
        public MapToItem(Session session) : base(session) { }
    }

    [Persistent("PersistentItems")]
    public class PersistentItem : XPObject {
        public PersistentItem(Session session) : base(session) { }
    }

    [NonPersistent]
    public class NonPersistentItem : XPObject {
        public NonPersistentItem(Session session) : base(session) { }
    }
}
