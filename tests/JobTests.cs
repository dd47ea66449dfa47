/*
 * Drives the game through its scenes by tapping named buttons and checks the resulting scenes,
 * popups, saved PlayerPrefs and console output. Each test gets a fresh instance whose constructor
 * captures the console and starts the game. Small helpers then tap objects by name and read back
 * text, sprite names, positions and the level grid. Services such as ads, store links and Google
 * sign-in show up only as printed lines, so tests assert on the captured log. One test temporarily
 * rewrites the shared axis XML and restores it in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job of the game, through example/'s scenes and a player's taps, from a fresh start at Home.
public class JobTests {
    /// <summary>
    /// The spot file under the test output's Resources folder; one test reads its AXIS elements and
    /// another deletes and rewrites it.
    /// </summary>
    static readonly string axisFile = Path.Combine(AppContext.BaseDirectory, "Resources", "imageaxis.xml");
    /// <summary>
    /// xUnit builds a new class instance for every test, so each test searches only its own output.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    /// <summary>
    /// The console is redirected before the game starts, so lines printed at startup, such as the
    /// banner checked with no tap at all, are captured.
    /// </summary>
    public JobTests() {
        Console.SetOut(log);
        Editor.Start();
    }

    /// <summary>
    /// Names are tapped in order, and each is looked up in the state the previous tap left. In
    /// "Play", "1", "Play", the second Play is the start popup's button.
    /// </summary>
    static void Tap(params string[] names) {
        foreach (string name in names) {
            Editor.Tap(name);
        }
    }

    static string Scene() {
        return SceneManager.GetActiveScene().name;
    }

    /// <summary>
    /// Reads the first Text in the named object or its children; a missing object throws, which
    /// fails the test.
    /// </summary>
    static string Text(string name) {
        return GameObject.Find(name).GetComponentInChildren<Text>().text;
    }

    static string Sprite(Transform picture) {
        return picture.GetComponent<Image>().sprite.name;
    }

    // The popup on top: the canvas's last child.
    static Transform Top() {
        Transform canvas = GameObject.Find("Canvas").transform;
        // Relies on popups being added as the canvas's last child.
        return canvas.GetChild(canvas.childCount - 1);
    }

    /// <summary>
    /// Local position, so relative to the button's parent.
    /// </summary>
    static Vector3 Spot(string button) {
        return GameObject.Find(button).transform.localPosition;
    }

    /// <summary>
    /// Tapping the A button of each of the five pairs finds every difference; the fifth find opens
    /// the win popup.
    /// </summary>
    static void FindAll() {
        Tap("Button0A", "Button1A", "Button2A", "Button3A", "Button4A");
    }

    // Each level button of the page as its number and Y (yellow stars), G (grey, open) or L (locked).
    static string Page() {
        string page = "";
        // Child 2 holds the label, child 3/2/0 the star image, and child 4, when present and
        // active, the lock. With finishedLevels 2 the page reads "1Y 2Y 3G 4L … 12L".
        foreach (GameObject level in GameObject.Find("Level Organizer").GetComponent<LevelOrganizer>().levels) {
            string number = level.transform.GetChild(2).GetComponent<Text>().text;
            // Paging must rename the button objects along with their labels, because taps find
            // levels by name.
            Assert.Equal(number, level.name);
            bool locked = level.transform.childCount > 4 && level.transform.GetChild(4).gameObject.activeSelf;
            page += number + (locked ? "L " : Sprite(level.transform.GetChild(3).GetChild(2).GetChild(0)) == "Yellow Star" ? "Y " : "G ");
        }
        return page.TrimEnd();
    }

    static string Locked(int first, int count) {
        // For example, Locked(4, 9) gives "4L 5L … 12L".
        return string.Join(" ", Enumerable.Range(first, count).Select(number => number + "L"));
    }

    [Fact]
    public void HomeKeepsOneControllerAndTheServiceWithItsBanner() {
        GameGeneralController controller = GameGeneralController.controller;
        Assert.True(GameGeneralController.IsSoundOn && GameGeneralController.IsMusicOn);
        Assert.Contains("BANNER at LowerCenter", log.ToString());
        Tap("Play");
        Assert.NotNull(GameObject.Find("Play Service Manager"));
        Tap("Home");
        Assert.Same(controller, GameGeneralController.controller);
        Assert.Single(SceneManager.GetActiveScene().GetRootGameObjects(), root => root.GetComponent<GameGeneralController>() != null);
        Tap("Google");
        // Regex.Matches counts occurrences, so returning Home must not show the banner again, and
        // the Google tap must not log a second connection.
        Assert.Single(Regex.Matches(log.ToString(), "BANNER at LowerCenter"));
        Assert.Single(Regex.Matches(log.ToString(), "Player Connected"));
    }

    [Fact]
    public void PlayOpensLevelSelect() {
        Tap("Play");
        Assert.Equal("LevelSelect", Scene());
    }

    [Fact]
    public void ConfirmPopupsFollowTheirName() {
        // Each row gives the button, the popup's object name (More Games opens "More Game"), a
        // fragment of its text and the line logged on Yes.
        foreach (string[] job in new[] {
            new[] { "Review", "Review", "5-star review", "Opened http://www.google.com" },
            new[] { "Share", "Share", "share the game", "Opened https://play.google.com/store/apps/dev?id=0000000000000000000" },
            new[] { "More Games", "More Game", "other games", "Opened http://www.facebook.com" } }) {
            Tap(job[0]);
            Assert.Equal(job[1], Top().name);
            Assert.Contains(job[2], Top().GetComponentInChildren<Text>().text);
            Tap("Yes");
            // The URL line must be the last output, so Yes opens the link immediately.
            Assert.EndsWith(job[3] + Environment.NewLine, log.ToString());
            Tap("No");
            // Once the canvas's last child is the Leaderboard button again, no popup is left for
            // the next row.
            Assert.Equal("Leaderboard", Top().name);
        }
        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        Tap("Exit");
        Assert.Equal("Would you like to quit the game?", Top().GetComponentInChildren<Text>().text);
        Tap("Yes");
        // Application.quitting is static, so the handler is removed before asserting to keep it
        // out of later tests.
        Application.quitting -= onQuit;
        Assert.True(quit);
    }

    [Fact]
    public void SettingsOpensAndCloses() {
        // Settings opens centred from Home and from LevelSelect alike.
        foreach (string[] taps in new[] { new[] { "Settings" }, new[] { "Play", "Settings" } }) {
            Tap(taps);
            Assert.Equal("Settings", Text("Settings Popup(Clone)"));
            Assert.Equal(Vector3.zero, Spot("Settings Popup(Clone)"));
            Tap("Close");
            Assert.Null(GameObject.Find("Settings Popup(Clone)"));
        }
    }

    [Fact]
    public void ContinueOpensTheLastLevelPlayed() {
        Tap("Continue");
        Assert.Equal("1", Scene());
        Assert.Equal("0/5 Found", Text("Level Text"));
        PlayerPrefs.SetInt("finishedLevels", 1);
        // Back goes to LevelSelect; level 2 is open because one level is finished. Play starts it,
        // and after Back and Home, Continue returns to level 2.
        Tap("Back", "2", "Play", "Back", "Home", "Continue");
        Assert.Equal("2", Scene());
    }

    [Fact]
    public void GoogleSignInAndLeaderboard() {
        Tap("Google");
        Assert.Contains("Name: " + Environment.UserName, log.ToString());
        Assert.Equal(1, PlayerPrefs.GetInt("isLoggedInGoogle"));
        SA_Singleton<UM_GameServiceManager>.instance.Disconnect();
        Assert.Contains("Player Disconnected", log.ToString());
        Assert.Equal(0, PlayerPrefs.GetInt("isLoggedInGoogle"));
        // While disconnected, the first tap only reconnects; the second shows the leaderboards.
        Tap("Leaderboard");
        Assert.Contains("Tried to connect Google", log.ToString());
        Assert.DoesNotContain("Leaderboards shown", log.ToString());
        Tap("Leaderboard");
        Assert.Contains("Leaderboards shown", log.ToString());
    }

    [Fact]
    public void LevelGridFollowsFinishedLevels() {
        PlayerPrefs.SetInt("finishedLevels", 2);
        Tap("Play");
        // Twelve buttons per page: levels 1 and 2 are starred, 3 is open, and 4 to 12 are locked.
        Assert.Equal("1Y 2Y 3G " + Locked(4, 9), Page());
    }

    [Fact]
    public void PagingRelabelsWithinTheFivePages() {
        PlayerPrefs.SetInt("finishedLevels", 14);
        // Left on the first page stays on levels 1–12.
        Tap("Play", "Left");
        Assert.Equal("1Y 2Y 3Y 4Y 5Y 6Y 7Y 8Y 9Y 10Y 11Y 12Y", Page());
        Tap("Right");
        Assert.Equal("13Y 14Y 15G " + Locked(16, 9), Page());
        // Three Rights reach levels 49–60, and the fourth stays there, so Left then shows 37–48.
        Tap("Right", "Right", "Right", "Right");
        Assert.Equal(Locked(49, 12), Page());
        Tap("Left");
        Assert.Equal(Locked(37, 12), Page());
    }

    [Fact]
    public void LevelButtonsOpenTheLockedOrStartPopup() {
        PlayerPrefs.SetInt("finishedLevels", 1);
        Tap("Play", "3");
        Assert.Equal("This level is locked", Text("Locked Popup(Clone)"));
        Tap("Close");
        foreach (int level in new[] { 1, 2 }) {
            Tap(level.ToString());
            Transform popup = GameObject.Find("Start Popup(Clone)").transform;
            // The star at child 2 is yellow only for a finished level, and child 0 shows the same
            // sprite.
            Assert.Equal(new Vector3(1, 1, 1), popup.localScale);
            Assert.Equal(level == 1 ? "Yellow Star" : "Grey Star", Sprite(popup.GetChild(2)));
            Assert.Equal(Sprite(popup.GetChild(0)), Sprite(popup.GetChild(2)));
            Assert.Equal(level, PlayerPrefs.GetInt("selectedLevel"));
            Tap("Close");
        }
    }

    [Fact]
    public void StartPopupPlayOpensTheLevel() {
        Tap("Play", "1", "Play");
        Assert.Equal("1", Scene());
    }

    [Fact]
    public void HomeGoesBackHome() {
        Tap("Play", "Home");
        Assert.Equal("Home", Scene());
    }

    [Fact]
    public void LevelOpensWithItsPicturesAndSpots() {
        Tap("Play", "1", "Play");
        Assert.Equal("Level 1 Original", Sprite(GameObject.Find("Original Image").transform));
        Assert.Equal("Level 1 Altered", Sprite(GameObject.Find("Revised Image").transform));
        XElement[] axes = XDocument.Load(axisFile).Root.Elements("AXIS").ToArray();
        for (int i = 0; i < 5; i++) {
            // The explicit int casts parse each element's text; the first five AXIS entries place
            // level 1's A buttons.
            Vector3 spot = new Vector3((int)axes[i].Element("X"), (int)axes[i].Element("Y"));
            Assert.Equal(spot, Spot("Button" + i + "A"));
            // Each B button sits 440 units above its A button.
            Assert.Equal(spot + new Vector3(0, 440), Spot("Button" + i + "B"));
        }
        Assert.Equal(1, PlayerPrefs.GetInt("currentLevel"));
        Assert.Equal("0/5 Found", Text("Level Text"));
    }

    [Fact]
    public void TappingTheAlteredSpotMarksThePair() {
        Tap("Play", "1", "Play", "Button2B");
        Assert.Null(GameObject.Find("Button2A"));
        Assert.Null(GameObject.Find("Button2B"));
        // Counts Red Circle clones among the direct children of every root object; there should be
        // one per picture.
        Assert.Equal(2, SceneManager.GetActiveScene().GetRootGameObjects().Sum(root => Enumerable.Range(0, root.transform.childCount)
            .Count(i => root.transform.GetChild(i).name == "Red Circle(Clone)")));
        Assert.Equal("1/5 Found", Text("Level Text"));
    }

    [Fact]
    public void FifthFindShowsTheWinPopupAndAdvancesProgressOnce() {
        Tap("Play", "1", "Play");
        FindAll();
        Assert.Equal("5/5 Found", Text("Level Text"));
        Assert.Equal("You found them all!", Text("Win Popup(Clone)"));
        Assert.Equal(1, PlayerPrefs.GetInt("finishedLevels"));
        Tap("Levels");
        Assert.StartsWith("1Y 2G 3L", Page());
        // Replaying finished level 1 leaves finishedLevels at 1; only finishing level 2 through
        // Next raises it to 2.
        Tap("1", "Play");
        FindAll();
        Assert.Equal(1, PlayerPrefs.GetInt("finishedLevels"));
        Tap("Next");
        FindAll();
        Assert.Equal(2, PlayerPrefs.GetInt("finishedLevels"));
    }

    [Fact]
    public void HintMarksTheFirstDifferenceNotFound() {
        Tap("Play", "1", "Play", "Hint");
        Assert.Equal("Watch A Video to get a hint?", Text("Hint Popup(Clone)"));
        Tap("No");
        Assert.Null(GameObject.Find("Hint Popup(Clone)"));
        // With pair 0 found, the hint marks pair 1 with a green circle.
        Tap("Button0A", "Hint", "Yes");
        Assert.Equal("Green Circle(Clone)", GameObject.Find("Button1A").transform.GetChild(0).name);
        Assert.Contains("Video played: rewardedVideo", log.ToString());
        Assert.Null(GameObject.Find("Hint Popup(Clone)"));
        // Reopening the level resets what was found, so the hint goes back to pair 0.
        Tap("Back", "1", "Play", "Hint", "Yes");
        Assert.Equal("Green Circle(Clone)", GameObject.Find("Button0A").transform.GetChild(0).name);
    }

    [Fact]
    public void WinPopupButtons() {
        Tap("Play", "1", "Play");
        FindAll();
        Tap("Rate");
        Assert.Contains("Opened https://play.google.com/store/apps/details?id=com.example.bubblegame", log.ToString());
        // Retry restarts the level with every spot back in place.
        Tap("Retry");
        Assert.NotNull(GameObject.Find("Button0A"));
        FindAll();
        Tap("Next");
        Assert.Equal("Level 2 Original", Sprite(GameObject.Find("Original Image").transform));
        // Next loads level 2, whose first spot lies elsewhere than level 1's.
        Assert.Equal(new Vector3(-340, -520), Spot("Button0A"));
        FindAll();
        Tap("Levels");
        Assert.Equal("LevelSelect", Scene());
        // Back from a level returns to LevelSelect.
        Tap("1", "Play", "Back");
        Assert.Equal("LevelSelect", Scene());
    }

    [Fact]
    public void LevelUpCountsUnlockedLevels() {
        // From a fresh start, two LevelUp calls give 2, and the count is stored under "levels"
        // too.
        GameGeneralController.LevelUp();
        GameGeneralController.LevelUp();
        Assert.Equal(2, GameGeneralController.GetLevel());
        Assert.Equal(2, PlayerPrefs.GetInt("levels"));
    }

    // Without the file the inspector's spots stay; elements other than AXIS are skipped.
    [Fact]
    public void ReadAxisFromXmlKeepsInspectorSpotsAndSkipsOtherElements() {
        // The file's text is kept so that the finally block can restore it for the other tests.
        string kept = File.ReadAllText(axisFile);
        try {
            File.Delete(axisFile);
            Tap("Play", "1", "Play");
            // With no file, Button0A keeps the inspector's position of zero.
            Assert.Equal(Vector3.zero, Spot("Button0A"));
            // The LEVEL element comes first, and only the AXIS values reach Button0A.
            File.WriteAllText(axisFile, "<root><LEVEL><X>1</X></LEVEL><AXIS><X>7</X><Y>-9</Y></AXIS></root>");
            Tap("Back", "1", "Play");
            Assert.Equal(new Vector3(7, -9), Spot("Button0A"));
        } finally {
            File.WriteAllText(axisFile, kept);
        }
    }
}
