/*
 * Builds the lobby's objects in code when the scene named lobby loads, then serves Program's
 * commands on them. Open connects, sets Global's player and location, and loads the scene; the
 * handler set up in the static constructor then calls Build. Build fills list_game's public object
 * fields by reflection, nests them as layout says and closes the panels listed in hidden. Find,
 * Click and Screen all walk down from Canvas through active children only and number them the same
 * way, so an index Screen prints can be used in a Click path.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the lobby scene as its scene file would: a Canvas, list_game, and an object for each
/// public field of list_game and of the own classes it creates. Finds, clicks and prints objects
/// below the Canvas.
/// </summary>
public class LobbyScene
{
    /// <summary>
    /// Compared with each loaded scene's name; only this one leads to Build.
    /// </summary>
    public const string name = "lobby";
    /// <summary>
    /// Set by Build; Find and Screen need it, and Program.Print checks it first.
    /// </summary>
    public static GameObject Canvas;

    // Where list_game's objects sit; the others sit on the Canvas, the prefabs outside it.
    private static readonly string[] layout =
    {
        "hudGroup: avatarGroup displayName userId gold koin goldGroup chipGroup moneyToggleGroup btnGold btnChip btnUsercp btnBack",
        "moneyToggleGroup: toggleGold toggleKoin",
        "botGroup: btnCashout btnTopup btnAchievement btnDailyQuest btnDailyLogin btnRanking btnFriend btnMessage btnSetting btnAnnouce btnFanpage btnGiftCode",
        "btnAchievement: achiCount", "btnDailyQuest: dailyCount", "btnDailyLogin: consCount", "btnMessage: messageCount",
        "gameGroup: gameContentGroup",
        "lobbyGroup: lobbyContent",
        "roomGroup: roomGroupIn slotGroup",
        "roomGroupIn: topUserGroup normalGame casinoGame",
        "normalGame: goldBetGroup chipBetGroup",
        "casinoGame: casinoGold casinoChip",
        "slotGroup: slotContent",
        "settingGroup: fadeSetting btnConfig btnFeedBack",
    };
    /// <summary>
    /// Field names that Build parks under Prefabs; a cell that is a Button also gets a Text child
    /// named Text.
    /// </summary>
    private static readonly string[] cells = { "gameCell", "lobbyCell", "betCell", "topCell", "slotCell" };
    /// <summary>
    /// Set inactive at the end of Build, so Find and Screen skip them until something shows them.
    /// </summary>
    private static readonly string[] hidden = { "settingGroup", "popup_setting", "popup_feedback" };

    /// <summary>
    /// Runs before Open's body, since Open is a static member, so the handler is registered before
    /// LoadScene.
    /// </summary>
    static LobbyScene()
    {
        SceneManager.sceneLoaded += scene =>
        {
            Console.WriteLine("scene loaded: " + scene.name);
            // Each load of this scene runs Build again, which points Canvas at the new tree.
            if (scene.name == name)
            {
                Build();
            }
            else
            {
                Console.WriteLine("the scene " + scene.name + " is not part of this project");
            }
        };
    }

    /// <summary>What the login scene leaves: the connection, the signed-in player and the location.</summary>
    public static void Open(string host, int port, int userId, string displayName, string location)
    {
        // socket_connect sets up the writer that every request goes through, so it must come
        // before anything the lobby sends.
        WarpChannel.Channel.socket_connect(host, port);
        // A fresh UserData replaces any earlier one; only id and name are set, and gold and koin
        // start at 0.
        Global._G.user = new UserData();
        Global._G.user.id = userId;
        Global._G.user.displayName = displayName;
        Global._G.location = location;
        SceneManager.LoadScene(name);
    }

    public static void Build()
    {
        // Forty named sprites, icon_lobby_1 and icon_slot_1 up to icon_slot_20; ImageSheet reads
        // the array only in Start, so filling it after AddComponent is in time.
        ImageSheet sheet = new GameObject("ImageSheet").AddComponent<ImageSheet>();
        sheet.sprites = Enumerable.Range(1, 20)
            .SelectMany(id => new[] { "icon_lobby_" + id, "icon_slot_" + id })
            .Select(spriteName => new Sprite { name = spriteName }).ToArray();
        Canvas = new GameObject("Canvas");
        GameObject prefabs = new GameObject("Prefabs");
        // Inactive, so the cells and popups parked below it stay inactive, outside the Canvas tree
        // that Find and Screen walk.
        prefabs.SetActive(false);
        list_game lobby = new GameObject("list_game").AddComponent<list_game>();
        // Set before the loop, which skips the Canvas field so that it keeps this object.
        lobby.Canvas = Canvas;

        foreach (FieldInfo field in typeof(list_game).GetFields().Where(f => !f.IsStatic && f.Name != "Canvas"))
        {
            if (field.FieldType == typeof(GameObject) || field.FieldType.IsSubclassOf(typeof(Component)))
            {
                // Non-object fields are left alone. Example: betCell, or any field whose type is
                // named popup_..., goes under Prefabs, while btnBack goes on the Canvas.
                bool prefab = cells.Contains(field.Name) || field.FieldType.Name.StartsWith("popup_");
                field.SetValue(lobby, Create(field.Name, field.FieldType, (prefab ? prefabs : Canvas).transform));
            }
        }
        foreach (string line in layout)
        {
            // parts[0] is the parent; RemoveEmptyEntries drops the blank left by the space after
            // ':'.
            string[] parts = line.Split(':');
            foreach (string child in parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                // Each name is a child in only one line, so the order of the lines does not change
                // the final nesting; an unknown name makes Field throw.
                Field(lobby, child).transform.SetParent(Field(lobby, parts[0]).transform, false);
            }
        }
        foreach (string panel in hidden)
        {
            Field(lobby, panel).gameObject.SetActive(false);
        }

        // betCell and topCell are cells under Prefabs; Lock and Name are added next to any Text
        // that Add made.
        AddText(lobby.betCell.gameObject, "Lock");
        AddText(lobby.topCell.gameObject, "Name");
        foreach (GameObject badge in new[] { lobby.achiCount, lobby.dailyCount, lobby.consCount, lobby.messageCount })
        {
            AddText(badge, "Count");
        }
        // Add also builds objects for melderia_headline's public fields, such as the Text its
        // Update writes, when it shares list_game's assembly.
        Add(lobby.headline, typeof(melderia_headline));
        Add(lobby.btnFanpage.gameObject, typeof(melderia_button_web));
        lobby.hudGroup.AddComponent<Animator>();
        lobby.botGroup.AddComponent<Animator>();
        // Only turning a toggle on calls ChangeMoneyType. Example: a Click on an off toggleKoin
        // turns it on and calls ChangeMoneyType(0); a second Click turns it off and calls nothing.
        lobby.toggleGold.onValueChanged.AddListener(on => { if (on) lobby.ChangeMoneyType(1); });
        lobby.toggleKoin.onValueChanged.AddListener(on => { if (on) lobby.ChangeMoneyType(0); });
        ((Button)Add(lobby.btnGiftCode, typeof(Button))).onClick.AddListener(lobby.ShowGiftCodePopup);
    }

    /// <summary>
    /// Looks a list_game field up by name and returns a Component either way, the component itself
    /// or a GameObject's transform; the field must be public and already filled, or the caller's
    /// use of the result throws.
    /// </summary>
    private static Component Field(list_game lobby, string fieldName)
    {
        object value = typeof(list_game).GetField(fieldName).GetValue(lobby);
        return value as Component ?? ((GameObject)value).transform;
    }

    /// <summary>The object for a field: a GameObject, or one that holds the field's component.</summary>
    private static object Create(string objectName, Type type, Transform parent)
    {
        GameObject created = new GameObject(objectName);
        created.transform.SetParent(parent, false);
        // A GameObject type returns the bare object; any other type goes through Add, so own
        // classes get their field objects too.
        return type == typeof(GameObject) ? created : (object)Add(created, type);
    }

    /// <summary>
    /// A Button gets its Image and, as a cell, a Text child; an own class gets an object for each
    /// of its public fields.
    /// </summary>
    private static Component Add(GameObject target, Type type)
    {
        // Button is handled on its own so that it always gets an Image as its graphic.
        if (type == typeof(Button))
        {
            Button button = target.AddComponent<Button>();
            button.image = target.AddComponent<Image>();
            if (cells.Contains(target.name))
            {
                AddText(target, "Text");
            }
            return button;
        }
        Component component = target.AddComponent(type);
        // Types from other assemblies, such as Text or Toggle, get no children; only own classes
        // are filled.
        if (type.Assembly != typeof(list_game).Assembly)
        {
            return component;
        }
        // Only public instance fields; fields such as a float or a string keep their defaults.
        foreach (FieldInfo field in type.GetFields().Where(f => !f.IsStatic))
        {
            if (field.FieldType == typeof(GameObject[]))
            {
                // An object array gets four children named after the field; a tabs field, for
                // example, gets tabs0 to tabs3.
                field.SetValue(component, Enumerable.Range(0, 4)
                    .Select(i => (GameObject)Create(field.Name + i, typeof(GameObject), target.transform)).ToArray());
            }
            else if (field.FieldType == typeof(GameObject) || field.FieldType.IsSubclassOf(typeof(Component)))
            {
                // Create calls back into Add, so nested own classes are filled the same way.
                field.SetValue(component, Create(field.Name, field.FieldType, target.transform));
            }
        }
        return component;
    }

    private static void AddText(GameObject parent, string textName)
    {
        // Text comes from outside list_game's assembly, so Add returns it with no children.
        Create(textName, typeof(Text), parent.transform);
    }

    /// <summary>A path below the Canvas: names separated by '/', a number picks the active child at that place.</summary>
    public static GameObject Find(string path)
    {
        // The path starts below Canvas and never names the Canvas itself.
        Transform current = Canvas.transform;
        foreach (string part in path.Split('/'))
        {
            // Inactive children are neither counted nor matched, so the numbers here equal the
            // ones Screen prints.
            Transform[] children = current.Cast<Transform>().Where(child => child.gameObject.activeSelf).ToArray();
            int index;
            // A part that parses as an integer is always an index: "hudGroup/1" is the second
            // active child of hudGroup, and an index out of range, negative included, gives null.
            current = int.TryParse(part, out index)
                ? children.ElementAtOrDefault(index)
                : children.FirstOrDefault(child => child.name == part);
            if (current == null)
            {
                return null;
            }
        }
        return current.gameObject;
    }

    /// <summary>Presses the Button at the path, or flips its Toggle.</summary>
    public static void Click(string path)
    {
        GameObject target = Find(path);
        if (target == null)
        {
            // Program's command loop catches this and prints the message.
            throw new ArgumentException("nothing active at " + path);
        }
        // A Toggle takes precedence over a Button on the same object; with neither, GetComponent
        // gives nothing and the Invoke throws.
        Toggle toggle = target.GetComponent<Toggle>();
        if (toggle != null)
        {
            // The flip always changes the value, so onValueChanged fires and the listeners set in
            // Build run.
            toggle.isOn = !toggle.isOn;
        }
        else
        {
            target.GetComponent<Button>().onClick.Invoke();
        }
    }

    /// <summary>Every active object under the Canvas, indented, with its place, name and text.</summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        // Starts at depth 0, so the Canvas itself gets no line.
        Write(Canvas.transform, 0, screen);
        return screen.ToString();
    }

    private static void Write(Transform parent, int depth, StringBuilder screen)
    {
        int index = 0;
        foreach (Transform child in parent)
        {
            // Skipping an inactive child also skips its whole subtree, and it takes no index.
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            // Example: an active toggleGold at depth 2 that is first among its siblings and
            // switched on prints as "    0 toggleGold [on]".
            screen.Append(' ', depth * 2).Append(index++).Append(' ').Append(child.name);
            Text text = child.GetComponent<Text>();
            Toggle toggle = child.GetComponent<Toggle>();
            screen.Append(text != null ? ": " + text.text : "").Append(toggle != null ? (toggle.isOn ? " [on]" : " [off]") : "");
            screen.AppendLine();
            Write(child, depth + 1, screen);
        }
    }
}
