/*
 * Two fixed lists of type names, one numeric and one for dates.
 */
namespace Shared.Helpers
{
	public static class DbDataTypeCategories
	{
		public static readonly string[] NUMBER_TYPES = new[] { "Double", "Decimal", "Int16", "Int32", "Int64" };
		public static readonly string[] DATE_TYPES = new[] { "Date", "DateTime", "DateTime2" };
	}
}
