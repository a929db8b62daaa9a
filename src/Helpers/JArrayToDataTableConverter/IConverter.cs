/*
 * Contract for filling a DataTable from a JArray, either directly or through an IDataTableWrapper.
 * Its settings choose how nested arrays and objects become columns, and it holds two delimiter
 * strings.
 */
using System.Data;
using Dorlavex.SharedModels.CustomActions;
using Newtonsoft.Json.Linq;

namespace Shared.Helpers.JArrayToDataTableConverter
{
  public interface IConverter
  {
    ArrayValueHandling ArrayValueHandling { get; set; }
    ObjectValueHandling ObjectValueHandling { get; set; }
    string ArrayValueHandlingDelimiter { get; set; }
    string ColumnNameDelimiter { get; set; }

    void Fill(JArray jArray, DataTable dataTable);
    void Fill(JArray jArray, IDataTableWrapper dataTable);
  }
}
