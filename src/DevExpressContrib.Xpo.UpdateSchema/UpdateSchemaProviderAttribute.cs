using System;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Exceptions;
using DevExpressContrib.Xpo.UpdateSchema.Interface;

namespace DevExpressContrib.Xpo.UpdateSchema
{
    /// <summary>
    /// Allows for a specific <see cref="IUpdateSchemaProvider"/> to be used based on the specified XPO provider type. The <see cref="IUpdateSchemaProvider"/>s are discovered via this attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class UpdateSchemaProviderAttribute : System.Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateSchemaProviderAttribute"/> class.
        /// </summary>
        /// <param name="xpoProviderTypeString">The XPO provider type string that the <see cref="IUpdateSchemaProvider"/> is for.</param>
        public UpdateSchemaProviderAttribute(string xpoProviderTypeString)
        {
            // The value is stored exactly as given. The register upper-cases it when building its
            // lookup, so casing here does not matter there, but a null value would make that step
            // throw.
            XpoProviderTypeString = xpoProviderTypeString;
        }

        /// <summary>
        /// Gets or sets the XPO provider type string that the <see cref="IUpdateSchemaProvider"/> is for.
        /// </summary>
        public string XpoProviderTypeString { get; set; }
    }
}
