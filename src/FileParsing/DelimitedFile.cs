/*
 * Reads a delimited text file with CsvHelper into DelimitedRow objects, using the invariant
 * culture, a double-quote quote character and the delimiter from the options. Every read opens a
 * new StreamReader from the supplied factory, so the factory has to return a reader that starts at
 * the beginning of the file each time. When HasHeaderRow is set, enumeration takes the first
 * record as the header and yields the records after it. Malformed fields are reported through the
 * error callback, with the row number, and parsing continues.
 */
using CsvHelper;
using CsvHelper.Configuration;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Shared.FileParsing
{
  public class DelimitedFile : IEnumerable<DelimitedRow>
  {
    private readonly Func<StreamReader> _createStreamReader;
    private readonly DelimitedFileOptions _options;
    private readonly Action<string> _handleErrorMessage;
    private readonly Configuration _config;

    private DelimitedRow _headerRow;

    public DelimitedFile(Func<StreamReader> createStreamReader, DelimitedFileOptions options, Action<string> handleErrorMessage)
    {
      _createStreamReader = createStreamReader;
      _options = options;
      _handleErrorMessage = handleErrorMessage;

      _config = new Configuration(CultureInfo.InvariantCulture)
      {
        Delimiter = _options.Delimiter,
        Quote = '\"',
        BadDataFound = HandleBadData,
      };
    }

    public DelimitedRow HeaderRow
    {
      get
      {
        // Parses only the first record and caches it. Enumeration overwrites this cache, so after
        // a full pass it holds the header from that pass.
        if (_headerRow == null)
        {
          using (var csvParser = new CsvParser(_createStreamReader(), _config))
          {
            string[] fields = null;
            _headerRow = _options.HasHeaderRow && (fields = csvParser.Read()) != null
              ? new DelimitedRow(fields)
              : DelimitedRow.Empty;
          }
        }

        return _headerRow;
      }
    }

    public IEnumerator<DelimitedRow> GetEnumerator()
    {
      string[] fields = null;

      using (var csvParser = new CsvParser(_createStreamReader(), _config))
      {
        // Without a header option, or with an empty file, the header is DelimitedRow.Empty, never
        // null, and the first record is then yielded as data.
        _headerRow = _options.HasHeaderRow && (fields = csvParser.Read()) != null
          ? new DelimitedRow(fields)
          : DelimitedRow.Empty;

        while ((fields = csvParser.Read()) != null)
        {
          yield return new DelimitedRow(fields);
        }
      }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    private void HandleBadData(ReadingContext context)
    {
      _handleErrorMessage($"Bad data in row {context.Row}: {context.Field}.");
    }
  }
}
