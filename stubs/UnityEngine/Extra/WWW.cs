// Stand-in for Unity's WWW (no network here): every request ends at once with an error; the URLs
// asked for are recorded.
using System.Collections.Generic;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, System.IDisposable
    {
        // Stand-in only: every URL requested, in order.
        public static readonly List<string> requests = new List<string>();
        static WWW() { FrameLoop.resetting += requests.Clear; }

        public WWW(string url) { this.url = url; requests.Add(url); }

        public string url { get; private set; }
        public bool isDone { get { return true; } }
        public string error { get { return "Could not resolve host: no network in this stand-in"; } }
        public Dictionary<string, string> responseHeaders { get { return new Dictionary<string, string>(); } }
        public Texture2D texture { get { return new Texture2D(8, 8); } }
        public override bool keepWaiting { get { return false; } }
        public void Dispose() { }
    }
}
