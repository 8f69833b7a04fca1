// Replaces the Steamworks.NET plug-in as on a machine with no Steam client running: nothing initialises, nothing is licensed.
using System;
using System.Text;

namespace Steamworks
{
	public enum EResult
	{
		k_EResultOK = 1,
	}

	public struct AppId_t
	{
		public static readonly AppId_t Invalid = new AppId_t(0);

		public uint m_AppId;

		public AppId_t(uint value) { m_AppId = value; }

		public static explicit operator uint(AppId_t that) { return that.m_AppId; }
	}

	public struct HAuthTicket
	{
		public static readonly HAuthTicket Invalid = new HAuthTicket();

		public uint m_HAuthTicket;
	}

	public struct CSteamID
	{
		public ulong m_SteamID;

		public override string ToString() { return m_SteamID.ToString(); }
	}

	public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);

	/// <summary>No Steam client: the API does not start, and the licence check asks for a restart through Steam.</summary>
	public static class SteamAPI
	{
		public static bool IsSteamRunning() { return false; }

		/// <summary>True: the game was not launched through a Steam client that licenses it, so the caller must quit.</summary>
		public static bool RestartAppIfNecessary(AppId_t unOwnAppID) { return true; }

		public static bool Init() { return false; }

		public static void RunCallbacks() { }

		public static void Shutdown() { }
	}

	public static class Packsize
	{
		public static bool Test() { return true; }
	}

	public static class DllCheck
	{
		public static bool Test() { return true; }
	}

	public static class SteamClient
	{
		public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction) { }
	}

	/// <summary>With no Steam user signed in there is no id and no ticket.</summary>
	public static class SteamUser
	{
		public static CSteamID GetSteamID() { return new CSteamID(); }

		public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
		{
			pcbTicket = 0;
			return HAuthTicket.Invalid;
		}
	}

	public static class SteamUserStats
	{
		public static bool RequestCurrentStats() { return false; }

		public static bool SetAchievement(string pchName) { return false; }

		public static bool StoreStats() { return false; }
	}

	/// <summary>No Steam client: no app is running under Steam.</summary>
	public static class SteamUtils
	{
		public static AppId_t GetAppID() { return AppId_t.Invalid; }
	}

	public static class SteamFriends
	{
		public static string GetPersonaName() { return string.Empty; }
	}

	/// <summary>A registration for a Steam callback; with no client running none is ever dispatched.</summary>
	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		readonly DispatchDelegate func;

		Callback(DispatchDelegate func) { this.func = func; }

		public static Callback<T> Create(DispatchDelegate func) { return new Callback<T>(func); }
	}

	public struct GetAuthSessionTicketResponse_t
	{
		public EResult m_eResult;
	}

	public struct MicroTxnAuthorizationResponse_t
	{
		public uint m_unAppID;
		public ulong m_ulOrderID;
		public byte m_bAuthorized;
	}

	public struct UserStatsReceived_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserAchievementStored_t
	{
	}
}
