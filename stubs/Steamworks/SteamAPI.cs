// Stand-in for the Steam client API (Steamworks): SteamAPI start-up and the callback queue that
// RunCallbacks delivers, SteamUtils and SteamUser for the running app and logged-on user, the ID
// types, and Callback<T> registrations.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        private static readonly Queue<Action> pending = new Queue<Action>();

        // the stand-in client is always running
        public static bool Init()
        {
            return true;
        }

        // delivers what was queued before this call; callbacks queued while delivering wait for the next call
        public static void RunCallbacks()
        {
            for (int n = pending.Count; n > 0; n--)
            {
                pending.Dequeue()();
            }
        }

        internal static void Post<T>(T callback)
        {
            pending.Enqueue(() => Callback<T>.Dispatch(callback));
        }
    }

    public static class SteamUtils
    {
        // no app ID file: the stand-in runs as app 0
        private static readonly AppId_t appID = new AppId_t(0);

        public static AppId_t GetAppID()
        {
            return appID;
        }
    }

    public static class SteamUser
    {
        // individual account 1 in the public universe
        private static readonly CSteamID loggedOnUser = new CSteamID(76561197960265729UL);

        public static CSteamID GetSteamID()
        {
            return loggedOnUser;
        }
    }

    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }
    }

    public struct CSteamID
    {
        public ulong m_SteamID;

        public CSteamID(ulong id)
        {
            m_SteamID = id;
        }
    }

    // a plain app's game ID is its app ID
    public struct CGameID
    {
        public ulong m_GameID;

        public CGameID(AppId_t appID)
        {
            m_GameID = appID.m_AppId;
        }

        public static explicit operator ulong(CGameID gameID)
        {
            return gameID.m_GameID;
        }
    }

    // registrations live as long as the caller keeps the returned object
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        private static readonly List<WeakReference<Callback<T>>> registered = new List<WeakReference<Callback<T>>>();
        private readonly DispatchDelegate func;

        private Callback(DispatchDelegate func)
        {
            this.func = func;
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            Callback<T> callback = new Callback<T>(func);
            registered.Add(new WeakReference<Callback<T>>(callback));
            return callback;
        }

        internal static void Dispatch(T param)
        {
            registered.RemoveAll(r => !r.TryGetTarget(out _));
            foreach (WeakReference<Callback<T>> r in registered.ToArray())
            {
                Callback<T> callback;
                if (r.TryGetTarget(out callback)) callback.func(param);
            }
        }
    }
}
