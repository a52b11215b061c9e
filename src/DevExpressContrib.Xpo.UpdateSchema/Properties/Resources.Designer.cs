namespace DevExpressContrib.Xpo.UpdateSchema.Properties
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DevExpressContrib.Xpo.UpdateSchema.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string AttemptingToIgnoreForeignKey
        {
            get
            {
                return ResourceManager.GetString("AttemptingToIgnoreForeignKey", resourceCulture);
            }
        }

        internal static string AttemptingToIgnoreIndex
        {
            get
            {
                return ResourceManager.GetString("AttemptingToIgnoreIndex", resourceCulture);
            }
        }

        internal static string AttemptingToIgnoreTruncatedStrings
        {
            get
            {
                return ResourceManager.GetString("AttemptingToIgnoreTruncatedStrings", resourceCulture);
            }
        }

        internal static string NoProviderSupportForUpdateType
        {
            get
            {
                return ResourceManager.GetString("NoProviderSupportForUpdateType", resourceCulture);
            }
        }

        internal static string RetrievingUpdateItems
        {
            get
            {
                return ResourceManager.GetString("RetrievingUpdateItems", resourceCulture);
            }
        }

        internal static string UpdateComplete
        {
            get
            {
                return ResourceManager.GetString("UpdateComplete", resourceCulture);
            }
        }

        internal static string UpdateItemFailure
        {
            get
            {
                return ResourceManager.GetString("UpdateItemFailure", resourceCulture);
            }
        }

        internal static string UpdateItemInformation
        {
            get
            {
                return ResourceManager.GetString("UpdateItemInformation", resourceCulture);
            }
        }

        internal static string UpdateItemInfoToStringDefault
        {
            get
            {
                return ResourceManager.GetString("UpdateItemInfoToStringDefault", resourceCulture);
            }
        }

        internal static string UpdateItemInfoToStringDeleteColumn
        {
            get
            {
                return ResourceManager.GetString("UpdateItemInfoToStringDeleteColumn", resourceCulture);
            }
        }

        internal static string UpdateItemInfoToStringGrowColumnStringLength
        {
            get
            {
                return ResourceManager.GetString("UpdateItemInfoToStringGrowColumnStringLength", resourceCulture);
            }
        }

        internal static string UpdateItemInfoToStringRenameColumn
        {
            get
            {
                return ResourceManager.GetString("UpdateItemInfoToStringRenameColumn", resourceCulture);
            }
        }

        internal static string UpdateItemInfoToStringShrinkColumnStringLength
        {
            get
            {
                return ResourceManager.GetString("UpdateItemInfoToStringShrinkColumnStringLength", resourceCulture);
            }
        }

        internal static string UpdateItemSuccess
        {
            get
            {
                return ResourceManager.GetString("UpdateItemSuccess", resourceCulture);
            }
        }

        internal static string UpdatesAborted
        {
            get
            {
                return ResourceManager.GetString("UpdatesAborted", resourceCulture);
            }
        }

        internal static string UpdateSchemaVersionFailure
        {
            get
            {
                return ResourceManager.GetString("UpdateSchemaVersionFailure", resourceCulture);
            }
        }

        internal static string UpdateSchemaVersionNotNeeded
        {
            get
            {
                return ResourceManager.GetString("UpdateSchemaVersionNotNeeded", resourceCulture);
            }
        }

        internal static string UpdateSchemaVersionSuccess
        {
            get
            {
                return ResourceManager.GetString("UpdateSchemaVersionSuccess", resourceCulture);
            }
        }

        internal static string UpdateStarted
        {
            get
            {
                return ResourceManager.GetString("UpdateStarted", resourceCulture);
            }
        }

        internal static string UpdateTypeIsNotAllowed
        {
            get
            {
                return ResourceManager.GetString("UpdateTypeIsNotAllowed", resourceCulture);
            }
        }

        internal static string XpoProviderTypeString
        {
            get
            {
                return ResourceManager.GetString("XpoProviderTypeString", resourceCulture);
            }
        }

        internal static string XpoUpdateSchemaComplete
        {
            get
            {
                return ResourceManager.GetString("XpoUpdateSchemaComplete", resourceCulture);
            }
        }

        internal static string XpoUpdateSchemaStarted
        {
            get
            {
                return ResourceManager.GetString("XpoUpdateSchemaStarted", resourceCulture);
            }
        }
    }
}
