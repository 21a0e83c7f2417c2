// Stand-in for Steamworks.NET (Steamworks): Callback<T> and CallResult<T>. With no Steam client nothing is ever
// dispatched, so they only keep what they were registered with.
namespace Steamworks
{
	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		DispatchDelegate m_Func;

		public static Callback<T> Create(DispatchDelegate func) => new Callback<T> { m_Func = func };
	}

	public sealed class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);

		APIDispatchDelegate m_Func;
		SteamAPICall_t m_hAPICall = SteamAPICall_t.Invalid;

		public static CallResult<T> Create(APIDispatchDelegate func = null) => new CallResult<T> { m_Func = func };

		public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
		{
			if (func != null) m_Func = func;
			// Unlike Steamworks.NET, which throws when no handler was given here or at Create, a
			// null handler is accepted.
			m_hAPICall = hAPICall;
		}
	}
}
