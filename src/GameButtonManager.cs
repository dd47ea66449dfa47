/*
 * Handles the game screen's UI actions: scene navigation, a hint popup, a rewarded ad and opening
 * an external page. ShowTipPopup places the popup under the assigned canvas. ShowHint broadcasts
 * NotifyHint with the position of the first active button in GamePlayController.buttonLists, then
 * starts the ad. ShowHint and DestoryPopup destroy the parent of the object they sit on, so they
 * close a panel only when this component is on one of its children.
 */
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityEngine;
using UnityEngine.UI;


public class GameButtonManager : MonoBehaviour {

    // custom delegate

    public delegate void hintNoficiation ( Vector3 hint );

    // custom event

    public static event hintNoficiation NotifyHint;

    public GameObject HintPrefab;

    public Canvas canvas;

    // Use this for initialization
    void Start () {
        
    }

    // Update is called once per frame
    void Update () {

        

    }

    public void BackToLevelSelect () {

        SceneManager.LoadScene ( "LevelSelect" );
    }

    public void ShowTipPopup () {

        GameObject popup = Instantiate ( HintPrefab );

        // SetParent keeps world position, so local position and scale are reset afterwards to
        // center the popup on the canvas at unit scale.
        popup.transform.SetParent ( this.canvas.transform );

        popup.transform.localPosition = new Vector3 ( 0.0f, 0.0f, 0.0f );

        popup.transform.localScale = new Vector3 ( 1f, 1f, 1f );

        popup.GetComponentInChildren<Text>().text = "Watch A Video to get a hint?";
    }

    public void ShowAdVideo () {

        ShowRewardedAd ();
    }

    public void DestoryPopup () {

        

        GameObject panel = this.transform.parent.gameObject;

        Destroy ( panel );


    }

    public void ShowHint () {

        var buttons = GamePlayController.buttonLists;

        foreach ( var button in buttons ) {

            // Only the first active button is hinted; with no subscribers or no active buttons,
            // nothing is sent.
            if ( button.activeSelf && NotifyHint != null  ) {

                NotifyHint ( button.transform.localPosition );

                break;
            }

        }

        // The hint is sent before the ad and does not depend on its result; the ad plays only if
        // it is ready.
        ShowAdVideo ();

        GameObject panel = this.transform.parent.gameObject;

        Destroy ( panel );
    }
    

    public void OpenProductLink () {

        Application.OpenURL ( "https://play.google.com/store/apps/details?id=com.example.bubblegame&hl=zh_CN" );
    }

    public void ReloadScene () {

        SceneManager.LoadScene ( SceneManager.GetActiveScene ().buildIndex );

    }

    public void BackToLevelSelectScene () {

        SceneManager.LoadScene ( "LevelSelect" );


    }

    public void LoadNextScene () {

        // GetInt returns 0 for a missing key, so a first call stores 1.
        PlayerPrefs.SetInt ( "selectedLevel" ,PlayerPrefs.GetInt ( "selectedLevel" ) + 1);

        Debug.Log ( "selectedScene +1 ed!!!" + PlayerPrefs.GetInt ( "selectedLevel" ) );

        // The active scene is reloaded rather than a different one; only the stored value changes.
        SceneManager.LoadScene ( SceneManager.GetActiveScene ().name);

    }

    // Show Reward Ad

    public void ShowRewardedAd()
    {
        if (Advertisement.IsReady ( "rewardedVideo" ) )
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show ( "rewardedVideo", options );
        }
    }

    /// <summary>
    /// Only logs the outcome; nothing is granted here for a finished ad.
    /// </summary>
    private void HandleShowResult ( ShowResult result )
    {
        switch ( result )
        {
            case ShowResult.Finished:
                Debug.Log ( "The ad was successfully shown." );
                break;
            case ShowResult.Skipped:
                Debug.Log ( "The ad was skipped before reaching the end." );
                break;
            case ShowResult.Failed:
                Debug.LogError ( "The ad failed to be shown." );
                break;
        }
    }
}
