/*
 * Handles level-select buttons. Play loads the scene named after selectedLevel, or scene "1" when
 * currentLevel is -1. The arrow buttons are relayed as the static shiftLeft and shiftRight events,
 * which LevelOrganizer handles. Back loads Home.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelButtonManager : MonoBehaviour {
	public delegate void shiftPage();
	public static event shiftPage shiftLeft;
	public static event shiftPage shiftRight;
	public GameObject LevelPage;
    public GameObject StartGamePrefab;
    public GameObject LockedPrefab;
	private readonly Vector3 _shiftValue = new Vector3(2000, 0, 0);
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable()
	{
        
	}

	void OnDisable()
	{
       
	}
	
	public void OnClicked()
	{
		if (PlayerPrefs.GetInt("currentLevel") == -1) {
			SceneManager.LoadScene("1");
		} else {
			// Level scenes are named by their number, matching the int.Parse in
			// GamePlayController.Start.
			SceneManager.LoadScene (PlayerPrefs.GetInt("selectedLevel").ToString());
		}
	}
	public void ClickLeftArrow()
	{
		if (LevelButtonManager.shiftLeft != null) {
			// With no subscriber, for example no LevelOrganizer enabled, the click does nothing.
			LevelButtonManager.shiftLeft ();
		}
	}
	
	public void ClickRightArrow()
	{
		if (LevelButtonManager.shiftRight != null) {
			LevelButtonManager.shiftRight ();
		}
	}

    public void BackHomeScreen()
    {
        SceneManager.LoadScene("Home");
    }

}
