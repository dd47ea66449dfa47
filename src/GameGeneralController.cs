/*
 * Keeps one controller alive across scene loads and holds game-wide settings and progress. Sound
 * and music flags are static and switched on in Start; the unlocked-level count lives in
 * PlayerPrefs under "levels", raised by LevelUp and read by GetLevel.
 */
using UnityEngine;

public class GameGeneralController : MonoBehaviour {

    public static GameGeneralController controller;

    public GameObject settingPrefab;

    private static bool isSoundOn;

    private static bool isMusicOn;

    public static bool IsSoundOn {
        get { return isSoundOn; }
        set { isSoundOn = value; }
    }

    public static bool IsMusicOn {
        get { return isMusicOn; }
        set { isMusicOn = value; }
    }


    // Use this for initialization
    void Start () {

        Debug.Log ( "Current Level" + PlayerPrefs.GetInt ( "currentLevel" ) );

        Debug.Log ( "Unlocked levels" + PlayerPrefs.GetInt ( "levels" ) );

        IsSoundOn = true;

        IsMusicOn = true;
    }

    // Update is called once per frame
    void Update () {
		
	}

    // make GameGeneralController "static", share the states

    void Awake()
    {
        // The first instance survives scene loads and becomes controller; any later copy, such as
        // one from reloading a scene that contains it, destroys itself.
        if (controller == null) {
            DontDestroyOnLoad ( gameObject );
            controller = this;

        } 
        
        else if (controller != this)
        {
            Destroy(gameObject);
        }
    }

    public static void LevelUp ()
    {
        // A missing key reads as 0, so the first LevelUp stores 1.
        PlayerPrefs.SetInt ( "levels", PlayerPrefs.GetInt ( "levels" )+1 );

        Debug.Log ( "Current Level: " + PlayerPrefs.GetInt ( "levels" ) );
    }

    public static int GetLevel ()
    {
        return PlayerPrefs.GetInt ( "levels" );
    }

    public void OpenSettingPopup ( )
    {
        GameObject popup = Instantiate ( settingPrefab );

        // Fails if no object named Canvas exists in the loaded scene, since Find then returns
        // null.
        popup.transform.SetParent ( GameObject.Find ( "Canvas" ).transform );

        popup.transform.localPosition = Vector3.zero;

    }

}
