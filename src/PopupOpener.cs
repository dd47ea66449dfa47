using UnityEngine;

/// <summary>
/// Base of the buttons that open a popup on the scene's canvas.
/// </summary>
public abstract class PopupOpener : MonoBehaviour {
    public GameObject popupPrefab;
    public GameObject LockedPrefab;
    protected GameObject m_canvas;

    void Start () {
        m_canvas = GameObject.Find ( "Canvas" );
    }

    public abstract void OpenPopup ();
}
