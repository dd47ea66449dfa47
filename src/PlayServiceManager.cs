/*
 * Keeps one persistent object that starts an ad banner and follows the game-service connection.
 * Connect and disconnect callbacks log the player and store isLoggedInGoogle in PlayerPrefs.
 * ShowLadder connects first when not connected, and shows the leaderboards otherwise.
 */
using UnityEngine;

public class PlayServiceManager : MonoBehaviour {
    private string LEADERBOARD_ID = "Score_Leaderboard";
    private string LEADERBOARD_NAME = "testing leaderboard";
    private int bannerID;
    /// <summary>
    /// The first instance to reach Start. Later instances see it set and do not persist.
    /// </summary>
    private static PlayServiceManager manager;

    // Use this for initialization
    void Start()
    {
        // The first copy is kept across scene loads so the banner and the service callbacks
        // outlive the starting scene. A copy in a reloaded scene only serves its buttons.
        if (manager != null)
        {
            // Calling OnDisable directly unsubscribes this duplicate from the service events, but
            // the object stays active so its buttons still work.
            this.OnDisable();
            return;
        }
        manager = this;
        DontDestroyOnLoad(this.gameObject);
        this.InitiateBanner();
    }

    // Update is called once per frame
    void Update () {
		
	}

    void OnEnable()
    {
        // OnEnable runs before Start, so a duplicate is subscribed until its Start unsubscribes
        // it.
        UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;
        UM_GameServiceManager.OnPlayerConnected += SaveGoogleConnectionStatus;
        UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;
        UM_GameServiceManager.OnPlayerDisconnected += SaveGoogleConnectionStatus;
    }

    void OnDisable()
    {
        UM_GameServiceManager.OnPlayerConnected -= OnPlayerConnected;
        UM_GameServiceManager.OnPlayerConnected -= SaveGoogleConnectionStatus;
        UM_GameServiceManager.OnPlayerDisconnected -= OnPlayerDisconnected;
        UM_GameServiceManager.OnPlayerDisconnected -= SaveGoogleConnectionStatus;
    }

    //Connect To Google
    public void ConnectToGoogle()
    {
        SA_Singleton<UM_GameServiceManager>.instance.Connect();
        Debug.Log("Tried to connect Google");
    }

    private void OnPlayerConnected()
    {
        Debug.Log("Player Connected");
        if (SA_Singleton<UM_GameServiceManager>.instance.player != null)
        {
            Debug.Log("ID: " + SA_Singleton<UM_GameServiceManager>.instance.player.PlayerId);
            Debug.Log("Name: " + SA_Singleton<UM_GameServiceManager>.instance.player.Name);
        }
    }
    private void OnPlayerDisconnected()
    {
        Debug.Log("Player Disconnected");
    }

    // 1 once connected, 0 once disconnected.
    private void SaveGoogleConnectionStatus()
    {
        // Reads the state at callback time rather than trusting which event fired.
        PlayerPrefs.SetInt("isLoggedInGoogle", SA_Singleton<UM_GameServiceManager>.instance.ConnectionSate == UM_ConnectionState.CONNECTED ? 1 : 0);
    }

    //Show Leaderboard
    public void ShowLadder()
    {
        // When disconnected a click only starts the connection, so a second click is needed to see
        // the leaderboards.
        if (SA_Singleton<UM_GameServiceManager>.Instance.ConnectionSate != UM_ConnectionState.CONNECTED)
        {
            this.ConnectToGoogle();
        }
        else
        {
            SA_Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardsUI();
        }
    }
    //Banner Setting Prefab
    void InitiateBanner()
    {
        UM_AdManager.Init();
        this.bannerID = UM_AdManager.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.BANNER);
    }
}
