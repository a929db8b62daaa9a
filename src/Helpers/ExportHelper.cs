/*
 * Writes a DataTable to CSV with CsvHelper: a header row of column names, then one record per row
 * in column order. DateTime values are written as yyyy-MM-dd, and fields seen as bad data raise no
 * error.
 */
using System.Data;
using System.Xml.Schema;
using System;
using System.IO;
using Newtonsoft.Json;
using System.IO.Compression;
using Shared.Extensions;
using Shared.CQS;
using Shared.Models;
using System.Web;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;

namespace Shared.Helpers
{
	public static class ExportHelper
	{
		public static void DataTableToCsv(string filePath, DataTable dataTable, string decimalFormat = null)
		{
			var typeConverterOptionsCache = new TypeConverterOptionsCache();
			typeConverterOptionsCache.AddOptions(typeof(DateTime), new TypeConverterOptions { Formats = new[] { "yyyy-MM-dd" } });
			var csvHelperConfiguration = new CsvHelper.Configuration.Configuration()
			{
				TypeConverterOptionsCache = typeConverterOptionsCache,
				BadDataFound = null,
			};
			// File.Create replaces any existing file at the path.
			using (var fs = File.Create(filePath))
			{
				using (var sw = new StreamWriter(fs))
				{
					using (var cw = new CsvWriter(sw, csvHelperConfiguration))
					{
						sw.AutoFlush = true;

						foreach (DataColumn column in dataTable.Columns)
						{
							cw.WriteField(column.ColumnName);
						}
						cw.NextRecord();

						foreach (DataRow row in dataTable.Rows)
						{
							foreach (DataColumn column in dataTable.Columns)
							{
								object value = row[column];
								// Applies only to a non-null value when a format is given and the type
								// passes the numeric but not the integral check; with "0.00" a double 3.14159
								// is written as the string 3.14 in the current culture.
								if (!string.IsNullOrEmpty(decimalFormat) && value != DBNull.Value && column.DataType.IsNumericType() && !column.DataType.IsIntegralNumericType())
								{
									value = Convert.ToDecimal(value).ToString(decimalFormat);
								}
								cw.WriteField(value);
							}
							cw.NextRecord();
						}
					}
				}
			}
		}
	}
}
