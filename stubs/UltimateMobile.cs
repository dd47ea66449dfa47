// Stand-in for the Ultimate Mobile plug-in's Google Play sign-in, leaderboards and banner ads,
// services that cannot be had here: the player is this machine's user, and the leaderboards and
// banners are only logged.
using System;
using UnityEngine;

// One shared instance on an object that scene loads keep.
public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour, new() {
    static T shared;

    public static T instance {
        get {
            if (shared == null) {
                GameObject holder = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(holder);
                shared = holder.AddComponent<T>();
            }
            return shared;
        }
    }

    public static T Instance {
        get { return instance; }
    }
}

public enum UM_ConnectionState {
    DISCONNECTED,
    CONNECTED
}

public class UM_Player {
    public string PlayerId;
    public string Name;
}

public class UM_GameServiceManager : SA_Singleton<UM_GameServiceManager> {
    public static event Action OnPlayerConnected;
    public static event Action OnPlayerDisconnected;

    public UM_ConnectionState ConnectionSate;
    public UM_Player player;

    public void Connect() {
        ConnectionSate = UM_ConnectionState.CONNECTED;
        player = new UM_Player { PlayerId = Environment.UserName + "@" + Environment.MachineName, Name = Environment.UserName };
        if (OnPlayerConnected != null) {
            OnPlayerConnected();
        }
    }

    // The service's side: the player signed out.
    public void Disconnect() {
        ConnectionSate = UM_ConnectionState.DISCONNECTED;
        player = null;
        if (OnPlayerDisconnected != null) {
            OnPlayerDisconnected();
        }
    }

    public void ShowLeaderBoardsUI() {
        Debug.Log("Leaderboards shown");
    }
}

public enum GADBannerSize {
    BANNER
}

public static class UM_AdManager {
    static int lastBannerId;

    public static void Init() {
    }

    public static int CreateAdBanner(TextAnchor anchor, GADBannerSize size) {
        lastBannerId++;
        Debug.Log("Banner " + lastBannerId + ": " + size + " at " + anchor);
        return lastBannerId;
    }
}
