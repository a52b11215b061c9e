using System;
using System.Collections.Generic;
using System.Reflection;
using DevExpress.Xpo;
using DevExpressContrib.Core;
using DevExpressContrib.Xpo.UpdateSchema.Interface;

namespace DevExpressContrib.Xpo.UpdateSchema
{

    /// <summary>
    /// Utility class used for dealing with updating schemas
    /// </summary>
    public static class UpdateSchemaHelper
    {
        /// <summary>
        /// Retrieves information about the tables used by the Xpo classes in the passed 
        /// in assemblies.
        /// </summary>
        /// <param name="assemblies">The assemblies whose classes you would like table information about</param>
        public static List<string> TableNames(Assembly[] assemblies)
        {
            // Duplicates are kept. Subclasses that map into a base table return the base's name
            // again.
            List<string> retList = new List<string>();

            foreach (Assembly assembly in assemblies)
            {
                Type[] types = assembly.GetTypes();
                foreach (Type type in types)
                {
                    // Only XPBaseObject subclasses are considered, and types whose table name is
                    // null or empty are skipped.
                    if (type.IsSubclassOf(typeof(XPBaseObject)))
                    {
                        string tableName = UpdateItemManager.GetTableName(type);
                        if (!string.IsNullOrEmpty(tableName))
                        {
                            retList.Add(tableName);
                        }
                    }
                }
            }
            return retList;
        }
    }
}
