/*
 * Lazily collects the error messages of failed Results and skips successful ones; the filtering
 * runs only when the sequence is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using CSharpFunctionalExtensions;

namespace Shared.FunctionalExtensions
{
  public static class ResultExtensions
  {
    public static IEnumerable<string> SelectErrors(this IEnumerable<Result> results)
    {
      return results.Where(result => result.IsFailure).Select(result => result.Error);
    }

  }
}
