namespace DevExpressContrib.Xpo.UpdateSchema.Interface
{
    using System;

    /// <summary>
    /// Flags: combine values with |; All (7) is ForeignKey | Index | TruncateString.
    /// </summary>
    [Flags]
    public enum UpdateSchemaIgnoreConditions
    {
        None = 0,
        ForeignKey = 1,
        Index = 2,
        TruncateString = 4,
        All = 7
    }

    public enum UpdateSchemaLogLevel
    {
        /// <summary>
        /// Level 4
        /// </summary>
        Fatal = 4,

        /// <summary>
        /// Level 3
        /// </summary>
        Error = 3,

        /// <summary>
        /// Level 2
        /// </summary>
        Warning = 2,

        /// <summary>
        /// Level 1
        /// </summary>
        Information = 1
    }
}
