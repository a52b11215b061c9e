/*
 * Builds a map from upper-cased XPO provider type strings to the classes marked with
 * UpdateSchemaProviderAttribute. Caller-supplied assemblies are scanned first, then this library's
 * assembly, then a providers assembly found by name among those already loaded. A key already in
 * the dictionary is never replaced, so entries the caller added beforehand and types from earlier
 * assemblies win.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DevExpress.Xpo.Exceptions;
using DevExpressContrib.Core;
using DevExpressContrib.Core.Interface;
using DevExpressContrib.Xpo.UpdateSchema.Interface;

namespace DevExpressContrib.Xpo.UpdateSchema
{
    /// <summary>
    /// Provides a register for <see cref="UpdateSchemaProviderAttribute"/> by XPO provider type string.
    /// </summary>
    public static class UpdateSchemaProviderRegister
    {
        /// <summary>
        /// Gets the available providers.
        /// </summary>
        /// <param name="availableProviders">The available providers.</param>
        public static void GetAvailableProviders(Dictionary<string, Type> availableProviders)
        {               
            // With an empty list, only this library and the already-loaded providers assembly are
            // scanned.
            List<Assembly> additionalAssemblies = new List<Assembly>();
            GetAvailableProviders(availableProviders, additionalAssemblies);
        }

        /// <summary>
        /// Gets the available providers.
        /// </summary>
        /// <param name="availableProviders">The available providers.</param>
        /// <param name="additionalAssemblies">The additional assemblies.</param>
        public static void GetAvailableProviders(Dictionary<string, Type> availableProviders, List<Assembly> additionalAssemblies)
        {
            GuardAgainst.ArgumentIsNull(availableProviders, nameof(availableProviders));            
            GuardAgainst.ArgumentIsNull(additionalAssemblies, nameof(additionalAssemblies));

            // The list is copied so the caller's list stays unchanged; its assemblies come first
            // and so win any key clash.
            List<Assembly> assembliesFromUpdateSchema = new List<Assembly>(additionalAssemblies);
           
            assembliesFromUpdateSchema.Add(System.Reflection.Assembly.GetExecutingAssembly());

            // The search covers only assemblies already loaded in the current AppDomain; nothing
            // is loaded here, so an unloaded providers assembly contributes nothing.
            Assembly updateSchemaProvidersAssembly = GetAssemblyFromName("DevExpressContrib.Xpo.UpdateSchema.Providers");
            if (updateSchemaProvidersAssembly != null && !assembliesFromUpdateSchema.Contains(updateSchemaProvidersAssembly))
            {
                assembliesFromUpdateSchema.Add(updateSchemaProvidersAssembly);
            }

            foreach (Assembly assembly in assembliesFromUpdateSchema)
            {
                Type[] types = assembly.GetTypes();
                
                foreach (Type type in types)
                {
                    // Inherit is false, so a subclass of a registered provider is not registered
                    // unless it carries the attribute itself.
                    object[] updateSchemaProviderAttributes = type.GetCustomAttributes(typeof(UpdateSchemaProviderAttribute), false);

                    if (updateSchemaProviderAttributes.Length > 0)
                    {
                        // Example: a provider marked "MSSqlServer" is stored under "MSSQLSERVER",
                        // and a later type marked "mssqlserver" maps to the same key and is
                        // ignored.
                        string xpoTypeString = (updateSchemaProviderAttributes[0] as UpdateSchemaProviderAttribute).XpoProviderTypeString.ToUpper();
                        if (availableProviders.ContainsKey(xpoTypeString) == false)
                        {
                            availableProviders.Add(xpoTypeString, type);
                        }
                    }
                }                
            }            
        }
        
        private static Assembly GetAssemblyFromName(string assemblyName)
        {
            Assembly retAssembly = null;

            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // This is a prefix match on the full name, returning the first loaded assembly
                // that begins with the text, or null when none does.
                if (assembly.FullName.StartsWith(assemblyName))
                {
                    retAssembly = assembly;
                    break;
                }
            }

            return retAssembly;
        }
        
    }
}
