/*
 * Pins the text and rethrow behaviour of the exception extensions. GetMessage walks the outer
 * exception and then the inner ones, with optional stack-trace lines. JoinMessages joins messages
 * down to a given depth, and ThrowFirstActualException unwraps nested AggregateExceptions. Fail
 * supplies an exception that has really been thrown, so it carries a stack trace.
 */
using System;
using System.Threading.Tasks;
using Shared.Extensions;
using Xunit;

namespace Shared.Tests.Extensions
{
    public class ExceptionExtensionsTests
    {
        /// <summary>
        /// The expected strings use the platform newline, so they match whatever line ending the
        /// helpers write on the current system.
        /// </summary>
        private static readonly string Nl = Environment.NewLine;

        [Fact]
        public void GetMessageListsTheOuterThenInnerMessages()
        {
            var exception = new Exception("Load failed", new Exception("Timeout"));

            Assert.Equal($"Exception: Load failed{Nl}Inner Exception: Timeout", exception.GetMessage(withStackTrace: false));
        }

        [Fact]
        public void GetMessageAddsStackTracesAndInnerExceptionsOnlyWhenAsked()
        {
            var unthrown = new Exception("Outer", new Exception("Inner"));
            var thrown = Assert.Throws<InvalidOperationException>(Fail);

            // The outer exception was never thrown, so its trace reads 'Not Available'; the inner
            // one gets a bare 'Stack Trace:' line, and each line ends in a newline.
            Assert.Equal($"Exception: Outer{Nl}Stack Trace: Not Available{Nl}Inner Exception: Inner{Nl}Stack Trace:{Nl}", unthrown.GetMessage());
            // With both arguments false, neither the stack traces nor the inner exception appear.
            Assert.Equal("Exception: Outer", unthrown.GetMessage(false, false));
            // For a thrown exception the real trace follows 'Stack Trace: ' and a newline.
            Assert.Equal($"Exception: first{Nl}Stack Trace: {Nl}{thrown.StackTrace}", thrown.GetMessage());
        }

        [Theory]
        [InlineData(0, "Load failed")]
        [InlineData(1, "Load failed|Timeout.")]
        [InlineData(5, "Load failed|Timeout.|Socket closed.")]
        public void JoinMessagesStopsAtTheDepthAndEndsInnerMessagesWithAStop(int depth, string expected)
        {
            // Depth 0 gives the outer message alone and 1 adds the first inner one; 5 goes past
            // the chain of three and stops at the last. Inner messages get a full stop only when
            // they lack one, as 'Socket closed.' shows.
            var exception = new Exception("Load failed", new Exception("Timeout", new Exception("Socket closed.")));

            Assert.Equal(expected, exception.JoinMessages(depth, "|"));
        }

        [Fact]
        public void ThrowFirstActualExceptionRethrowsTheFirstInnerWithItsStack()
        {
            var fromTask = Assert.Throws<AggregateException>(() => Task.Run(Fail).Wait());
            // fromTask wraps the InvalidOperationException thrown inside the task; putting it
            // ahead of a second AggregateException checks that the first real exception in order
            // is the one rethrown.
            var nested = new AggregateException(fromTask, new AggregateException(new ArgumentException()));

            var thrown = Assert.Throws<InvalidOperationException>(() => nested.ThrowFirstActualException());

            // The trace still names Fail, so the rethrow keeps the original stack rather than
            // starting a new one.
            Assert.Contains(nameof(Fail), thrown.StackTrace);
            var empty = new AggregateException();
            // With no inner exceptions, the same AggregateException instance is thrown.
            Assert.Same(empty, Assert.Throws<AggregateException>(() => empty.ThrowFirstActualException()));
        }

        private static void Fail() => throw new InvalidOperationException("first");
    }
}
