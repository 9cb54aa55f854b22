using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace VelbeDor.Utils
{
    public static class HttpRequestHelper
    {
        private static readonly HttpClient _client = new HttpClient();

        /// <summary>POSTs <paramref name="json"/> as application/json to <paramref name="url"/>.</summary>
        public static async Task Post(string url, string json)
        {
            using var content = new StringContent(json, Encoding.UTF8, "application/json");
            using var response = await _client.PostAsync(url, content);
        }
    }
}
