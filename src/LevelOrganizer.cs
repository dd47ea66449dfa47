/*
 * Builds the level-select grid. Start spreads the pages 2000 units apart along x, and
 * InitiateStars marks each of one reused set of twelve level buttons as completed, next playable
 * or locked from the finishedLevels count. Arrow events from LevelButtonManager move currentPage
 * within 0 to 4, renumber the same buttons for that page and recompute their state. Awake runs
 * InitiateStars before Start lays out the pages.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelOrganizer : MonoBehaviour {
    public GameObject[] levelPages;
    public GameObject[] levels;
    public GameObject PopupPrefab;
    public GameObject LockPrefab;
    /// <summary>
    /// Set from levelPages.Length in Start and used only there.
    /// </summary>
    private int numberOfPages;
    public Sprite yellowStar;
    public Sprite greyStar;
    /// <summary>
    /// Page index. Button i on page p stands for level i + 1 + p*12.
    /// </summary>
    public int currentPage;
    private int shift = 2000;
    private int LEVELSINPAGE = 12;

    // Use this for initialization
    void Start () {
        numberOfPages = levelPages.Length;
        for (int i = 0; i < numberOfPages; i++)
        {
            if (i != 0) {
                // Page 0 keeps its position. Page 2, for example, goes to x = 4000 at its own y.
                Vector3 newPosition = new Vector3(shift * i, levelPages[i].transform.localPosition.y,0);
                levelPages[i].transform.localPosition = newPosition;
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void Awake()
    {
        InitiateStars();
    }
	void OnEnable()
	{
		LevelButtonManager.shiftRight += this.ClickRight;
		LevelButtonManager.shiftLeft += this.ClickLeft;
	}
	
	void OnDisable()
	{
		LevelButtonManager.shiftRight -= this.ClickRight;
		LevelButtonManager.shiftLeft -= this.ClickLeft;
	}

    public void InitiateStars()
    {
        // The number of levels cleared, so the next playable level has zero-based index
        // currentLevel.
        int currentLevel = PlayerPrefs.GetInt("finishedLevels");
		Debug.Log("Current Level:" + currentLevel);
        for (int i = 0; i < levels.Length; i++)
        {
            if (currentPage == 0) {
				// Labels are written here only on page 0. Other pages get their labels from
				// ChangeText before this runs.
				levels[i].transform.GetChild(2).GetComponent<Text>().text = (i + 1).ToString();
			}
			// Compares the zero-based absolute index with finishedLevels. With 14 finished on page
			// 1, buttons 0 and 1 (indices 12 and 13) are completed, button 2 (index 14) is
			// playable and the rest are locked.
			if ((i+(currentPage * LEVELSINPAGE)) < currentLevel) {
                levels[i].GetComponent<PlayPopupOpener>().SetStars(0);
                // Expects child 2 to be the label, child 3/2/0..2 the three star images and child
                // 4, if present, the lock overlay.
                levels[i].transform.GetChild(3).GetChild(2).GetChild(0).gameObject.GetComponent<Image>().sprite = this.yellowStar;
                levels[i].transform.GetChild(3).GetChild(2).GetChild(1).gameObject.GetComponent<Image>().sprite = this.yellowStar;
                levels[i].transform.GetChild(3).GetChild(2).GetChild(2).gameObject.GetComponent<Image>().sprite = this.yellowStar;
                levels[i].GetComponent<PlayPopupOpener>().isLocked = false;
                if (levels[i].transform.childCount >= 5)
                {
                    levels[i].transform.GetChild(4).gameObject.SetActive(false);
                }
            }
			else if ((i+(currentPage * LEVELSINPAGE)) == currentLevel) {
				levels[i].GetComponent<PlayPopupOpener>().SetStars(0);
				levels[i].transform.GetChild(3).GetChild(2).GetChild(0).gameObject.GetComponent<Image>().sprite = this.greyStar;
				levels[i].transform.GetChild(3).GetChild(2).GetChild(1).gameObject.GetComponent<Image>().sprite = this.greyStar;
				levels[i].transform.GetChild(3).GetChild(2).GetChild(2).gameObject.GetComponent<Image>().sprite = this.greyStar;
				levels[i].GetComponent<PlayPopupOpener>().isLocked = false;
				if (levels[i].transform.childCount >= 5)
				{
					levels[i].transform.GetChild(4).gameObject.SetActive(false);
				}

			}
			else
            {
				levels[i].GetComponent<PlayPopupOpener>().SetStars(0);
                levels[i].transform.GetChild(3).GetChild(2).GetChild(0).gameObject.GetComponent<Image>().sprite = this.greyStar;
                levels[i].transform.GetChild(3).GetChild(2).GetChild(1).gameObject.GetComponent<Image>().sprite = this.greyStar;
                levels[i].transform.GetChild(3).GetChild(2).GetChild(2).gameObject.GetComponent<Image>().sprite = this.greyStar;
                levels[i].GetComponent<PlayPopupOpener>().isLocked = true;
                // The lock is created only while the button has fewer than five children, which
                // makes it child 4. Later passes just toggle it.
                if (levels[i].transform.childCount < 5)
                {
                    GameObject lockObject = Instantiate<GameObject>(LockPrefab);
                    lockObject.transform.SetParent(levels[i].transform);
                    lockObject.transform.localPosition = new Vector3(100f, 50f);
                    lockObject.transform.localScale = new Vector3(0.3f, 0.3f);
                }
                else
                {
                    levels[i].transform.GetChild(4).gameObject.SetActive(true);
                }
                
            }
			// The name carries the absolute level number, which PlayPopupOpener parses into
			// selectedLevel.
			levels[i].name = (i+1+(this.currentPage*this.LEVELSINPAGE)).ToString();
		}
    }

	/// <summary>
	/// Labels the buttons consecutively from i + 1. ChangeText(12) gives 13 to 24.
	/// </summary>
	private void ChangeText(int i) {
		foreach (GameObject level in this.levels) {
			level.transform.GetChild(2).GetComponent<Text>().text = (i + 1).ToString();
			Debug.Log("button text changed to " + level.transform.GetChild(2).GetComponent<Text>().text);
			i++;
		}
	}

    public void ClickRight()
    {
        // Keeps the index within 0 to 4, five pages. InitiateStars runs even when the page is
        // already at the edge.
        if (currentPage >= 0 && currentPage < 4) {
			this.ChangeText ((currentPage + 1) * this.LEVELSINPAGE);
            currentPage++;
        }
        InitiateStars();
    }

    public void ClickLeft()
    {
        if (currentPage <= 4 && currentPage > 0) {
			this.ChangeText ((currentPage - 1) * this.LEVELSINPAGE);
			currentPage--;
        }
        InitiateStars();
    }
}
