/*
 * Shared Type constants naming the CLR type for each kind of column the JArray-to-DataTable
 * converter can create.
 */
using System;

namespace Shared.Helpers.JArrayToDataTableConverter
{
  // Value types are nullable, as DataTableWrapper compares them with Nullable<> column types.
  public static class ClrTypes
  {
    public static readonly Type Boolean = typeof(bool?);
    public static readonly Type DateTime = typeof(DateTime?);
    public static readonly Type Float = typeof(double?);
    public static readonly Type Guid = typeof(Guid?);
    /// <summary>
    /// Int is long?, so whole numbers are held in 64 bits.
    /// </summary>
    public static readonly Type Int = typeof(long?);
    public static readonly Type Object = typeof(object);
    /// <summary>
    /// Object, String and Uri are reference types, so they are left unwrapped.
    /// </summary>
    public static readonly Type String = typeof(string);
    public static readonly Type TimeSpan = typeof(TimeSpan?);
    public static readonly Type Uri = typeof(Uri);
  }
}
