/*
 * Immutable settings for DelimitedFile: the field delimiter, and whether the first record is a
 * header.
 */
namespace Shared.FileParsing
{
  public class DelimitedFileOptions
  {
    public string Delimiter { get; }
    public bool HasHeaderRow { get; }

    public DelimitedFileOptions(string delimiter, bool hasHeaderRow)
    {
      Delimiter = delimiter;
      HasHeaderRow = hasHeaderRow;
    }
  }
}
