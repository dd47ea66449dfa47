using UnityEngine.SceneManagement;
using UnityEngine;

public class SceneTransition : MonoBehaviour
{
    // Editor fields
    public string scene = "<Insert scene name>";
    public float duration = 1f;
    public Color color = Color.black;

    // Perform the transition
    public void PerformTransition()
    {
        // A missing or non-positive saved level falls back to level 1 in scene "1"; scene names
        // are level numbers.
        if ( PlayerPrefs.GetInt ( "currentLevel") <=0 ){

            PlayerPrefs.SetInt ( "selectedLevel", 1 );
            SceneManager.LoadScene ( "1" );

        } else {

            SceneManager.LoadScene ( PlayerPrefs.GetInt ( "currentLevel" ).ToString () ) ;
        }
        
    }
}
