using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using VelbeDor.Utils;
using Xunit;

namespace VelbeDor.Tests
{
    public class HttpRequestHelperTests
    {
        [Fact]
        public async Task PostSendsTheJson()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            var request = listener.GetContextAsync();

            Task post = HttpRequestHelper.Post($"http://127.0.0.1:{port}/lorritra_settings", "{\"a\":1}");
            var context = await request.WaitAsync(TimeSpan.FromSeconds(5));

            Assert.Equal("POST", context.Request.HttpMethod);
            Assert.StartsWith("application/json", context.Request.ContentType);
            Assert.Equal("{\"a\":1}", new StreamReader(context.Request.InputStream).ReadToEnd());
            context.Response.Close();
            await post.WaitAsync(TimeSpan.FromSeconds(5));
        }
    }
}
