/*
 * Performs a blocking HTTP GET and parses the response body as JSON into an untyped object; one
 * HttpClient serves every call until Dispose releases it.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json;

namespace Shared.Script
{
    public class Http : IDisposable
    {
        private HttpClient httpClient;

        public Http()
        {
            httpClient = new HttpClient();
        }

        public void Dispose()
        {
            if (httpClient != null)
            {
                httpClient.Dispose();
            }
        }

        public object Get(String url)
        {
            var getResponse = httpClient.GetAsync(url);
            // Blocks the caller until the request finishes; the status code is never checked, so
            // an error response's body is parsed the same way.
            getResponse.Wait();
            var getResponseContent = getResponse.Result.Content.ReadAsStringAsync();
            getResponseContent.Wait();

            return JsonConvert.DeserializeObject(getResponseContent.Result);
        }
    }
}
