/*
 * Checks that Http.Get parses a JSON response body into a JObject, using a one-shot TCP server on
 * loopback that answers a single request with a hand-written HTTP/1.1 response. The server runs on
 * a background task and is awaited after the client finishes, so any exception it threw surfaces
 * in the test.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Shared.Script;
using Xunit;

namespace Shared.Tests.Script
{
    public class HttpTests
    {
        [Fact]
        public async Task GetReturnsTheJsonTheServerSends()
        {
            // Port 0 lets the OS pick a free port; the real one is read back from LocalEndpoint
            // when the URL is built.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var server = Task.Run(() =>
            {
                using var client = listener.AcceptTcpClient();
                var stream = client.GetStream();
                // The request is read and discarded before replying; its contents are not checked.
                _ = stream.Read(new byte[4096]);
                var body = "{\"name\":\"widget\"}";
                // Content-Length uses the string length, which equals the byte count only because
                // the body is ASCII; Connection: close tells the client no more data follows.
                stream.Write(Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n{body}"));
            });

            using (var http = new Http())
            {
                var result = (JObject)http.Get($"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/");

                Assert.Equal("widget", (string)result["name"]);
            }
            await server;
            listener.Stop();
        }
    }
}
