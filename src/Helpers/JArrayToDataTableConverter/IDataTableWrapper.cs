/*
 * The column and row operations a converter needs to build a table, so a table can be filled
 * through this wrapper.
 */
using System;

namespace Shared.Helpers.JArrayToDataTableConverter
{
  public interface IDataTableWrapper
  {
    void AddColumn(string columnName, Type type);
    void AddOrUpdateColumn(string columnName, Type type);
    void AddValueToCurrentRow(string columnName, object value);
    void ChangeObjectColumnsToString();
    void StartNewRow();
  }
}
