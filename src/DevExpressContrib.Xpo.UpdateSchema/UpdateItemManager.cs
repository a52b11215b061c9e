/*
 * Scans XPO persistent classes by reflection and appends to a caller-supplied list the schema
 * changes needed to bring their tables in line with the class metadata. For each XPBaseObject
 * subclass it resolves a table name, walking up to a base class when the class has no table of its
 * own. It then adds delete items from class attributes and checks each public property and field
 * kept in that table. String columns whose stored size differs from the declared size become grow
 * or shrink items, and rename attributes become rename items. The database is read only through
 * the provider's ColumnIsString and GetStringColumnSize, and the list, logger and services helper
 * given at construction are shared by every call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpressContrib.Core;
using DevExpressContrib.Core.Interface;
using DevExpressContrib.Xpo.UpdateSchema.Interface;

namespace DevExpressContrib.Xpo.UpdateSchema
{
    /// <summary>
    /// Gathers and manages <see cref="UpdateItemInfo"/>.
    /// </summary>
    internal class UpdateItemManager
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateItemManager"/> class.
        /// </summary>
        /// <param name="updateItems">The update items list.</param>
        /// <param name="updateSchemaLogger">The update schema logger.</param>
        /// <param name="servicesHelper">The services helper.</param>
        /// <exception cref="InvalidOperationException">Thrown if the update items list or the services helper is <c>null</c>.</exception>
        internal UpdateItemManager(List<UpdateItemInfo> updateItems, UpdateSchemaLogger updateSchemaLogger, IServicesHelper servicesHelper)
        {
            GuardAgainst.ArgumentIsNull(updateItems, nameof(updateItems));
            GuardAgainst.ArgumentIsNull(servicesHelper, nameof(servicesHelper));

            this.servicesHelper = servicesHelper;
            this.updateSchemaLogger = updateSchemaLogger;
            // The list is kept by reference, so items added later also appear in the caller's
            // list.
            this.updateItems = updateItems;
        }

        private IServicesHelper servicesHelper;
        private List<UpdateItemInfo> updateItems;
        private UpdateSchemaLogger updateSchemaLogger;

        private static System.Attribute GetAttribute(MemberInfo member, Type attributeType)
        {
            // Only the first match is returned; null means the attribute is absent, and callers
            // test for it before reading it.
            object[] attributes = member.GetCustomAttributes(attributeType, true);
            if (attributes.Length >= 1)
            {
                return (System.Attribute)attributes[0];
            }
            return null;
        }

        private static System.Attribute GetAttribute(Type type, Type attributeType)
        {
            // Base classes are searched too, as far as each attribute type's own inheritance
            // setting allows.
            object[] attributes = type.GetCustomAttributes(attributeType, true);
            if (attributes.Length >= 1)
            {
                return (System.Attribute)attributes[0];
            }
            return null;
        }

        private string GetColumnName(MemberInfo member)
        {
            // Example: a property Name marked [Persistent("CustName")] maps to CustName, an
            // unmarked one maps to Name, and one marked NonPersistent yields null, which later
            // skips the size check.
            if (IsPersistent(member))
            {
                PersistentAttribute attrPersistentMap = (PersistentAttribute)GetAttribute(member, typeof(PersistentAttribute));
                if (attrPersistentMap != null && !string.IsNullOrEmpty(attrPersistentMap.MapTo))
                {
                    return attrPersistentMap.MapTo;
                }
                else
                {
                    return member.Name;
                }
            }
            return null;
        }

        private Type GetPropertyType(MemberInfo memberItem)
        {
            if (memberItem.MemberType == MemberTypes.Property)
            {
                // PropertyType or FieldType is read by reflection from the member's runtime class,
                // so callers must pass only properties or fields; any other member kind throws.
                return (Type)memberItem.GetType().GetProperty("PropertyType").GetValue(memberItem, null);
            }
            else if (memberItem.MemberType == MemberTypes.Field)
            {
                return (Type)memberItem.GetType().GetProperty("FieldType").GetValue(memberItem, null);
            }
            else
            {
                throw new InvalidOperationException("Invalid member type. Must be either a Field or Property.");
            }
        }

        private static MapInheritanceType GetTableMapType(Type type)
        {
            MapInheritanceAttribute attrMapInheritance = (MapInheritanceAttribute)GetAttribute(type, typeof(MapInheritanceAttribute));
            if (attrMapInheritance != null)
            {
                return attrMapInheritance.MapType;
            }
            // A class without a MapInheritance attribute is treated as having its own table.
            return MapInheritanceType.OwnTable;
        }

        /// <summary>
        /// A member declared by a persistent base class is kept in that class's table, so only
        /// members of the type itself and of its non-persistent bases belong to the type's table.
        /// </summary>
        private static bool IsInTableOf(Type type, MemberInfo member)
        {
            // Example: for C : B : A with the member declared on A, the loop tests B and then A;
            // if either lacks its own NonPersistent attribute, the member is excluded. A member
            // declared on C skips the loop and is included.
            for (Type derivedType = type; derivedType != member.DeclaringType; derivedType = derivedType.BaseType)
            {
                if (IsPersistent(derivedType.BaseType))
                {
                    return false;
                }
            }
            return true;
        }

        private static bool IsPersistent(MemberInfo member)
        {
            NonPersistentAttribute attrNonPersistent = (NonPersistentAttribute)GetAttribute(member, typeof(NonPersistentAttribute));
            return attrNonPersistent == null;
        }

        private static bool IsPersistent(Type type)
        {
            // Inherit is false here, so only a NonPersistent attribute placed directly on this
            // class counts; a subclass of a non-persistent class is persistent unless it is marked
            // itself.
            object[] attributes = type.GetCustomAttributes(typeof(NonPersistentAttribute), false);
            return attributes.Length == 0;
        }

        private void RetrieveUpdateItems(IUpdateSchemaProvider updateSchemaProvider, MemberInfo[] memberInfoItems, string tableName)
        {
            foreach (MemberInfo memberItem in memberInfoItems)
            {
                string columnName = GetColumnName(memberItem);
                // A persistent column is checked if either the member is a string or the provider
                // reports the stored column as text. This also catches non-string members kept in
                // text columns.
                if (columnName != null && (GetPropertyType(memberItem) == typeof(string) || updateSchemaProvider.ColumnIsString(tableName, columnName)))
                {
                    int currentLength = updateSchemaProvider.GetStringColumnSize(tableName, columnName);
                    SizeAttribute attrColumnSize = (SizeAttribute)GetAttribute(memberItem, typeof(SizeAttribute));
                    int columnLength = attrColumnSize == null ? 100 : attrColumnSize.Size;
                    // Example: a stored size of 50 against [Size(200)] gives a grow item. A stored
                    // 255 with no Size attribute is compared with the default of 100 and gives a
                    // shrink item. Equal sizes add nothing.
                    if (currentLength != columnLength)
                    {
                        UpdateSchemaType updateType = currentLength < columnLength ? UpdateSchemaType.GrowColumnStringLength : UpdateSchemaType.ShrinkColumnStringLength;
                        // A ResizeOptions attribute passes its IgnoreConditions into the item;
                        // without one, the overload without conditions is used.
                        ResizeOptionsAttribute attrResizeOptions = (ResizeOptionsAttribute)GetAttribute(memberItem, typeof(ResizeOptionsAttribute));
                        if (attrResizeOptions == null)
                        {
                            updateItems.Add(new UpdateItemInfo(updateType, tableName, columnName, columnLength, servicesHelper));
                        }
                        else
                        {
                            updateItems.Add(new UpdateItemInfo(updateType, tableName, columnName, columnLength, attrResizeOptions.IgnoreConditions, servicesHelper));
                        }

                    }
                }

                // Rename attributes are read for every member, apart from the string check above.
                // Each one adds an item that pairs OldColumnName with the column name resolved for
                // this member.
                object[] renameColumnAttributes = memberItem.GetCustomAttributes(typeof(RenameColumnAttribute), true);

                foreach (RenameColumnAttribute renameColumnAttribute in renameColumnAttributes)
                {
                    updateItems.Add(new UpdateItemInfo(UpdateSchemaType.RenameColumn, tableName, columnName, renameColumnAttribute.OldColumnName, renameColumnAttribute.IgnoreConditions, servicesHelper));
                }
            }
        }

        internal static string GetTableName(Type type)
        {
            // Example: a persistent own-table class Order with no attributes gives "Order". A
            // class mapped into its parent's table, or marked NonPersistent, defers to its base
            // class. Persistent's MapTo takes precedence over MapTo's MappingName.
            if (IsPersistent(type))
            {
                if (GetTableMapType(type) == MapInheritanceType.OwnTable)
                {
                    MapToAttribute attrMapTo = (MapToAttribute)GetAttribute(type, typeof(MapToAttribute));
                    PersistentAttribute attrPersistentMap = (PersistentAttribute)GetAttribute(type, typeof(PersistentAttribute));
                    if (attrPersistentMap != null && !string.IsNullOrEmpty(attrPersistentMap.MapTo))
                    {
                        return attrPersistentMap.MapTo;
                    }
                    else if (attrMapTo != null && !string.IsNullOrEmpty(attrMapTo.MappingName))
                    {
                        return attrMapTo.MappingName;
                    }
                    else
                    {
                        return type.Name;
                    }
                }
            }
            // The walk stops once the base is XPBaseObject itself and returns null, so a chain
            // with no persistent own-table class has no table and callers skip it.
            if (type.BaseType != typeof(XPBaseObject))
            {
                return GetTableName(type.BaseType);
            }
            return null;
        }

        internal bool RetrieveUpdateItems(Assembly[] assemblies, IUpdateSchemaProvider updateSchemaProvider)
        {
            // True only if every per-assembly scan returns true; a false result does not stop the
            // remaining assemblies from being scanned.
            bool retrievedAll = true;
            foreach (Assembly assembly in assemblies)
            {
                Type[] types = assembly.GetTypes();
                if (!RetrieveUpdateItems(types, updateSchemaProvider))
                {
                    retrievedAll = false;
                }
            }
            return retrievedAll;
        }

        internal bool RetrieveUpdateItems(Type[] types, IUpdateSchemaProvider updateSchemaProvider)
        {
            bool retrievedAll = true;

            foreach (Type type in types)
            {
                // Classes whose table name does not resolve are skipped entirely, including their
                // delete attributes.
                if (type.IsSubclassOf(typeof(XPBaseObject)))
                {
                    string tableName = GetTableName(type);
                    if (!string.IsNullOrEmpty(tableName))
                    {
                        // Each delete attribute found on the class, or inherited where the
                        // attribute type allows it, adds one delete item against the table
                        // resolved for this class.
                        object[] deleteColumnAttributes = type.GetCustomAttributes(typeof(DeleteColumnAttribute), true);

                        foreach (DeleteColumnAttribute deleteColumnAttribute in deleteColumnAttributes)
                        {
                            updateItems.Add(new UpdateItemInfo(UpdateSchemaType.DeleteColumn, tableName, deleteColumnAttribute.ColumnNameToDelete, deleteColumnAttribute.IgnoreConditions, servicesHelper));
                        }

                        // Only public properties and fields are scanned, including those inherited
                        // from non-persistent bases.
                        PropertyInfo[] memberInfoItems = Array.FindAll(type.GetProperties(), member => IsInTableOf(type, member));
                        RetrieveUpdateItems(updateSchemaProvider, memberInfoItems, tableName);
                        FieldInfo[] fieldsInfoItems = Array.FindAll(type.GetFields(), member => IsInTableOf(type, member));
                        RetrieveUpdateItems(updateSchemaProvider, fieldsInfoItems, tableName);
                    }
                }
            }

            // Every item now in the shared list is logged, not only those found in this call, so
            // items from earlier calls are logged again.
            foreach (UpdateItemInfo updateItem in updateItems)
            {
                updateSchemaLogger.Log(String.Format(servicesHelper.GetString("UpdateItemInformation"), updateItem.ToString()));
            }

            return retrievedAll;
        }
    }
}
