/*
 * Throws on a non-success HTTP response with both the status and the response body in the
 * exception text, where EnsureSuccessStatusCode gives only the status.
 */
using System;
using System.Net;
using System.Net.Http;

namespace Shared.Extensions
{
    public static class HttpResponseMessageExtensions {
        public static void EnsureSuccessStatusCodeWithBetterExceptionMessage(this HttpResponseMessage response) {
            if (response.IsSuccessStatusCode) return;

            // Blocks on the read, then disposes the content. A 404 with body "missing" gives
            // "NotFound\nmissing"; a response with no content gives just "NotFound".
            string content = response.Content?.ReadAsStringAsync().GetAwaiter().GetResult();
            response.Content?.Dispose();

            throw new Exception(CreateExceptionMessage(response.StatusCode, content));
        }

        private static string CreateExceptionMessage(HttpStatusCode statusCode, string content)
            => $"{statusCode}{(string.IsNullOrEmpty(content) ? string.Empty : "\n" + content)}";
    }
}
