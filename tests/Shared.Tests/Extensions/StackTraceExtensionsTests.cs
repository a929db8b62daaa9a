/*
 * Checks finding the first stack frame whose method carries a given attribute, using a trace taken
 * inside an xUnit test.
 */
using System.Diagnostics;
using Shared.Extensions;
using Xunit;

namespace Shared.Tests.Extensions
{
    public class StackTraceExtensionsTests
    {
        [Fact]
        public void FindsTheFirstFrameWhoseMethodHasTheAttribute()
        {
            var trace = new StackTrace();

            // The test method itself carries Fact, so its frame is the one found; no frame carries
            // Theory, so both lookups give null.
            Assert.Equal(nameof(FindsTheFirstFrameWhoseMethodHasTheAttribute), trace.GetFirstMethodWithAttribute(typeof(FactAttribute)).Name);
            Assert.NotNull(trace.GetFirstMethodAttribute<FactAttribute>());
            Assert.Null(trace.GetFirstMethodWithAttribute(typeof(TheoryAttribute)));
            Assert.Null(trace.GetFirstMethodAttribute<TheoryAttribute>());
        }
    }
}
