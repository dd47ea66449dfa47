/*
 * Each instance is a clickable spot that, once found, leaves a red circle at its own local
 * position on the Canvas and hides itself. FoundDifference raises OnClicked and then
 * OnClickedPosition with that position. HideMatching, fed by
 * GamePlayController.buttonNotification, marks and hides any other button at the same position.
 * ShowHint answers GameButtonManager.NotifyHint by attaching a green circle to the active listed
 * button at the hinted position. Handlers are attached only while the object is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameButtonController : MonoBehaviour {

    public delegate void ClickAction ();

    public delegate Vector3 ClickButton ( Vector3 position );

    public static event ClickAction OnClicked;

    public static event ClickButton OnClickedPosition;

    public GameObject redCircle;

    public GameObject greenCircle;

    private GameObject _levelText;

    // Use this for initialization
    void Start () {
        _levelText = GameObject.Find ( "Level Text" );
    }

    void OnEnable () {

        GamePlayController.buttonNotification += HideMatching;

        GameButtonManager.NotifyHint += ShowHint;
    }

    void OnDisable () {

        GamePlayController.buttonNotification -= HideMatching;

        GameButtonManager.NotifyHint -= ShowHint;
    }

    // Update is called once per frame
    void Update () {

    }

    public void FoundDifference () {

        // Instantiate treats the vector as a world position, and SetParent keeps world position,
        // so the local position is assigned again after parenting to land on the button's spot.
        GameObject circle = Instantiate ( redCircle, this.gameObject.GetComponent<RectTransform> ().localPosition, new Quaternion () );

        circle.transform.SetParent ( GameObject.Find ( "Canvas" ).transform );

        circle.GetComponent<RectTransform> ().localPosition = this.gameObject.transform.localPosition;

        // Fixes the circle's place among the Canvas children, which sets its draw order relative
        // to its siblings.
        circle.transform.SetSiblingIndex ( 6 );

        // Deactivating before raising the events runs OnDisable, so this button's own HideMatching
        // and ShowHint no longer respond to what follows.
        this.gameObject.SetActive ( false );

        if ( OnClicked != null ) {

            OnClicked ();
        }

        // pass the position to notify all buttons
        if ( OnClickedPosition != null ) {

            OnClickedPosition ( this.gameObject.transform.localPosition );

        }

    }

    // hide all matching buttons

    public void HideMatching ( Vector3 buttonPosition ) {

        // Unity's Vector3 equality is approximate, so positions differing only by tiny floating
        // error still match.
        if ( this.gameObject.transform.localPosition == buttonPosition ) {

            GameObject circle = Instantiate ( redCircle, this.gameObject.GetComponent<RectTransform> ().localPosition, new Quaternion () );

            circle.transform.SetParent ( GameObject.Find ( "Canvas" ).transform);

            circle.GetComponent<RectTransform> ().localPosition = this.gameObject.transform.localPosition;

            circle.transform.SetSiblingIndex ( 6 );

            this.gameObject.SetActive ( false );

        }
    }

    public void ShowHint ( Vector3 buttonPosition ) {

        if ( this.gameObject.transform.localPosition == buttonPosition ) {

            GameObject circle = Instantiate ( greenCircle, this.gameObject.GetComponent<RectTransform> ().localPosition, new Quaternion () );

            Debug.Log ( "Try to locate hint, length of buttonlist: " + GamePlayController.buttonLists.Count);

            foreach ( GameObject button in GamePlayController.buttonLists ) {
                
                // The unparented circle's local position equals its spawn vector, so this finds
                // the active listed button at the hinted position.
                if ( button.transform.localPosition == circle.transform.localPosition && button.activeSelf == true) {

                    Debug.Log ( "The location is x:" + button.transform.localPosition.x );

                    Debug.Log ( "The location of circle is x:" + circle.transform.localPosition.x );

                    circle.transform.SetParent ( button.transform );

                    break;

                }

            }

            // Centers the circle on the button it was parented to; if none matched, it stays
            // unparented and moves to the origin.
            circle.GetComponent<RectTransform> ().localPosition = Vector3.zero;
        }

    }

}
