using System;
using DevExpressContrib.Xpo.UpdateSchema.Interface;
using DevExpressContrib.Core.Interface;

namespace DevExpressContrib.Xpo.UpdateSchema
{
    /// <summary>
    /// Base <see cref="IUpdateSchemaProvider"/> that provides basic <see cref="UpdateSchemaType"/> support for the 
    /// the <see cref="SupportsUpdateSchemaType(UpdateSchemaType)"/> method.
    /// </summary>
    public class BaseUpdateSchemaProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseUpdateSchemaProvider"/> class.
        /// </summary>
        /// <param name="servicesHelper">The services helper.</param>
        public BaseUpdateSchemaProvider(IServicesHelper servicesHelper)
        {
            // Stored without a null check; uses later depend on the caller supplying a value.
            ServicesHelper = servicesHelper;
        }

        /// <summary>
        /// The default supported update schema types.
        /// </summary>
        protected UpdateSchemaType DefaultSupportedUpdateSchemaTypes = UpdateSchemaType.GrowColumnStringLength | UpdateSchemaType.RenameColumn
                             | UpdateSchemaType.DeleteColumn | UpdateSchemaType.ShrinkColumnStringLength;
        /// <summary>
        /// Gets or sets the services helper.
        /// </summary>
        /// <value>The services helper.</value>
        protected IServicesHelper ServicesHelper { get; set; }

        /// <summary>
        /// Gets the connection string.
        /// </summary>
        /// <value>The connection string.</value>
        public string ConnectionString { get; protected set; }
        
        /// <summary>
        /// Gets or sets the update schema logger.
        /// </summary>
        /// <value>The update schema logger.</value>
        public UpdateSchemaLogger UpdateSchemaLogger { get; set; }

        /// <summary>
        /// Determines whether the specified <see cref="UpdateSchemaType"/> is supported.
        /// </summary>
        /// <remarks>By default, UpdateSchemaType.GrowColumnStringLength, UpdateSchemaType.RenameColumn, UpdateSchemaType.DeleteColumn and UpdateSchemaType.ShrinkColumnStringLength are supported.</remarks>
        /// <param name="updateSchemaType">Type of the update schema.</param>
        /// <returns>
        /// 	<c>true</c> if the specified update schema type is supported; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool SupportsUpdateSchemaType(UpdateSchemaType updateSchemaType)
        {
            // The result depends on this field, so a subclass can change what is supported by
            // assigning it rather than overriding.
            return UpdateSchemaTypeHelper.ContainsUpdateSchemaType(DefaultSupportedUpdateSchemaTypes, updateSchemaType);
        }
    }
}
