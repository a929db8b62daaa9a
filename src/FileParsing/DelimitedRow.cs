/*
 * Wraps the string fields of one parsed record and enumerates them in order. Empty is a shared row
 * with no fields, used when there is no header.
 */
using System.Collections;
using System.Collections.Generic;

namespace Shared.FileParsing
{
  public class DelimitedRow : IEnumerable<string>
  {
    public static DelimitedRow Empty = new DelimitedRow(new string[0]);

    public string[] Fields { get; }

    public DelimitedRow(string[] fields)
    {
      Fields = fields;
    }

    public IEnumerator<string> GetEnumerator()
    {
      foreach (var value in Fields)
        yield return value;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}
