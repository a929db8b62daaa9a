/*
 * Checks the replacement for EnsureSuccessStatusCode, which throws a plain Exception whose message
 * holds the status name and, when there is content, the body after a newline.
 */
using System;
using System.Net;
using System.Net.Http;
using Shared.Extensions;
using Xunit;

namespace Shared.Tests.Extensions
{
    public class HttpResponseMessageExtensionsTests
    {
        [Fact]
        public void PutsTheStatusAndBodyInTheException()
        {
            var response = new HttpResponseMessage(HttpStatusCode.NotFound) { Content = new StringContent("missing") };

            var exception = Assert.Throws<Exception>(() => response.EnsureSuccessStatusCodeWithBetterExceptionMessage());

            Assert.Equal("NotFound\nmissing", exception.Message);
            // The content is disposed once the exception is thrown, so the body cannot be read a
            // second time.
            Assert.Throws<ObjectDisposedException>(() => response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
        }

        [Fact]
        public void PassesASuccessAndGivesOnlyTheStatusWithoutContent()
        {
            // A success status returns without throwing.
            new HttpResponseMessage(HttpStatusCode.OK).EnsureSuccessStatusCodeWithBetterExceptionMessage();

            var exception = Assert.Throws<Exception>(() => new HttpResponseMessage(HttpStatusCode.BadGateway).EnsureSuccessStatusCodeWithBetterExceptionMessage());

            // Without content, the message is just the status name, with no trailing newline.
            Assert.Equal("BadGateway", exception.Message);
        }
    }
}
