/*
 * Changes a column's type by saving its values, swapping in a new column with the same name,
 * namespace and position, and writing the values back. A nullable target type is stored as its
 * underlying type with nulls allowed. When converting to string, each value is formatted inside
 * the standard culture context, and DBNull stays DBNull.
 */
using System;
using System.Data;
using System.Linq;

namespace Shared.Helpers.JArrayToDataTableConverter
{
  public static class DataColumnReplacer
  {
    public static DataColumn CopyColumn(DataColumn column, Type newType)
    {
      var hasNullable = Nullable.GetUnderlyingType(newType) != null;
      var underlyingType = Nullable.GetUnderlyingType(newType) ?? newType;

      return new DataColumn(column.ColumnName, underlyingType)
      {
        AllowDBNull = hasNullable || !newType.IsValueType,
        Namespace = column.Namespace,
      };
    }

    public static void ReplaceColumn(DataTable dataTable, DataColumn column, Type newType)
    {
      // Values have to be captured before the column is removed, because removing it discards its
      // data.
      var colValues = Enumerable.Range(0, dataTable.Rows.Count)
        .Select(i => dataTable.Rows[i])
        .Select(r => r[column])
        .ToList();

      var newColumn = CopyColumn(column, newType);
      var ordinal = column.Ordinal;

      dataTable.Columns.Remove(column);
      dataTable.Columns.Add(newColumn);
      // Add appends the column at the end, so SetOrdinal moves it back to its old position.
      newColumn.SetOrdinal(ordinal);

      object ValueToStringOrDBNull(object obj)
      {
        return obj == DBNull.Value ? DBNull.Value : obj.ToString();
      }

      if (newType == typeof(string))
      {
        using (var dorlavexCultureContext = CultureContext.AsDorlavexStandardCulture())
        {
          for (var i = 0; i < dataTable.Rows.Count; i++)
          {
            dataTable.Rows[i][newColumn] = ValueToStringOrDBNull(colValues[i]);
          }
        }
      }
      else
      {
        for (var i = 0; i < dataTable.Rows.Count; i++)
        {
          dataTable.Rows[i][newColumn] = colValues[i];
        }
      }
    }
  }
}
