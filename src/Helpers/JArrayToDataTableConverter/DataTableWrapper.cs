/*
 * Lets the converter build a DataTable row by row. It keeps a current row, adds a column the first
 * time a name appears, and widens an existing column when a new value needs a broader type.
 * Value-type columns are read back as Nullable<T> before being compared with the incoming type.
 */
using System;
using System.Data;
using System.Linq;

namespace Shared.Helpers.JArrayToDataTableConverter
{
  public class DataTableWrapper : IDataTableWrapper
  {
    public DataTableWrapper(DataTable dataTable)
    {
      DataTable = dataTable;
    }

    private DataRow CurrentRow { get; set; }
    private DataTable DataTable { get; }

    public void AddColumn(string columnName, Type type)
    {
      var refinedType = Nullable.GetUnderlyingType(type) ?? type;
      var dataColumn = new DataColumn(columnName, refinedType) { AllowDBNull = true };

      DataTable.Columns.Add(dataColumn);
    }

    public void AddOrUpdateColumn(string columnName, Type type)
    {
      var column = DataTable.Columns[columnName];

      if (column == null)
      {
        AddColumn(columnName, type);
        return;
      }

      var tableColumnType = GetColumnDataType(column);
      // A result equal to the column's type changes nothing; otherwise the column is rebuilt. For
      // example, Int meeting Guid shares only String, so the column becomes String.
      var updatedType = TypeConversions.GetLowestCommonLosslessConvertibleType(type, tableColumnType);

      if (updatedType == tableColumnType)
      {
        return;
      }

      DataColumnReplacer.ReplaceColumn(DataTable, column, updatedType);
    }

    public void AddValueToCurrentRow(string columnName, object value)
    {
      // null is stored as DBNull.Value, which is how a DataRow marks a missing value.
      CurrentRow[columnName] = value ?? DBNull.Value;
    }

    public void ChangeObjectColumnsToString()
    {
      // The column list is copied first because AddOrUpdateColumn replaces columns while the loop
      // runs.
      foreach (var column in Enumerable.Range(0, DataTable.Columns.Count).Select(i => DataTable.Columns[i]).ToList().Where(c => c.DataType == ClrTypes.Object).ToList())
      {
        AddOrUpdateColumn(column.ColumnName, ClrTypes.String);
      }
    }

    public void StartNewRow()
    {
      CurrentRow = DataTable.NewRow();
      // The row joins the table at once, so a column replaced later also copies this row's values.
      DataTable.Rows.Add(CurrentRow);
    }

    private static Type GetColumnDataType(DataColumn column)
    {
      var underlyingType = column.DataType;

      return !underlyingType.IsValueType
        ? underlyingType
        : typeof(Nullable<>).MakeGenericType(underlyingType);
    }
  }
}
