/*
 * Turns a Maybe of a value type into a nullable, so no value becomes null.
 */
using CSharpFunctionalExtensions;

namespace Shared.Extensions
{
  public static class MaybeExtensions
  {
    public static T? ToNullable<T>(this Maybe<T> self) where T : struct
    {
      return self.HasValue ? self.GetValueOrThrow() : (T?)null;
    }
  }
}
