// Stand-in for Steamworks.NET (Steamworks): the handle and id structs, with value equality and ToString.
namespace Steamworks
{
	/// <summary>
	/// This stub has no explicit casts between the handle and its raw integer, nor CompareTo, which
	/// Steamworks.NET gives this and each other handle struct.
	/// </summary>
	public struct AppId_t : System.IEquatable<AppId_t>
	{
		public static readonly AppId_t Invalid = new AppId_t(0);
		public uint m_AppId;
		public AppId_t(uint value) { m_AppId = value; }
		public override string ToString() => m_AppId.ToString();
		public override bool Equals(object other) => other is AppId_t o && Equals(o);
		public bool Equals(AppId_t other) => m_AppId == other.m_AppId;
		public override int GetHashCode() => m_AppId.GetHashCode();
		public static bool operator ==(AppId_t x, AppId_t y) => x.m_AppId == y.m_AppId;
		public static bool operator !=(AppId_t x, AppId_t y) => !(x == y);
	}

	public struct AccountID_t : System.IEquatable<AccountID_t>
	{
		public uint m_AccountID;
		public AccountID_t(uint value) { m_AccountID = value; }
		public override string ToString() => m_AccountID.ToString();
		public override bool Equals(object other) => other is AccountID_t o && Equals(o);
		public bool Equals(AccountID_t other) => m_AccountID == other.m_AccountID;
		public override int GetHashCode() => m_AccountID.GetHashCode();
		public static bool operator ==(AccountID_t x, AccountID_t y) => x.m_AccountID == y.m_AccountID;
		public static bool operator !=(AccountID_t x, AccountID_t y) => !(x == y);
	}

	/// <summary>
	/// No Invalid field here, unlike Steamworks.NET, where PublishedFileId_t.Invalid wraps 0.
	/// </summary>
	public struct PublishedFileId_t : System.IEquatable<PublishedFileId_t>
	{
		public ulong m_PublishedFileId;
		public PublishedFileId_t(ulong value) { m_PublishedFileId = value; }
		public override string ToString() => m_PublishedFileId.ToString();
		public override bool Equals(object other) => other is PublishedFileId_t o && Equals(o);
		public bool Equals(PublishedFileId_t other) => m_PublishedFileId == other.m_PublishedFileId;
		public override int GetHashCode() => m_PublishedFileId.GetHashCode();
		public static bool operator ==(PublishedFileId_t x, PublishedFileId_t y) => x.m_PublishedFileId == y.m_PublishedFileId;
		public static bool operator !=(PublishedFileId_t x, PublishedFileId_t y) => !(x == y);
	}

	/// <summary>
	/// No Invalid field here, unlike Steamworks.NET, where UGCHandle_t.Invalid wraps
	/// ulong.MaxValue.
	/// </summary>
	public struct UGCHandle_t : System.IEquatable<UGCHandle_t>
	{
		public ulong m_UGCHandle;
		public UGCHandle_t(ulong value) { m_UGCHandle = value; }
		public override string ToString() => m_UGCHandle.ToString();
		public override bool Equals(object other) => other is UGCHandle_t o && Equals(o);
		public bool Equals(UGCHandle_t other) => m_UGCHandle == other.m_UGCHandle;
		public override int GetHashCode() => m_UGCHandle.GetHashCode();
		public static bool operator ==(UGCHandle_t x, UGCHandle_t y) => x.m_UGCHandle == y.m_UGCHandle;
		public static bool operator !=(UGCHandle_t x, UGCHandle_t y) => !(x == y);
	}

	public struct UGCQueryHandle_t : System.IEquatable<UGCQueryHandle_t>
	{
		public static readonly UGCQueryHandle_t Invalid = new UGCQueryHandle_t(ulong.MaxValue);
		public ulong m_UGCQueryHandle;
		public UGCQueryHandle_t(ulong value) { m_UGCQueryHandle = value; }
		public override string ToString() => m_UGCQueryHandle.ToString();
		public override bool Equals(object other) => other is UGCQueryHandle_t o && Equals(o);
		public bool Equals(UGCQueryHandle_t other) => m_UGCQueryHandle == other.m_UGCQueryHandle;
		public override int GetHashCode() => m_UGCQueryHandle.GetHashCode();
		public static bool operator ==(UGCQueryHandle_t x, UGCQueryHandle_t y) => x.m_UGCQueryHandle == y.m_UGCQueryHandle;
		public static bool operator !=(UGCQueryHandle_t x, UGCQueryHandle_t y) => !(x == y);
	}

	public struct UGCUpdateHandle_t : System.IEquatable<UGCUpdateHandle_t>
	{
		public static readonly UGCUpdateHandle_t Invalid = new UGCUpdateHandle_t(ulong.MaxValue);
		public ulong m_UGCUpdateHandle;
		public UGCUpdateHandle_t(ulong value) { m_UGCUpdateHandle = value; }
		public override string ToString() => m_UGCUpdateHandle.ToString();
		public override bool Equals(object other) => other is UGCUpdateHandle_t o && Equals(o);
		public bool Equals(UGCUpdateHandle_t other) => m_UGCUpdateHandle == other.m_UGCUpdateHandle;
		public override int GetHashCode() => m_UGCUpdateHandle.GetHashCode();
		public static bool operator ==(UGCUpdateHandle_t x, UGCUpdateHandle_t y) => x.m_UGCUpdateHandle == y.m_UGCUpdateHandle;
		public static bool operator !=(UGCUpdateHandle_t x, UGCUpdateHandle_t y) => !(x == y);
	}

	public struct SteamAPICall_t : System.IEquatable<SteamAPICall_t>
	{
		public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0);
		public ulong m_SteamAPICall;
		public SteamAPICall_t(ulong value) { m_SteamAPICall = value; }
		public override string ToString() => m_SteamAPICall.ToString();
		public override bool Equals(object other) => other is SteamAPICall_t o && Equals(o);
		public bool Equals(SteamAPICall_t other) => m_SteamAPICall == other.m_SteamAPICall;
		public override int GetHashCode() => m_SteamAPICall.GetHashCode();
		public static bool operator ==(SteamAPICall_t x, SteamAPICall_t y) => x.m_SteamAPICall == y.m_SteamAPICall;
		public static bool operator !=(SteamAPICall_t x, SteamAPICall_t y) => !(x == y);
	}

	public struct HAuthTicket : System.IEquatable<HAuthTicket>
	{
		public static readonly HAuthTicket Invalid = new HAuthTicket(0);
		public uint m_HAuthTicket;
		public HAuthTicket(uint value) { m_HAuthTicket = value; }
		public override string ToString() => m_HAuthTicket.ToString();
		public override bool Equals(object other) => other is HAuthTicket o && Equals(o);
		public bool Equals(HAuthTicket other) => m_HAuthTicket == other.m_HAuthTicket;
		public override int GetHashCode() => m_HAuthTicket.GetHashCode();
		public static bool operator ==(HAuthTicket x, HAuthTicket y) => x.m_HAuthTicket == y.m_HAuthTicket;
		public static bool operator !=(HAuthTicket x, HAuthTicket y) => !(x == y);
	}

	/// <summary>
	/// No Invalid field here, unlike Steamworks.NET, where PartyBeaconID_t.Invalid wraps 0.
	/// </summary>
	public struct PartyBeaconID_t : System.IEquatable<PartyBeaconID_t>
	{
		public ulong m_PartyBeaconID;
		public PartyBeaconID_t(ulong value) { m_PartyBeaconID = value; }
		public override string ToString() => m_PartyBeaconID.ToString();
		public override bool Equals(object other) => other is PartyBeaconID_t o && Equals(o);
		public bool Equals(PartyBeaconID_t other) => m_PartyBeaconID == other.m_PartyBeaconID;
		public override int GetHashCode() => m_PartyBeaconID.GetHashCode();
		public static bool operator ==(PartyBeaconID_t x, PartyBeaconID_t y) => x.m_PartyBeaconID == y.m_PartyBeaconID;
		public static bool operator !=(PartyBeaconID_t x, PartyBeaconID_t y) => !(x == y);
	}

	public struct InputHandle_t : System.IEquatable<InputHandle_t>
	{
		public ulong m_InputHandle;
		public InputHandle_t(ulong value) { m_InputHandle = value; }
		public override string ToString() => m_InputHandle.ToString();
		public override bool Equals(object other) => other is InputHandle_t o && Equals(o);
		public bool Equals(InputHandle_t other) => m_InputHandle == other.m_InputHandle;
		public override int GetHashCode() => m_InputHandle.GetHashCode();
		public static bool operator ==(InputHandle_t x, InputHandle_t y) => x.m_InputHandle == y.m_InputHandle;
		public static bool operator !=(InputHandle_t x, InputHandle_t y) => !(x == y);
	}

	public struct InputActionSetHandle_t : System.IEquatable<InputActionSetHandle_t>
	{
		public ulong m_InputActionSetHandle;
		public InputActionSetHandle_t(ulong value) { m_InputActionSetHandle = value; }
		public override string ToString() => m_InputActionSetHandle.ToString();
		public override bool Equals(object other) => other is InputActionSetHandle_t o && Equals(o);
		public bool Equals(InputActionSetHandle_t other) => m_InputActionSetHandle == other.m_InputActionSetHandle;
		public override int GetHashCode() => m_InputActionSetHandle.GetHashCode();
		public static bool operator ==(InputActionSetHandle_t x, InputActionSetHandle_t y) => x.m_InputActionSetHandle == y.m_InputActionSetHandle;
		public static bool operator !=(InputActionSetHandle_t x, InputActionSetHandle_t y) => !(x == y);
	}

	public struct InputAnalogActionHandle_t : System.IEquatable<InputAnalogActionHandle_t>
	{
		public ulong m_InputAnalogActionHandle;
		public InputAnalogActionHandle_t(ulong value) { m_InputAnalogActionHandle = value; }
		public override string ToString() => m_InputAnalogActionHandle.ToString();
		public override bool Equals(object other) => other is InputAnalogActionHandle_t o && Equals(o);
		public bool Equals(InputAnalogActionHandle_t other) => m_InputAnalogActionHandle == other.m_InputAnalogActionHandle;
		public override int GetHashCode() => m_InputAnalogActionHandle.GetHashCode();
		public static bool operator ==(InputAnalogActionHandle_t x, InputAnalogActionHandle_t y) => x.m_InputAnalogActionHandle == y.m_InputAnalogActionHandle;
		public static bool operator !=(InputAnalogActionHandle_t x, InputAnalogActionHandle_t y) => !(x == y);
	}

	public struct InputDigitalActionHandle_t : System.IEquatable<InputDigitalActionHandle_t>
	{
		public ulong m_InputDigitalActionHandle;
		public InputDigitalActionHandle_t(ulong value) { m_InputDigitalActionHandle = value; }
		public override string ToString() => m_InputDigitalActionHandle.ToString();
		public override bool Equals(object other) => other is InputDigitalActionHandle_t o && Equals(o);
		public bool Equals(InputDigitalActionHandle_t other) => m_InputDigitalActionHandle == other.m_InputDigitalActionHandle;
		public override int GetHashCode() => m_InputDigitalActionHandle.GetHashCode();
		public static bool operator ==(InputDigitalActionHandle_t x, InputDigitalActionHandle_t y) => x.m_InputDigitalActionHandle == y.m_InputDigitalActionHandle;
		public static bool operator !=(InputDigitalActionHandle_t x, InputDigitalActionHandle_t y) => !(x == y);
	}
}
