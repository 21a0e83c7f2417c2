// Stand-in for Wwise: AKRESULT, AkCallbackType and AkCallbackManager's event callback delegate.
public enum AKRESULT { AK_Success = 1 }

public enum AkCallbackType { AK_EndOfEvent = 0x0001 }

public static class AkCallbackManager
{
	public delegate void EventCallback(object in_cookie, AkCallbackType in_type, object in_info);
}
