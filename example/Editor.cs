// Does the Unity editor's part and no more: builds the scenes and prefabs that the scripts expect,
// loads the first scene, and passes each tap that a player types to the handler that the tapped
// button is wired to. Art is blank placeholder sprites.
using System;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// A button's inspector wiring: the handler gets the tapped object, so a prefab's copies stay wired.
public class Button : MonoBehaviour {
    public Action<GameObject> onClick;
}

public static class Editor {
    static GameObject confirmPopup, settingsPopup, startPopup, lockedPopup, differenceButton, hintPopup, winPopup, lockIcon;
    static Sprite yellowStar, greyStar;
    static readonly Sprite[] levelImages = new Sprite[6];

    public static void Main() {
        bool quit = false;
        // The stub's Application.Quit raises this event at once, so a handler that quits lets the
        // current view print and then stops the loop before the next line is read.
        Application.quitting += () => quit = true;
        Start();
        Console.Write(View());
        string line;
        while (!quit && (line = Console.ReadLine()) != null) {
            Tap(line.Trim());
            Console.Write(View());
        }
    }

    // Unloads everything, clears the saved values and opens the game at Home.
    public static void Start() {
        // Every root is destroyed, the kept "Prefabs" holder from an earlier Start included, so
        // calling Start again gives a fresh game. Clearing PlayerPrefs resets any saved progress
        // to zero.
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects()) {
            UnityEngine.Object.Destroy(root);
        }
        PlayerPrefs.DeleteAll();
        // Clearing first keeps a second Start from adding the scenes twice. The list position is
        // the build index: Home 0, LevelSelect 1, and the levels "1" to "3" at 2 to 4.
        SceneManager.buildOrder.Clear();
        AddScene("Home", BuildHome);
        AddScene("LevelSelect", BuildLevelSelect);
        for (int level = 1; level <= 3; level++) {
            AddScene(level.ToString(), BuildLevel);
        }
        // Must run before LoadScene(0) because BuildHome reads settingsPopup and confirmPopup. The
        // holder is kept, so LoadScene's clean-up passes over it.
        BuildPrefabs();
        SceneManager.LoadScene(0);
    }

    // Taps the active button of that name; the last one when several are, as it is drawn on top.
    public static void Tap(string name) {
        // A later root's match replaces an earlier one, and `?? button` keeps the earlier match
        // when a later root has none, so the result is the last match in root order.
        Button button = null;
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects()) {
            button = FindButton(root, name) ?? button;
        }
        // An active object of that name that has no Button component counts as no match.
        if (button == null) {
            Console.WriteLine("There is no button named \"" + name + "\"");
            return;
        }
        // A handler's exception is logged as its type and message, and the input loop goes on.
        try {
            button.onClick(button.gameObject);
        } catch (Exception e) {
            Debug.LogError(e.GetType().Name + ": " + e.Message);
        }
    }

    /// <summary>
    /// Searches depth first, parent before children, and a later match in a subtree replaces an
    /// earlier one. An inactive object hides itself and its whole subtree, because the loop
    /// condition also checks activeSelf.
    /// </summary>
    static Button FindButton(GameObject gameObject, string name) {
        Button found = null;
        if (gameObject.activeSelf && gameObject.name == name) {
            found = gameObject.GetComponent<Button>();
        }
        for (int i = 0; i < gameObject.transform.childCount && gameObject.activeSelf; i++) {
            found = FindButton(gameObject.transform.GetChild(i).gameObject, name) ?? found;
        }
        return found;
    }

    // What a player sees: the scene and its active objects, each with its text or sprite.
    public static string View() {
        // The header names the scene, for example "== Home", and each shown root starts two spaces
        // in.
        StringBuilder view = new StringBuilder("== " + SceneManager.GetActiveScene().name + "\n");
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects()) {
            Describe(root.transform, "  ", view);
        }
        return view.ToString();
    }

    /// <summary>
    /// An object is shown when it has a Text, an Image, a Canvas or any MonoBehaviour, Button
    /// included, and only then do its children get two more spaces of indent. For example, a level
    /// button's "Frame", "Shadow", "Stars" and "Row" carry only a transform and are left out, so
    /// its three "Star" pictures print just two spaces under "Level".
    /// </summary>
    static void Describe(Transform transform, string indent, StringBuilder view) {
        if (!transform.gameObject.activeSelf) {
            return;
        }
        Text text = transform.GetComponent<Text>();
        Image image = transform.GetComponent<Image>();
        // A holder with nothing to show is left out, and its children stand in its place.
        if (text != null || image != null || transform.GetComponent<MonoBehaviour>() != null || transform.GetComponent<Canvas>() != null) {
            view.Append(indent + transform.name);
            if (text != null) {
                view.Append(" \"" + text.text + "\"");
            }
            // An Image with no sprite, such as "Original Image" as built, prints its name with no
            // brackets.
            if (image != null && image.sprite != null) {
                view.Append(" [" + image.sprite.name + "]");
            }
            view.Append("\n");
            indent += "  ";
        }
        for (int i = 0; i < transform.childCount; i++) {
            Describe(transform.GetChild(i), indent, view);
        }
    }

    /// <summary>
    /// The order of calls fixes each scene's index for LoadScene(int).
    /// </summary>
    static void AddScene(string name, Action build) {
        SceneManager.buildOrder.Add(new System.Collections.Generic.KeyValuePair<string, Action>(name, build));
    }

    /// <summary>
    /// Passing false to SetParent keeps the child's local position at zero under its parent,
    /// instead of keeping its world position.
    /// </summary>
    static GameObject Make(GameObject parent, string name) {
        GameObject gameObject = new GameObject(name);
        if (parent != null) {
            gameObject.transform.SetParent(parent.transform, false);
        }
        return gameObject;
    }

    static GameObject Label(GameObject parent, string name, string text) {
        GameObject label = Make(parent, name);
        label.AddComponent<Text>().text = text;
        return label;
    }

    static GameObject Picture(GameObject parent, string name, Sprite sprite) {
        GameObject picture = Make(parent, name);
        picture.AddComponent<Image>().sprite = sprite;
        return picture;
    }

    // A popup: its message Text first.
    static GameObject Popup(GameObject holder, string name, string message) {
        GameObject popup = Make(holder, name);
        Label(popup, "Message", message);
        return popup;
    }

    static Sprite Blank(string name) {
        // The sprite carries only a name, which View prints in brackets.
        return new Sprite { name = name };
    }

    static GameObject AddButton(GameObject parent, string name, Action<GameObject> onClick) {
        GameObject button = Make(parent, name);
        button.AddComponent<Button>().onClick = onClick;
        return button;
    }

    // A button whose handler is on a script of type T on the button itself.
    static T AddButton<T>(GameObject parent, string name, Action<T> onClick) where T : Component, new() {
        // The handler looks T up on the object it is handed at tap time instead of capturing this
        // component, so a copy of the button calls the copy's own T. The value returned is the T
        // just added.
        return AddButton(parent, name, button => onClick(button.GetComponent<T>())).AddComponent<T>();
    }

    /// <summary>
    /// Each Home menu button gets references to the confirm and settings popup prefabs.
    /// </summary>
    static MenuButtonController AddMenuButton(GameObject parent, string name, Action<MenuButtonController> onClick) {
        MenuButtonController menu = AddButton(parent, name, onClick);
        menu.popupMenu = confirmPopup;
        menu.settingMenu = settingsPopup;
        return menu;
    }

    static GameObject AddCanvas() {
        GameObject canvas = Make(null, "Canvas");
        canvas.AddComponent<Canvas>();
        // A screen-space canvas stands at the screen's centre.
        canvas.transform.localPosition = new Vector3(Screen.width / 2, Screen.height / 2);
        return canvas;
    }

    // Built once under an inactive holder that scene loads keep, so that Find does not see them.
    static void BuildPrefabs() {
        GameObject holder = Make(null, "Prefabs");
        holder.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(holder);
        yellowStar = Blank("Yellow Star");
        greyStar = Blank("Grey Star");
        for (int i = 0; i < levelImages.Length; i++) {
            // Two sprites per level: an even index is that level's original and an odd index its
            // altered image. For example, i = 3 gives 3 / 2 + 1 = 2 and an odd index, so "Level 2
            // Altered".
            levelImages[i] = Blank("Level " + (i / 2 + 1) + (i % 2 == 0 ? " Original" : " Altered"));
        }
        lockIcon = Picture(holder, "Lock", Blank("Lock"));

        confirmPopup = Popup(holder, "Confirm Popup", "");
        AddButton<MenuButtonController>(confirmPopup, "Yes", menu => menu.MoreGame());
        AddButton<MenuButtonController>(confirmPopup, "No", menu => menu.DestroyPopup());

        settingsPopup = Popup(holder, "Settings Popup", "Settings");
        AddButton<MenuButtonController>(settingsPopup, "Close", menu => menu.DestroyPopup());

        // Built with Make instead of Popup so that no message Text takes child 0.
        // PlayPopup.SetAchievedStars reads children 0 to 2 as the star Images, so the three stars
        // must come before Play and Close.
        startPopup = Make(holder, "Start Popup");
        PlayPopup playPopup = startPopup.AddComponent<PlayPopup>();
        playPopup.yellowStar = yellowStar;
        playPopup.greyStar = greyStar;
        for (int i = 0; i < 3; i++) {
            Picture(startPopup, "Star", greyStar);
        }
        AddButton<LevelButtonManager>(startPopup, "Play", manager => manager.OnClicked());
        AddButton<MenuButtonController>(startPopup, "Close", menu => menu.DestroyPopup());

        lockedPopup = Popup(holder, "Locked Popup", "This level is locked");
        AddButton<MenuButtonController>(lockedPopup, "Close", menu => menu.DestroyPopup());

        // The two circles are made as children of the holder, beside the button and not under it.
        // The script only refers to them.
        GameButtonController difference = AddButton<GameButtonController>(holder, "Difference Button", button => button.FoundDifference());
        difference.redCircle = Picture(holder, "Red Circle", Blank("Red Circle"));
        difference.greenCircle = Picture(holder, "Green Circle", Blank("Green Circle"));
        differenceButton = difference.gameObject;

        hintPopup = Popup(holder, "Hint Popup", "");
        AddButton<GameButtonManager>(hintPopup, "Yes", manager => manager.ShowHint());
        AddButton<GameButtonManager>(hintPopup, "No", manager => manager.DestoryPopup());

        winPopup = Popup(holder, "Win Popup", "You found them all!");
        AddButton<GameButtonManager>(winPopup, "Next", manager => manager.LoadNextScene());
        AddButton<GameButtonManager>(winPopup, "Retry", manager => manager.ReloadScene());
        AddButton<GameButtonManager>(winPopup, "Levels", manager => manager.BackToLevelSelectScene());
        AddButton<GameButtonManager>(winPopup, "Rate", manager => manager.OpenProductLink());
    }

    static void BuildHome() {
        Make(null, "Game General Controller").AddComponent<GameGeneralController>().settingPrefab = settingsPopup;
        PlayServiceManager service = Make(null, "Play Service Manager").AddComponent<PlayServiceManager>();
        GameObject canvas = AddCanvas();
        AddMenuButton(canvas, "Play", menu => menu.OnclickPlay());
        AddButton<SceneTransition>(canvas, "Continue", transition => transition.PerformTransition());
        AddMenuButton(canvas, "Settings", menu => menu.OpenSettingPopup());
        AddMenuButton(canvas, "Review", menu => menu.Review());
        AddMenuButton(canvas, "Share", menu => menu.ShareGame());
        AddMenuButton(canvas, "More Games", menu => menu.OpenSharePopup("MoreGameComment"));
        AddMenuButton(canvas, "Exit", menu => menu.OpenSharePopup("ExitComment"));
        AddButton(canvas, "Google", button => service.ConnectToGoogle());
        AddButton(canvas, "Leaderboard", button => service.ShowLadder());
    }

    static void BuildLevelSelect() {
        GameObject canvas = AddCanvas();
        LevelOrganizer organizer = Make(null, "Level Organizer").AddComponent<LevelOrganizer>();
        // Five pages and twelve level buttons. The buttons are children of the canvas, not of the
        // pages.
        organizer.levelPages = new GameObject[5];
        for (int i = 0; i < organizer.levelPages.Length; i++) {
            organizer.levelPages[i] = Make(canvas, "Page " + (i + 1));
        }
        organizer.levels = new GameObject[12];
        for (int i = 0; i < organizer.levels.Length; i++) {
            // Every level button is named "Level", so Tap("Level") reaches the last active one, by
            // Tap's rule.
            PlayPopupOpener opener = AddButton<PlayPopupOpener>(canvas, "Level", level => level.OpenPopup());
            opener.popupPrefab = startPopup;
            opener.LockedPrefab = lockedPopup;
            GameObject level = opener.gameObject;
            Make(level, "Frame");
            Make(level, "Shadow");
            Label(level, "Number", "");
            GameObject stars = Make(level, "Stars");
            Make(stars, "Frame");
            Make(stars, "Shadow");
            GameObject row = Make(stars, "Row");
            for (int star = 0; star < 3; star++) {
                Picture(row, "Star", greyStar);
            }
            organizer.levels[i] = level;
        }
        organizer.yellowStar = yellowStar;
        organizer.greyStar = greyStar;
        organizer.LockPrefab = lockIcon;
        AddButton<LevelButtonManager>(canvas, "Left", manager => manager.ClickLeftArrow());
        AddButton<LevelButtonManager>(canvas, "Right", manager => manager.ClickRightArrow());
        AddButton<LevelButtonManager>(canvas, "Home", manager => manager.BackHomeScreen());
        // Goes through the static GameGeneralController.controller, since LevelSelect builds no
        // GameGeneralController of its own.
        AddButton(canvas, "Settings", button => GameGeneralController.controller.OpenSettingPopup());
    }

    /// <summary>
    /// The same builder serves scenes "1", "2" and "3", and nothing here differs by level.
    /// </summary>
    static void BuildLevel() {
        GameObject canvas = AddCanvas();
        Picture(canvas, "Background", Blank("Background"));
        GamePlayController play = Make(null, "Game Play Controller").AddComponent<GamePlayController>();
        play.canvas = canvas;
        // Built with no sprite, so View shows these without brackets until a sprite is set.
        play.originalImage = Picture(canvas, "Original Image", null);
        play.revisedImage = Picture(canvas, "Revised Image", null);
        play.levelText = Label(canvas, "Level Text", "");
        GameButtonManager hint = AddButton<GameButtonManager>(canvas, "Hint", manager => manager.ShowTipPopup());
        hint.HintPrefab = hintPopup;
        hint.canvas = canvas.GetComponent<Canvas>();
        AddButton<GameButtonManager>(canvas, "Back", manager => manager.BackToLevelSelect());
        play.prefabButton = differenceButton;
        play.winGamePrefab = winPopup;
        // The shared six-sprite array itself is assigned, so every level scene holds the same
        // array.
        play.imageList = levelImages;
        // Fifteen entries, each the default zero vector.
        play.localAxisList = new Vector3[15];
    }
}
