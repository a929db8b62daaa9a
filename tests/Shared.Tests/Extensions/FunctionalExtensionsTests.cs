/*
 * Covers helpers that link sequences, nullables and the CSharpFunctionalExtensions types Maybe,
 * Result and UnitResult: lookups that give None instead of throwing, nullable conversions,
 * gathering failure messages, and a tap that runs only on failure.
 */
using System.Collections.Generic;
using CSharpFunctionalExtensions;
using Shared.Extensions;
using Shared.FunctionalExtensions;
using Xunit;

namespace Shared.Tests.Extensions
{
    public class FunctionalExtensionsTests
    {
        [Fact]
        public void FirstOrNoneAndSingleOrNoneGiveNoneInsteadOfThrowing()
        {
            var numbers = new[] { 1, 2, 3 };

            Assert.Equal(1, numbers.FirstOrNone().Value);
            Assert.True(numbers.FirstOrNone(n => n > 5).HasNoValue);
            Assert.Equal(2, numbers.SingleOrNone(n => n == 2).Value);
            // Three items are not a single one, so the result is None rather than an exception.
            Assert.True(numbers.SingleOrNone().HasNoValue);
        }

        [Fact]
        public void ConvertsBetweenNullablesAndMaybe()
        {
            Assert.Equal(5, ((int?)5).ToMaybe().Value);
            Assert.True(((int?)null).ToMaybe().HasNoValue);
            Assert.Equal(5, Maybe<int>.From(5).ToNullable());
            Assert.Null(Maybe<int>.None.ToNullable());
        }

        [Fact]
        public void SelectErrorsKeepsOnlyTheFailures()
        {
            // The success is dropped and only the failure's error text is kept.
            Assert.Equal(new[] { "bad" }, new[] { Result.Success(), Result.Failure("bad") }.SelectErrors());
        }

        [Fact]
        public void TapResultRunsTheActionOnlyOnFailure()
        {
            var seen = new List<string>();
            var failure = UnitResult.Failure("oops");

            // TapResult hands back the result it was given, so it can be chained.
            Assert.Equal(failure, failure.TapResult(seen.Add));
            UnitResult.Success<string>().TapResult(seen.Add);

            // Only the failure's error reached the list; the call on the success added nothing.
            Assert.Equal(new[] { "oops" }, seen);
        }
    }
}
