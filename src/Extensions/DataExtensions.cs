/*
 * Classifies DataColumn types by checking the CLR type's short name against fixed name lists, and
 * copies the current record of an IDataRecord into a list. Each IsType check is a separate lookup,
 * except IsTypeText, which means anything that is not boolean, DateTime or numeric.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Shared.Extensions
{
  public static class DataExtensions
  {
    public static List<string> BooleanTypes = new List<string> { "Boolean" };
    public static List<string> DateTimeTypes = new List<string> { "DateTime" };
    public static List<string> DateTypes = new List<string> { "DateTime", "DateTime2" };
    public static List<string> DecimalTypes = new List<string> { "Single", "Double", "Decimal" };
    public static List<string> IntegerTypes = new List<string> { "SByte", "Byte", "Int16", "UInt16", "Int32", "UInt32", "Int64", "UInt64" };
    /// <summary>
    /// Union of the decimal and integer names, with the decimal names first and no duplicates.
    /// </summary>
    public static List<string> NumberTypes = new List<string>(DecimalTypes.Union(IntegerTypes));

    public static IList<object> GetCurrentRow(this IDataRecord reader)
    {
      // Values come back in field order, one per field, with database nulls left as whatever
      // GetValue returns.
      return Enumerable.Range(0, reader.FieldCount).Select(reader.GetValue).ToList();
    }

    public static bool IsTypeBoolean(this DataColumn column)
    {
      return BooleanTypes.Contains(column.DataType.Name);
    }

    public static bool IsTypeDate(this DataColumn column)
    {
      return DateTypes.Contains(column.DataType.Name);
    }

    public static bool IsTypeDateTime(this DataColumn column)
    {
      return DateTimeTypes.Contains(column.DataType.Name);
    }

    public static bool IsTypeInteger(this DataColumn column)
    {
      return IntegerTypes.Contains(column.DataType.Name);
    }

    public static bool IsTypeNumber(this DataColumn column)
    {
      return NumberTypes.Contains(column.DataType.Name);
    }

    public static bool IsTypeText(this DataColumn column)
    {
      return !column.IsTypeBoolean() && !column.IsTypeDateTime() && !column.IsTypeNumber();
    }

    public static string TitleWithoutGroup(this DataColumn column)
    {
      // Keeps the text after the first '|' only, so "Sales|Total" gives "Total", "A|B|C" gives
      // "B|C", and a name without '|' comes back unchanged.
      return !column.ColumnName.Contains("|") ?
        column.ColumnName :
        column.ColumnName.Substring(column.ColumnName.IndexOf("|") + 1);
    }
  }
}
