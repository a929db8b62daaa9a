/*
 * Runs an action on the error of a failed UnitResult, then returns that same result so calls can
 * chain.
 */
using CSharpFunctionalExtensions;
using System;

namespace Shared.Extensions
{
  public static class UnitResultExtensions
  {
    public static UnitResult<E> TapResult<E>(this UnitResult<E> result, Action<E> action)
    {
      if (result.IsFailure)
      {
        action(result.Error);
      }

      return result;
    }
  }
}
