/*
 * Picks which top-level domain list the email address check accepts.
 */
namespace DevExpressContrib.Core {
    public enum TopLevelDomains {
        Generic, 
        Sponsored,
        /// <summary>
        /// Any value other than Generic or Sponsored gives both lists combined.
        /// </summary>
        All
    }
}
