/*
 * Drives the home menu and its popups. Play loads LevelSelect. Review, Share and Settings create
 * popups under the object named Canvas. The same component on a button inside a popup acts on that
 * popup through its parent. OpenSharePopup maps a key string to a popup name and prompt, and
 * MoreGame dispatches on that name to open a URL or quit, so the names set in both places must
 * match.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuButtonController : MonoBehaviour {
	public GameObject popupMenu;
    public GameObject settingMenu;
	private string ReviewComment = "Would you like to give us a 5-star review?";
	private string ShareComment = "Would you like to share the game?";
	private string MoreGameComment = "Would you like to try our other games?";
	private string ExitComment = "Would you like to quit the game?";
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void OnclickPlay()
    {
		SceneManager.LoadScene("LevelSelect");
	}

    public void ShareGame()
    {
		// Passes the key "ShareComment", the field's name as a string, not its text.
		OpenSharePopup ("ShareComment");
    }

	public void Review() 
	{
		// Builds the review popup directly rather than through OpenSharePopup, naming it "Review"
		// so MoreGame recognises it.
		GameObject reviewGameObject = Instantiate (this.popupMenu, new Vector3 (0, 0, 0),default(Quaternion));
		reviewGameObject.transform.name = "Review";
		reviewGameObject.transform.SetParent (GameObject.Find("Canvas").transform);
		reviewGameObject.GetComponentInChildren<Text> ().text = "Would you like to give us a 5-star review?";
		reviewGameObject.transform.localPosition = new Vector3(0,0,0);
		reviewGameObject.transform.localScale = new Vector3(1,1,0);
	}

	public void OnDisable()
	{
	}

	public void MoreGame() 
	{
		// The button must be a direct child of the popup, since only the parent's name is checked.
		string parentName = this.transform.parent.name;
		if (string.Compare (parentName, "Review") == 0) {
			// go to Website
			Application.OpenURL ("http://www.google.com");
		} else if (string.Compare (parentName, "Share") == 0) {
			// go to App Store
			Application.OpenURL ("https://play.google.com/store/apps/dev?id=0000000000000000000");
		} else if (string.Compare (parentName, "More Game") == 0) {
			// go to FB
			Application.OpenURL ("http://www.facebook.com");
		} else if (string.Compare (parentName, "Exit") == 0) {
			// Quit has no effect in the editor.
			Application.Quit ();
		}
	}

	public void OpenSharePopup(string comment) 
	{
		GameObject popup = Instantiate (this.popupMenu, new Vector3 (0, 0, 0),default(Quaternion));
		// An unknown key leaves the prefab's text and the instance's default name ending in
		// "(Clone)", which MoreGame matches with nothing.
		if (string.Compare (comment, "ReviewComment") == 0) {
			popup.transform.name = "Review";
			popup.GetComponentInChildren<Text> ().text = this.ReviewComment;
		} else if (string.Compare (comment, "ShareComment") == 0) {
			popup.transform.name = "Share";
			popup.GetComponentInChildren<Text> ().text = this.ShareComment;
		} else if (string.Compare (comment, "MoreGameComment") == 0) {
			popup.transform.name = "More Game";
			popup.GetComponentInChildren<Text> ().text = this.MoreGameComment;
		} else if (string.Compare (comment, "ExitComment") == 0) {
			popup.transform.name = "Exit";
			popup.GetComponentInChildren<Text> ().text = this.ExitComment;
		}
		// GameObject.Find returns an active object named Canvas, so one must exist in the scene.
		popup.transform.SetParent (GameObject.Find("Canvas").transform);
		popup.transform.localPosition = new Vector3(0,0,0);
		popup.transform.localScale = new Vector3(1,1,0);
	}

	public void DestroyPopup() {
		// Removes the whole popup, the parent of the button carrying this component.
		Destroy (this.transform.parent.gameObject);

	}

	public void OpenSettingPopup() {
        // Positioned after parenting, so it is centred on the canvas.
        GameObject setting = Instantiate<GameObject>(this.settingMenu);
		setting.transform.SetParent (GameObject.Find("Canvas").transform);
        setting.transform.localPosition = Vector3.zero;
	}
}
