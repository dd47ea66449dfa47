using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start popup of a level: its first three children are the star images.
/// </summary>
public class PlayPopup : MonoBehaviour {
    public Sprite yellowStar;
    public Sprite greyStar;

    public void Open () {
        // The opener gives the popup a zero scale; it opens at full size.
        this.transform.localScale = new Vector3 ( 1, 1, 1 );
    }

    public void SetAchievedStars ( int number ) {
        for ( int i = 0; i < 3; i++ ) {
            this.transform.GetChild ( i ).GetComponent<Image> ().sprite = i < number ? this.yellowStar : this.greyStar;
        }
    }
}
