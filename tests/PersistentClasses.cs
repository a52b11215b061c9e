using System;
using DevExpress.Xpo;

namespace DevExpressContrib.Tests {
    public class SchemaVersionRecord : XPObject {
        public SchemaVersionRecord(Session session) : base(session) { }
        public int Version { get; set; }
        public DateTime Updated { get; set; }
    }

    public class OwnTableItem : XPObject {
        public OwnTableItem(Session session) : base(session) { }
        public string Name { get; set; }
    }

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
