/*
 * Fills a DataTable from a JSON array of objects, one row per object, and adds columns as new
 * property paths appear. ProcessToken sends arrays, scalar values and nested objects to their
 * handlers, and nested names are joined with ColumnNameDelimiter. Each scalar first widens its
 * column's type through the wrapper and is then stored. ArrayValueHandling and ObjectValueHandling
 * decide whether nested arrays and objects are expanded, joined, serialized or dropped.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Dorlavex.SharedModels.CustomActions;
using System;
using System.Data;
using System.Linq;

namespace Shared.Helpers.JArrayToDataTableConverter
{
  public class Converter : IConverter
  {
    public ArrayValueHandling ArrayValueHandling { get; set; }
    public ObjectValueHandling ObjectValueHandling { get; set; }

    public string ArrayValueHandlingDelimiter { get; set; } = ";";
    public string ColumnNameDelimiter { get; set; } = "_";
    private IDataTableWrapper DataTable { get; set; }

    public void Fill(JArray jArray, DataTable dataTable) => 
      Fill(jArray, new DataTableWrapper(dataTable));

    public void Fill(JArray jArray, IDataTableWrapper dataTable)
    {
      DataTable = dataTable;

      // Checked before any row is added, so an array that mixes objects with other token kinds
      // leaves the table untouched.
      if (jArray.Any(jToken => !(jToken is JObject)))
      {
        throw new ArgumentException("Only array of objects is supported", nameof(jArray));
      }

      using (var dorlavexCultureContext = CultureContext.AsDorlavexStandardCulture())
      {
        foreach (JObject jObject in jArray)
        {
          DataTable.StartNewRow();
          ProcessObject(jObject);
        }
      }

      // Columns still typed Object have only ever received null or undefined values, and they
      // become string columns here.
      DataTable.ChangeObjectColumnsToString();
    }

    private static object GetValue(JValue jValue)
    {
      var type = JTokenTypeToClrType.GetClrType(jValue);
      var value = jValue.Value;

      if (type == ClrTypes.DateTime && value as DateTime? == DateTime.MinValue)
      {
        // Date of 1/1/1 is returned for empty upload data
        value = null;
      }

      return value;
    }
    private string DelimiterSeparateValues(JArray jArray)
    {
      return string.Join(ArrayValueHandlingDelimiter, jArray.Values());
    }

    private string GetArrayValueColumnName(int index, string parentColumnName)
    {
      // Arrays are numbered from 1: element 0 under "tags" gives "tags_1", and property "city"
      // under "address" gives "address_city".
      return (parentColumnName == null ? "" : parentColumnName + ColumnNameDelimiter) + (index + 1);
    }

    private string GetPropertyColumnName(JProperty property, string parentColumnName)
    {
      return (parentColumnName == null ? "" : parentColumnName + ColumnNameDelimiter) + property.Name;
    }

    private void ProcessArray(JArray jArray, string parentColumnName)
    {
      switch (ArrayValueHandling)
      {
        case ArrayValueHandling.Index:
          // Each element gets its own numbered column, and elements that are arrays or objects are
          // processed again under that name.
          foreach ((int index, JToken value) in jArray.Select((JToken value, int index) => (index, value)))
          {
            ProcessToken(value, GetArrayValueColumnName(index, parentColumnName));
          }
          break;

        case ArrayValueHandling.Ignore:
          break;

        case ArrayValueHandling.SemicolonSeparate:
          // Joins the elements into one string stored under the parent's column, so [1,2] becomes
          // "1;2" with the default delimiter.
          ProcessToken(new JValue(DelimiterSeparateValues(jArray)), parentColumnName);
          break;

        case ArrayValueHandling.SerializeToJson:
          ProcessToken(new JValue(jArray?.ToString(Formatting.Indented)), parentColumnName);
          break;
      }
    }

    private void ProcessObject(JObject jObject, string parentColumnName = null)
    {
      // Only the top-level call passes a null parent, so row objects are always flattened. Nested
      // objects follow ObjectValueHandling, and any value other than Flatten or SerializeToJson
      // drops them.
      if (parentColumnName != null)
      {
        switch(ObjectValueHandling)
        {
          case ObjectValueHandling.Flatten:
            break;

          case ObjectValueHandling.SerializeToJson:
            ProcessToken(new JValue(jObject?.ToString(Formatting.Indented)), parentColumnName);
            return;

          default:
            return;
        }
      }

      foreach (JProperty property in jObject.Properties())
      {
        ProcessToken(property.Value, GetPropertyColumnName(property, parentColumnName));
      }
    }

    private void ProcessToken(JToken jToken, string columnName)
    {
      switch (jToken)
      {
        case JArray jArray:
          ProcessArray(jArray, columnName);
          break;

        case JValue jValue:
          ProcessValue(jValue, columnName);
          break;

        case JObject jObject:
          ProcessObject(jObject, columnName);
          break;
      }
    }

    private void ProcessValue(JValue jValue, string columnName)
    {
      // The column type is widened before the value is stored, so an Int column that receives a
      // Float becomes Float first.
      DataTable.AddOrUpdateColumn(columnName, JTokenTypeToClrType.GetClrType(jValue));
      DataTable.AddValueToCurrentRow(columnName, GetValue(jValue));
    }
  }
}
