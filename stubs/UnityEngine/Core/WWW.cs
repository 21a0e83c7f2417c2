// Stand-in for the Unity engine (UnityEngine): WWW and UnityException — web requests fail at once as if there were no network.
using System;

namespace UnityEngine
{
    public class WWW
    {
        public WWW(string url) { }
        public string error => "Cannot resolve destination host";
        public string text => "";
    }

    public class UnityException : Exception { }
}
