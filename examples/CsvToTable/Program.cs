/*
 * Example: reads a delimited file with DelimitedFile, turns its rows into a JSON array, fills a
 * DataTable from it with JArrayToDataTableConverter, and writes that table with ExportHelper.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Shared.FileParsing;
using Shared.Helpers;
using Shared.Helpers.JArrayToDataTableConverter;

namespace CsvToTable
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Both paths are required and the input file must exist; otherwise the usage text goes
            // to stderr and the exit code is 1.
            if (args.Length < 2 || !File.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: CsvToTable <input file> <output file> [delimiter, default ,]");
                return 1;
            }

            // The optional third argument is the delimiter, a comma by default, and the first row
            // is read as the header.
            var delimitedFile = new DelimitedFile(
                () => new StreamReader(args[0]),
                new DelimitedFileOptions(args.Length > 2 ? args[2] : ",", hasHeaderRow: true),
                Console.WriteLine);

            var rows = delimitedFile.ToList();
            var header = delimitedFile.HeaderRow.Fields;
            // Each row becomes an object keyed by the header names. With header a,b,c the row 1,2
            // gives {a:'1', b:'2', c:null}. Fields past the header are dropped, and a repeated
            // header name makes JObject throw.
            var jArray = new JArray(rows.Select(row => new JObject(
                header.Select((name, i) => new JProperty(name, i < row.Fields.Length ? row.Fields[i] : null)))));

            var dataTable = new DataTable();
            new Converter().Fill(jArray, dataTable);
            ExportHelper.DataTableToCsv(args[1], dataTable);

            Console.WriteLine($"{dataTable.Rows.Count} rows written to {args[1]}");
            return 0;
        }
    }
}
