/*
 * Maps a JValue's token type to the CLR type used for its column. Null and Undefined map to
 * Object, which type widening treats as having no type yet, and Bytes map to String.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Shared.Helpers.JArrayToDataTableConverter
{
  public static class JTokenTypeToClrType
  {
    private static readonly Dictionary<JTokenType, Type> s_jTokenTypeToClrType = new Dictionary<JTokenType, Type>
    {
      { JTokenType.Boolean, ClrTypes.Boolean },
      { JTokenType.Bytes, ClrTypes.String },
      { JTokenType.Date, ClrTypes.DateTime },
      { JTokenType.Float, ClrTypes.Float },
      { JTokenType.Guid, ClrTypes.Guid },
      { JTokenType.Integer, ClrTypes.Int },
      { JTokenType.Null, ClrTypes.Object },
      { JTokenType.String, ClrTypes.String },
      { JTokenType.TimeSpan, ClrTypes.TimeSpan },
      { JTokenType.Undefined, ClrTypes.Object },
      { JTokenType.Uri, ClrTypes.Uri },
    };

    /// <summary>
    /// A token type that is not in the table, such as Raw or Comment, makes the dictionary lookup
    /// throw KeyNotFoundException.
    /// </summary>
    public static Type GetClrType(JValue jValue) => s_jTokenTypeToClrType[jValue.Type];
  }
}
