/*
 * Tests whether every bit of type is set in list, so None always matches.
 */
namespace DevExpressContrib.Xpo.UpdateSchema.Interface
{
    public static class UpdateSchemaIgnoreConditionsHelper
    {
        public static bool ContainsIgnoreCondition(UpdateSchemaIgnoreConditions list, UpdateSchemaIgnoreConditions type)
        {
            return (list & type) == type;
        }
    }
}
