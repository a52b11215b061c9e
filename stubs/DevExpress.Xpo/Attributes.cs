// Stand-in for the persistence attributes and the value converter of DevExpress XPO (DevExpress.Xpo,
// DevExpress.Xpo.Metadata): only the members that this library reads.
using System;

namespace DevExpress.Xpo {
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class SizeAttribute : Attribute {
        public SizeAttribute(int size) { Size = size; }
        public int Size { get; }
    }

    /// <summary>
    /// On a class or member: MapTo names its table or column.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = false)]
    public sealed class PersistentAttribute : Attribute {
        public PersistentAttribute() { }
        public PersistentAttribute(string mapTo) { MapTo = mapTo; }
        public string MapTo { get; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class NonPersistentAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = false)]
    public sealed class MapToAttribute : Attribute {
        public MapToAttribute(string mappingName) { MappingName = mappingName; }
        public string MappingName { get; }
    }

    public enum MapInheritanceType { ParentTable, OwnTable }

    /// <summary>
    /// ParentTable keeps a class's members in the table of its base class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class MapInheritanceAttribute : Attribute {
        public MapInheritanceAttribute(MapInheritanceType mapType) { MapType = mapType; }
        public MapInheritanceType MapType { get; }
    }

    /// <summary>
    /// Names the ValueConverter that turns a member's value into its stored form and back.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ValueConverterAttribute : Attribute {
        public ValueConverterAttribute(Type converterType) { ConverterType = converterType; }
        public Type ConverterType { get; }
    }
}

namespace DevExpress.Xpo.Metadata {
    public abstract class ValueConverter {
        public abstract Type StorageType { get; }
        public abstract object ConvertFromStorageType(object value);
        public abstract object ConvertToStorageType(object value);
    }
}
