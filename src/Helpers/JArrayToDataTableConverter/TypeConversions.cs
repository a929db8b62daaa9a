using System;
using System.Collections.Generic;
using System.Linq;

namespace Shared.Helpers.JArrayToDataTableConverter
{
  // All type conversions are assumed worst case when conversion can lose information (enhance as necessary)
  public static class TypeConversions
  {
    private static readonly Dictionary<Type, List<Type>> s_canLosslessConvertDictionary =
      new Dictionary<Type, List<Type>>
      {
        // Each Type maps to Types for which it can convert losslessly in order of most restrictive to most agnostic

        // No object in the collection below needs to include all of its possible Type related to its restrictiveness
        // since we check for the type that is present in both collections (the intersection)
        { ClrTypes.Boolean, new List<Type> { ClrTypes.Int, ClrTypes.Float, ClrTypes.String } },
        { ClrTypes.DateTime, new List<Type> { ClrTypes.String } },
        { ClrTypes.Float, new List<Type> { ClrTypes.String } },
        { ClrTypes.Guid, new List<Type> { ClrTypes.String } },
        { ClrTypes.Int, new List<Type> { ClrTypes.Float, ClrTypes.String } },
        { ClrTypes.String, new List<Type> { } },
        { ClrTypes.TimeSpan, new List<Type> { ClrTypes.String } },
        { ClrTypes.Uri, new List<Type> { ClrTypes.String } },
      };

    public static Type GetLowestCommonLosslessConvertibleType(Type type1, Type type2)
    {
      // We will never update Type from Object to something else since it is only defined from JTokenType.Null
      if (type1 == ClrTypes.Object)
      {
        return type2;
      }
      if (type2 == ClrTypes.Object)
      {
        return type1;
      }

      if (type1 == type2)
      {
        return type1;
      }

      if (CanLosslessConvert(type1, type2))
      {
        return type2;
      }

      if (CanLosslessConvert(type2, type1))
      {
        return type1;
      }

      if (s_canLosslessConvertDictionary.ContainsKey(type1) && s_canLosslessConvertDictionary.ContainsKey(type2))
      {
        return s_canLosslessConvertDictionary[type1].Intersect(s_canLosslessConvertDictionary[type2]).FirstOrDefault()
          ?? ClrTypes.String;
      }

      return ClrTypes.String;
    }

    private static bool CanLosslessConvert(Type fromType, Type toType)
    {
      return s_canLosslessConvertDictionary.ContainsKey(fromType) && s_canLosslessConvertDictionary[fromType].Contains(toType);
    }
  }
}
