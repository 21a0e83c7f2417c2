// Stand-in for Steamworks.NET (Steamworks): SteamAPI. The Steam client is not running, so Init fails.
namespace Steamworks
{
	public static class SteamAPI
	{
		public static bool Init() => false;
	}
}
