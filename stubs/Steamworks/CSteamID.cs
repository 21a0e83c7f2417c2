// Stand-in for Steamworks.NET (Steamworks): CSteamID (64-bit id: account, instance, account type, universe) and CGameID.
namespace Steamworks
{
	public struct CSteamID : System.IEquatable<CSteamID>
	{
		public static readonly CSteamID Nil = new CSteamID();
		public ulong m_SteamID;

		public CSteamID(ulong ulSteamID) { m_SteamID = ulSteamID; }

		public CSteamID(AccountID_t unAccountID, EUniverse eUniverse, EAccountType eAccountType)
		{
			// Game servers and clans have instance 0, every other account type the default instance 1.
			ulong instance = eAccountType == EAccountType.k_EAccountTypeGameServer || eAccountType == EAccountType.k_EAccountTypeClan ? 0UL : 1UL;
			m_SteamID = unAccountID.m_AccountID | instance << 32 | (ulong)eAccountType << 52 | (ulong)eUniverse << 56;
		}

		public AccountID_t GetAccountID() => new AccountID_t((uint)(m_SteamID & 0xFFFFFFFFUL));
		/// <summary>
		/// Steamworks.NET exposes these through public GetUnAccountInstance, GetEAccountType and
		/// GetEUniverse; in this stub they are private and only IsValid reads them.
		/// </summary>
		uint Instance => (uint)(m_SteamID >> 32 & 0xFFFFFUL);
		EAccountType AccountType => (EAccountType)(m_SteamID >> 52 & 0xFUL);
		EUniverse Universe => (EUniverse)(m_SteamID >> 56 & 0xFFUL);

		public bool IsValid()
		{
			var type = AccountType;
			var universe = Universe;
			if (type <= EAccountType.k_EAccountTypeInvalid || type >= EAccountType.k_EAccountTypeMax) return false;
			if (universe <= EUniverse.k_EUniverseInvalid || universe >= EUniverse.k_EUniverseMax) return false;
			uint account = GetAccountID().m_AccountID;
			if (type == EAccountType.k_EAccountTypeIndividual && (account == 0 || Instance > 4)) return false;
			if (type == EAccountType.k_EAccountTypeClan && (account == 0 || Instance != 0)) return false;
			if (type == EAccountType.k_EAccountTypeGameServer && account == 0) return false;
			return true;
		}

		public override string ToString() => m_SteamID.ToString();
		public override bool Equals(object other) => other is CSteamID o && Equals(o);
		public bool Equals(CSteamID other) => m_SteamID == other.m_SteamID;
		public override int GetHashCode() => m_SteamID.GetHashCode();
		public static bool operator ==(CSteamID x, CSteamID y) => x.m_SteamID == y.m_SteamID;
		public static bool operator !=(CSteamID x, CSteamID y) => !(x == y);
	}

	public struct CGameID
	{
		public ulong m_GameID;
		// An application game id: the app id in the low 24 bits, id type "app" (0) above.
		public CGameID(AppId_t nAppID) { m_GameID = nAppID.m_AppId & 0xFFFFFFUL; }
		public override string ToString() => m_GameID.ToString();
	}
}
