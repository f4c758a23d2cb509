// The host: does what Unity's scene, prefabs, event system and screen do for Blue Cat, with blank
// placeholder art.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class BlueCatHost
{
    /// <summary>
    /// Canvas parts by name, filled by Canvas; OnScreen and Screen look parts up here, so Load must
    /// run before Command or Screen.
    /// </summary>
    static Dictionary<string, GameObject> parts;

    /// <summary>
    /// Reads commands from standard input until it ends, writing the screen once after loading and
    /// again after each command.
    /// </summary>
    public static void Main()
    {
        Load();
        Console.Write(Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(Command(line));
        }
    }

    /// <summary>
    /// Registers the prefabs in Resources and builds the canvas and the manager. World.Load enters
    /// the canvas first, so its behaviours get Awake and OnEnable before the manager's. The prefabs
    /// themselves never enter the world: they get no messages, and FindObjectsOfType skips them
    /// until they are cloned.
    /// </summary>
    public static void Load()
    {
        Resources.prefabs["Prefabs/BlueCatGround"] = new GameObject("BlueCatGround");
        Prefab<BlueCat>("BlueCat", 0.8f, true);
        Prefab<BlueCatStatue>("Untagged", 1, false);
        Prefab<BlueCatBullet>("Untagged", 0.2f, true);
        BlueCatPlayer player = Prefab<BlueCatPlayer>("Player", 0.8f, false);
        player.gameObject.layer = LayerMask.NameToLayer("Player");
        // The player prefab keeps a Shield child in its shild field and gets a Sword child that
        // follows the player's position and rotation.
        player.shild = Make("Shield", player.transform);
        GameObject sword = Make("Sword", player.transform);
        BoxCollider blade = sword.AddComponent<BoxCollider>();
        // The blade's trigger box sits 0.8 ahead of the sword's origin along its forward and
        // starts disabled.
        blade.center = new Vector3(0, 0, 0.8f);
        blade.isTrigger = true;
        blade.enabled = false;
        sword.AddComponent<BlueCatSword>();
        // The sword's only animator state turns the blade on exactly while the time since Play is
        // at most 0.3 seconds, and off after that.
        sword.AddComponent<Animator>().states["BlueCatSword"] = (swinging, time) => swinging.GetComponent<BoxCollider>().enabled = time <= 0.3f;

        GameObject manager = new GameObject("BlueCatMgr");
        manager.AddComponent<BlueCatMgr>();
        World.Load(Canvas(), manager);
    }

    static GameObject Make(string name, Transform parent)
    {
        GameObject made = new GameObject(name);
        made.transform.parent = parent;
        return made;
    }

    // A prefab for Resources, named after its script, in a box.
    static T Prefab<T>(string tag, float size, bool isTrigger) where T : MonoBehaviour, new()
    {
        GameObject body = new GameObject(typeof(T).Name);
        body.tag = tag;
        BoxCollider box = body.AddComponent<BoxCollider>();
        // The box is a cube with sides of the given size, for example 0.8 for cats and the player.
        // It is registered as Prefabs/ plus the type name, as in Prefabs/BlueCatBullet, and the
        // new script component is returned.
        box.size = Vector3.one * size;
        box.isTrigger = isTrigger;
        Resources.prefabs["Prefabs/" + body.name] = body;
        return body.AddComponent<T>();
    }

    // The canvas: each part under its parent, named as the BlueCatUIMgr field that holds it; those
    // [SerializeField] fields are set by name, as Unity's loader does.
    static GameObject Canvas()
    {
        GameObject canvas = new GameObject("canvas");
        parts = new Dictionary<string, GameObject> { ["canvas"] = canvas };
        foreach (string part in new[] { "contentHP canvas", "panelLeft canvas", "panelRight canvas", "btnMenu canvas", "panelMenu canvas",
            "panelWin canvas", "panelLose canvas", "btnUp panelLeft", "btnDown panelLeft", "btnLeft panelLeft", "btnRight panelLeft",
            "btnAttack panelRight", "sliderLeft panelMenu", "sliderRight panelMenu", "textWin panelWin", "btnWin panelWin", "btnLose panelLose" })
        {
            // Each entry is "name parent", and the parent must be listed earlier because its
            // object is looked up in parts. Buttons, sliders and texts get their widget from the
            // name prefix.
            string[] names = part.Split(' ');
            GameObject made = parts[names[0]] = Make(names[0], parts[names[1]].transform);
            if (names[0].StartsWith("btn")) made.AddComponent<Button>();
            // Sliders start at 1; the value setter already raises onValueChanged, but nothing
            // listens yet.
            if (names[0].StartsWith("slider")) made.AddComponent<Slider>().value = 1;
            if (names[0].StartsWith("text")) made.AddComponent<Text>();
        }
        for (int i = 0; i < 10; i++)
        {
            // Ten plain heart objects go under contentHP, and Screen counts the active ones as the
            // hearts shown.
            Make("heart", parts["contentHP"].transform);
        }
        BlueCatUIMgr ui = canvas.AddComponent<BlueCatUIMgr>();
        // Only non-public instance fields whose names match a part are set. A GameObject field
        // gets the part, a Transform field gets its transform, and any other type gets the part's
        // first Behaviour, such as its Button, Slider or Text. This runs before the canvas enters
        // the world, so the fields are in place by BlueCatUIMgr's Awake.
        foreach (FieldInfo field in typeof(BlueCatUIMgr).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(field => parts.ContainsKey(field.Name)))
        {
            GameObject part = parts[field.Name];
            field.SetValue(ui, field.FieldType == typeof(GameObject) ? part : field.FieldType == typeof(Transform) ? part.transform : part.GetComponent<Behaviour>());
        }
        // The three panels start hidden, so their children are not woken at Load and OnScreen
        // reports their controls as not on screen.
        foreach (string panel in new[] { "panelMenu", "panelWin", "panelLose" })
        {
            parts[panel].SetActive(false);
        }
        return canvas;
    }

    // One typed command, then the screen; a command that can't be done gets a line and changes nothing.
    public static string Command(string line)
    {
        // Words are split on any run of spaces. A number counts only as the last word, with
        // exactly two words for wait and three otherwise, parsed in the invariant culture. So
        // "wait 1" and "slide left 0.5" pass, while "wait 1 2" falls through to the help line.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string verb = words.Length > 0 ? words[0] : "";
        float number = 0;
        bool numbered = words.Length == (verb == "wait" ? 2 : 3)
            && float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        string answer = "";
        if (verb == "wait" && numbered)
        {
            // Time passes in fixed frames of 0.02 seconds, with the count rounded: wait 1 gives 50
            // frames, wait 0.1 gives five, and a zero or negative wait gives none.
            for (int i = 0; i < Math.Round(number / 0.02f); i++)
            {
                World.Step(0.02f);
            }
        }
        else if (verb == "slide" && numbered)
        {
            answer = OnScreen("slider", words[1], part => part.GetComponent<Slider>().value = number);
        }
        else if ((verb == "press" || verb == "release" || verb == "click") && words.Length == 2)
        {
            answer = OnScreen("button", words[1], part => Pointer(part.GetComponent<Button>(), verb));
        }
        else
        {
            answer = "Commands: press|release|click up|down|left|right|attack|menu|win|lose, slide left|right VALUE, wait SECONDS\n";
        }
        return answer + Screen();
    }

    static string OnScreen(string kind, string name, Action<GameObject> use)
    {
        // The name is capitalised onto its prefix, so up becomes btnUp and left becomes
        // sliderLeft. A part that exists but is inactive in the hierarchy, like a menu slider
        // while panelMenu is hidden, counts as absent.
        if (!parts.TryGetValue((kind == "button" ? "btn" : kind) + char.ToUpper(name[0]) + name.Substring(1), out GameObject part) || !part.activeInHierarchy)
        {
            return "No " + kind + " " + name + " on screen.\n";
        }
        use(part);
        return "";
    }

    // As the event system does: pointer down, up and click to the button's enabled handlers.
    static void Pointer(Button button, string verb)
    {
        // The EventTrigger handlers run only if the button has an enabled one. Press sends pointer
        // down, release sends pointer up, and click sends down, up and click, then invokes onClick
        // if the Button is enabled.
        EventTrigger trigger = button.GetComponent<EventTrigger>();
        bool handled = trigger != null && trigger.enabled;
        PointerEventData data = new PointerEventData();
        if (verb != "release" && handled) trigger.OnPointerDown(data);
        if (verb != "press" && handled) trigger.OnPointerUp(data);
        if (verb == "click")
        {
            if (handled) trigger.OnPointerClick(data);
            if (button.enabled) button.onClick.Invoke();
        }
    }

    // The board, x -6..6 across and z 4..-4 down, then the hearts, the shield and the open panels.
    public static string Screen()
    {
        // The grid has 2*maxZ+1 rows and 2*maxX+1 columns of dots. Later Draw calls overwrite
        // earlier ones, so a player covers a cat, a cat covers a statue and a statue covers a
        // bullet.
        char[][] rows = Enumerable.Range(0, 2 * BlueCatMgr.maxZ + 1).Select(row => new string('.', 2 * BlueCatMgr.maxX + 1).ToCharArray()).ToArray();
        Draw(rows, Object.FindObjectsOfType<BlueCatBullet>(), '*');
        Draw(rows, Object.FindObjectsOfType<BlueCatStatue>(), 'S');
        Draw(rows, Object.FindObjectsOfType<BlueCat>(), 'C');
        Draw(rows, Object.FindObjectsOfType<BlueCatPlayer>(), 'P');
        Transform contentHP = parts["contentHP"].transform;
        // Hearts shown are the children of contentHP whose own activeSelf is true.
        int hearts = Enumerable.Range(0, contentHP.childCount).Count(i => contentHP.GetChild(i).gameObject.activeSelf);
        string screen = string.Join("\n", rows.Select(row => new string(row))) + "\nhearts: " + hearts
            + "  shield: " + (BlueCatPlayer.instance.shild.activeInHierarchy ? "up" : "down") + "\n";
        if (parts["panelWin"].activeSelf) screen += "WIN: " + parts["textWin"].GetComponent<Text>().text + "\n";
        if (parts["panelLose"].activeSelf) screen += "LOSE\n";
        if (parts["panelMenu"].activeSelf)
        {
            screen += string.Format(CultureInfo.InvariantCulture, "MENU: left {0:0.##}  right {1:0.##}\n",
                parts["panelLeft"].transform.localScale.x, parts["panelRight"].transform.localScale.x);
        }
        return screen;
    }

    static void Draw(char[][] rows, Component[] things, char mark)
    {
        foreach (Component thing in things)
        {
            // Positions round to the nearest cell with Math.Round's default round-half-to-even
            // rule. z = maxZ is row 0 and x = -maxX is column 0, so x 2.5 lands in the column of
            // 2. Anything off the grid is not drawn.
            int row = BlueCatMgr.maxZ - (int)Math.Round(thing.transform.position.z);
            int column = (int)Math.Round(thing.transform.position.x) + BlueCatMgr.maxX;
            if (row >= 0 && row < rows.Length && column >= 0 && column < rows[row].Length) rows[row][column] = mark;
        }
    }
}
