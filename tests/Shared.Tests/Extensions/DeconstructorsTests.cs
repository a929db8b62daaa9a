/*
 * Checks that the KeyValuePair deconstruct helper, called here as a plain static method, gives the
 * pair's key and value through its out parameters.
 */
using System.Collections.Generic;
using Shared.Extensions;
using Xunit;

namespace Shared.Tests.Extensions
{
    public class DeconstructorsTests
    {
        [Fact]
        public void SplitsAPairIntoKeyAndValue()
        {
            Deconstructors.Deconstruct(new KeyValuePair<string, int>("a", 1), out var key, out var value);

            Assert.Equal(("a", 1), (key, value));
        }
    }
}
