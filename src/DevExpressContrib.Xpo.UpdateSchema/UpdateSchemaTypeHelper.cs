namespace DevExpressContrib.Xpo.UpdateSchema
{
    /// <summary>
    /// Every UpdateSchemaType has its own bit, so a list contains a type only when that bit is set.
    /// </summary>
    public static class UpdateSchemaTypeHelper
    {
        /// <summary>
        /// Determines whether the specified list contains type.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <param name="type">The type.</param>
        /// <returns>
        /// 	<c>true</c> if the specified list contains type; otherwise, <c>false</c>.
        /// </returns>
        public static bool ContainsUpdateSchemaType(UpdateSchemaType list, UpdateSchemaType type)
        {
            // LinqToXpo may eventually work here, but as of now, since the enum is defined as a flag, this became the easiest solution.
            return (list & type) == type;
        }
    }
}
