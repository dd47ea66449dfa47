/*
 * Opens a popup for a level button. Locked buttons show LockedPrefab. Others open a PlayPopup
 * showing three stars if finishedLevels reaches this level, and store the level number, parsed
 * from the object name that LevelOrganizer sets, as selectedLevel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayPopupOpener : PopupOpener {
    public int starsObtained = 0;
    public bool isLocked = true;
	public override void OpenPopup()
	{
		if (this.isLocked) {
			CreateLockedGamePopup();
		}
		else {
			CreateStartGamePopup();
		}
		
	}

    public void SetStars(int number)
    {
        this.starsObtained = number;
    }

	private void CreateStartGamePopup() {
		GameObject popup = Instantiate<GameObject>(popupPrefab);
		popup.SetActive (true);
		popup.transform.localScale = Vector3.zero;
		// worldPositionStays false keeps the zero scale and local values relative to the canvas.
		popup.transform.SetParent (m_canvas.transform, false);
		PlayPopup playPopup = popup.GetComponent<PlayPopup>();
		playPopup.Open();
        
        // With finishedLevels 5, button "5" gets 3 stars and button "6" gets 0. The value passed
        // to SetStars earlier is overwritten here.
        if (PlayerPrefs.GetInt("finishedLevels") >= int.Parse(this.transform.name))
        {
            starsObtained = 3;
        }
        else
        {
            starsObtained = 0;
        }
        playPopup.SetAchievedStars(this.starsObtained);
        // LevelButtonManager.OnClicked later loads the scene named by this value.
        PlayerPrefs.SetInt("selectedLevel", int.Parse(this.transform.name));
	}

	private void CreateLockedGamePopup() {
		GameObject lockedGamePopup = Instantiate<GameObject> (LockedPrefab);
		lockedGamePopup.SetActive (true);
		lockedGamePopup.transform.localScale = Vector3.zero;
		lockedGamePopup.transform.SetParent (m_canvas.transform, false);
	}
}
