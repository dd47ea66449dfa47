/*
 * Runs one spot-the-difference level. Start stores the numeric scene name as currentLevel, loads
 * hotspot coordinates from the XML resource into localAxisList, then picks the five coordinates
 * and two sprites for selectedLevel and spawns a pair of buttons for each coordinate, one per
 * image, 440 units apart vertically. ReadAxisFromXML must run before InitiateHiddenButtons because
 * it overwrites the array that the spawning reads. GameButtonController clicks raise the found
 * counter and ask FindMatchingButton for the partner position, which is broadcast through
 * buttonNotification. Once every pair is found a win popup appears and finishedLevels may advance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Xml;

public class GamePlayController : MonoBehaviour
{
	public delegate void NotifyMatchingButton(Vector3 position);
	public delegate void NotifyHintButton(Vector3 position);
	/// <summary>
	/// Raised by NotifyButton with the position of the partner of the clicked button.
	/// </summary>
	public static event NotifyMatchingButton buttonNotification;
	public static event NotifyHintButton hintNotification;
    public GameObject originalImage, revisedImage;
    private Vector3 originalImageAxis;
    private Vector3 revisedImageAxis;
	public GameObject prefabButton;
	public GameObject canvas;
	private GameObject currentButton;
	private GameObject secondButton;
	public GameObject levelText;
	private float imageWidth;
	private float imageHight;
	private int totalHiddenObjects;
	private int foundObjects;
	public GameObject winGamePrefab;
	/// <summary>
	/// Local positions of the buttons on the first image for the selected level; secondAxisList
	/// holds the same points moved up by 440.
	/// </summary>
	private List<Vector3> axisList = new List<Vector3>();
	private List<Vector3> secondAxisList = new List<Vector3>();
	/// <summary>
	/// Holds only the first button of each pair, the "A" buttons.
	/// </summary>
	public static List<GameObject> buttonLists = new List<GameObject> ();
	public Sprite[] imageList;
	/// <summary>
	/// Flat table with NUMBEROFDIFFERENCE consecutive entries per level, so level n uses indices
	/// (n-1)*5 to (n-1)*5+4.
	/// </summary>
	public Vector3[] localAxisList;
	private static int NUMBEROFDIFFERENCE = 5;
	private Vector3 matchingButtonPosition;
	// Use this for initialization
	void Start ()
	{
		Scene scene = SceneManager.GetActiveScene ();
        // The scene name is parsed as an integer, so level scenes must be named with digits only
        // or int.Parse throws.
        PlayerPrefs.SetInt("currentLevel", int.Parse(scene.name));
        ReadAxisFromXML();
		InitiateHiddenButtons ();
		this.levelText.GetComponent<Text>().text = "0/" + this.totalHiddenObjects + " Found";
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnEnable()
	{
		GameButtonController.OnClicked += this.UpdateText;
		GameButtonController.OnClickedPosition += this.FindMatchingButton;
	}

	void OnDisable(){
		GameButtonController.OnClicked -= this.UpdateText;
		GameButtonController.OnClickedPosition -= this.FindMatchingButton;
	}
	
	public void InitiateHiddenButtons(){
		this.originalImageAxis = this.originalImage.transform.position;
		this.revisedImageAxis = this.revisedImage.transform.position;
        this.imageWidth = Screen.width;
        this.imageHight = (Screen.height - 200) / 2;
        int currentLevel = PlayerPrefs.GetInt("selectedLevel");
        Debug.Log("Current Level:" + currentLevel);
        for (int i = 0; i < NUMBEROFDIFFERENCE; i++)
        {
            // selectedLevel must be 1 or more. With selectedLevel 3 the loop copies indices 10 to
            // 14.
            this.axisList.Add(localAxisList[(currentLevel - 1) * NUMBEROFDIFFERENCE + i]);
            Debug.Log("The axis is X:" + localAxisList[(currentLevel - 1) * NUMBEROFDIFFERENCE + i].x
                + " Y: " + localAxisList[(currentLevel - 1) * NUMBEROFDIFFERENCE + i].y);
        }
        // Each level uses two adjacent sprites. Level 3 takes imageList[4] as the original and
        // imageList[5] as the revised image.
        this.originalImage.GetComponent<Image>().sprite = imageList[2 * (currentLevel - 1)];
        this.revisedImage.GetComponent<Image>().sprite = imageList[2 * currentLevel - 1];
        this.totalHiddenObjects = axisList.Count;
		// The static list outlives the scene, so the buttons of an earlier load, now destroyed,
		// are dropped first.
		buttonLists.Clear ();
		int count = 0;
		foreach (Vector3 axis in this.axisList) {
			if (this.prefabButton != null) {
				currentButton = Instantiate (this.prefabButton, new Vector3(0,0),default(Quaternion));
				currentButton.GetComponent<RectTransform>().SetParent(this.canvas.transform);
				currentButton.GetComponent<RectTransform>().localPosition = axis;
				currentButton.name = "Button" + count + "A";
				buttonLists.Add (this.currentButton);
                // The 440 offset ties each A button to its B button, and FindMatchingButton relies
                // on the same constant to go from one to the other.
                this.secondAxisList.Add(axis + new Vector3(0, 440, 0));
				secondButton = Instantiate (this.prefabButton, new Vector3(0,0),default(Quaternion));
				secondButton.GetComponent<RectTransform>().SetParent(this.canvas.transform);
				secondButton.GetComponent<RectTransform>().localPosition = axis + new Vector3(0, 440, 0);
				secondButton.name = "Button" + count + "B";
			}
			count++;
		}
	}
    private void UpdateText() {
		this.foundObjects++;
		// Extra clicks beyond the total still increment foundObjects, but the label stops at
		// total/total.
		if (this.foundObjects <= this.totalHiddenObjects) {
			this.levelText.GetComponent<Text> ().text = this.foundObjects + "/" + this.totalHiddenObjects + " Found";
		}
		if (this.foundObjects == this.totalHiddenObjects) {
			this.ShowWinPopup ();
			// Progress advances only when the level just won, selectedLevel, is the next one to
			// clear, so replaying an earlier level changes nothing.
			if ((PlayerPrefs.GetInt("selectedLevel")) == (PlayerPrefs.GetInt("finishedLevels") + 1))
			{
				PlayerPrefs.SetInt("finishedLevels", (PlayerPrefs.GetInt("finishedLevels") + 1));
			}
		}
	}

	/// <summary>
	/// Searches both lists with Vector3 ==. A hit in axisList maps (100,-200,0) to (100,240,0), and
	/// a hit in secondAxisList maps it back. The second loop runs even after a first-list hit. A
	/// position found in neither list broadcasts whatever matchingButtonPosition held before, which
	/// starts as zero.
	/// </summary>
	private Vector3 FindMatchingButton(Vector3 clickedButtonPosition) {
		foreach (Vector3 axis in this.axisList) {
			if (axis == clickedButtonPosition) {
				this.matchingButtonPosition = axis + new Vector3 (0,440,0);
				break;
			}
		}

		foreach (Vector3 axis in this.secondAxisList) {
			if (axis == clickedButtonPosition) {
				this.matchingButtonPosition = axis - new Vector3 (0,440,0);
				break;
			}
		}
		NotifyButton (this.matchingButtonPosition);
		return this.matchingButtonPosition;
	}

	private void NotifyButton(Vector3 buttonPosition) {
		if (buttonNotification != null) {
			buttonNotification (buttonPosition);
		}
	}

	private void ShowWinPopup() {
		GameObject winGame = Instantiate<GameObject> (this.winGamePrefab);
		winGame.transform.SetParent (this.canvas.transform);
		winGame.transform.localPosition = new Vector3 (-10, 50, 0);
		winGame.transform.localScale = new Vector3 (0.5f, 0.5f);
		// Moved to the end of the canvas children so it draws above the buttons.
		winGame.transform.SetAsLastSibling ();
	}

    /// <summary>
    /// Expects a "root" element whose AXIS children each hold an X element. Any other child is read
    /// as Y, and elements not named AXIS are skipped. An AXIS with no X reuses the previous xValue.
    /// Entries are written from index 0 in file order, so the array must be at least as long as the
    /// AXIS count. If the resource is missing, the inspector values stay.
    /// </summary>
    private void ReadAxisFromXML()
    {
        int xValue = 0;
        int yValue = 0;
        int localIndex = 0;
        bool hasX = false;
        // A build packs the Resources folder, so the file is loaded by name and not from a path.
        TextAsset axisFile = Resources.Load<TextAsset>("imageaxis");
        XmlDocument xmlDoc = new XmlDocument();
        // A null resolver stops the parser from fetching external DTDs or entities.
        xmlDoc.XmlResolver = null;
        if (axisFile != null)
        {
            xmlDoc.LoadXml(axisFile.text);
            XmlNodeList axisNodes = xmlDoc.SelectSingleNode("root").ChildNodes;
            
            foreach(XmlElement node in axisNodes)
            {
                Debug.Log("Current node name:" + node.Name);
                if (node.Name == "AXIS")
                {
                    foreach (XmlElement coordinate in node)
                    {
                        if (coordinate.Name == "X")
                        {
                            xValue = Int32.Parse(coordinate.InnerText);
                        }
                        else
                        {
                            yValue = Int32.Parse(coordinate.InnerText);
                        }
                    }
                    localAxisList[localIndex] = new Vector3(xValue, yValue, 0);
                    localIndex++;
                }
            }
        }
    }

}
