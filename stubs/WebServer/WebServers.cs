// Shared by WWW and ES2Web: the game's web servers. The setting STICKMAN_SERVER_DIR names a local folder
// standing in for them: a URL maps to <dir>/<host><path> (query string ignored, trailing '/' dropped).
// Without the setting requests go to the network through HttpClient (5 s timeout).
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace StubServices
{
    internal static class WebServers
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        /// <summary>The server folder, or null when the setting is missing.</summary>
        internal static string Folder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("STICKMAN_SERVER_DIR");
                return string.IsNullOrEmpty(dir) ? null : dir;
            }
        }

        internal static string LocalPath(Uri url) =>
            Path.Combine(Folder, url.Host + Uri.UnescapeDataString(url.AbsolutePath).TrimEnd('/'));

        /// <summary>A network GET: the body and null, or the body (maybe empty) and the error text.</summary>
        internal static (string text, string error) NetworkGet(string url)
        {
            try
            {
                using var response = client.GetAsync(url).GetAwaiter().GetResult();
                string text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                return response.IsSuccessStatusCode ? (text, null) : (text, (int)response.StatusCode + " " + response.ReasonPhrase);
            }
            catch (Exception e)
            {
                return ("", e is TaskCanceledException ? "Request timeout" : e.Message);
            }
        }
    }
}
