// Stand-in for Unity's WWW: the GET runs in the constructor (a coroutine's `yield return www` then waits
// one frame). With STICKMAN_SERVER_DIR set it reads <dir>/<host><path> (query string ignored), a missing
// file giving "404 Not Found"; without it the GET goes to the network.
using System;
using System.IO;
using StubServices;

namespace UnityEngine
{
    public class WWW
    {
        public string text { get; }
        public string error { get; }

        public WWW(string url)
        {
            if (WebServers.Folder == null)
            {
                (text, error) = WebServers.NetworkGet(url);
                return;
            }
            string file = WebServers.LocalPath(new Uri(url));
            if (File.Exists(file)) text = File.ReadAllText(file);
            else (text, error) = ("", "404 Not Found");
        }
    }
}

