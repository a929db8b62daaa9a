/*
 * Converts a nullable int to a Maybe: null becomes None, and a value is wrapped by implicit
 * conversion.
 */
using CSharpFunctionalExtensions;

namespace Shared.FunctionalExtensions
{
  public static class NullablePrimitiveExtensions
  {
    //Ints extensions
    public static Maybe<int> ToMaybe(this int? optionalValue)
    {
      if (optionalValue == null)
        return Maybe<int>.None;

      return optionalValue.Value;
    }
  }
}
