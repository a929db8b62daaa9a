/*
 * Wraps LINQ First and Single so they return a Maybe: a match gives a value, and an exception from
 * the query gives None.
 */
using CSharpFunctionalExtensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Shared.FunctionalExtensions
{
  public static class MaybeExtensions
  {
    public static Maybe<T> FirstOrNone<T>(this IEnumerable<T> sequence)
    {
      return sequence.FirstOrNone(item => true);
    }

    public static Maybe<T> FirstOrNone<T>(this IEnumerable<T> sequence, Func<T, bool> predicate)
    {
      try
      {
        // Every exception is caught, so an empty sequence, no match, and an exception thrown by
        // the predicate or by the sequence all give None.
        return sequence.First(predicate);
      }
      catch (Exception)
      {
        return Maybe<T>.None;
      }
    }

    public static Maybe<T> SingleOrNone<T>(this IEnumerable<T> sequence)
    {
      return sequence.SingleOrNone(item => true);
    }

    public static Maybe<T> SingleOrNone<T>(this IEnumerable<T> sequence, Func<T, bool> predicate)
    {
      try
      {
        // Single also throws when more than one item matches, so duplicate matches give None
        // rather than a value.
        return sequence.Single(predicate);
      }
      catch (Exception)
      {
        return Maybe<T>.None;
      }
    }
  }
}
