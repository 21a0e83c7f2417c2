// Stand-in for the TeamSpeak 3 client SDK's C# glue: the callback tables handed to ts3client_initClientLib and
// TeamSpeakCallbacks.Init, which fills them. No TeamSpeak client library is present, so nothing is ever called back.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public struct ClientUIFunctions { }

[StructLayout(LayoutKind.Sequential)]
public struct ClientUIFunctionsRare { }

public static class TeamSpeakCallbacks
{
	public static void Init(ref ClientUIFunctions functions) { }
}
