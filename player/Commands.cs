/*
 * Turns typed lines into player actions. Program hands each stdin line to Execute after Start has
 * set the scene builder and opened scene 0, and it stops reading when Execute returns false.
 * Execute drops anything after '#', echoes the line and dispatches on its first word. Input
 * commands go through Input and then advance one or two frames with Engine.Frame, so the game sees
 * them. Click and Show walk every root's tree in the same order and share Tappable, so any button
 * Show lists is one Click can reach; Set writes static members found by reflection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

// The player's commands: time, taps, keys, touches, the screen's text, opening scenes and setting static fields.
public static class Commands {
    /// <summary>
    /// Numbers parse with '.' as the decimal point on any machine, so "wait 0.5" means half a
    /// second everywhere.
    /// </summary>
    static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    // A new run: the engine is cleared and scene 0 opens, which loads GameHelper.NEXTSCENE.
    public static void Start() {
        // Set before the first scene opens, so that scene 0 is built through SceneTable.Build.
        Engine.SceneBuilder = SceneTable.Build;
        Engine.OpenScene(0);
    }

    // Runs one command line; false once the run has ended.
    public static bool Execute(string line) {
        // '#' starts a comment: "wait 1.5 # let it load" runs as "wait 1.5".
        int hash = line.IndexOf('#');
        string text = (hash >= 0 ? line.Substring(0, hash) : line).Trim();
        // Blank and comment-only lines echo nothing and run no frame.
        if (text.Length == 0) {
            return !Engine.quitRequested;
        }
        Engine.Output("> " + text);
        // Splitting on null splits on any whitespace; text is non-empty here, so words[0] exists.
        string[] words = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // Everything after the command word: "click panel/btOk" gives "panel/btOk".
        string rest = text.Substring(words[0].Length).Trim();
        switch (words[0]) {
            case "wait":
                Engine.Run(float.Parse(rest, Invariant));
                break;
            case "click":
                Click(rest);
                break;
            case "key":
                // Key names match ignoring case, so "key escape" gives KeyCode.Escape; a frame
                // runs before and after the release.
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), rest, true);
                Engine.Frame();
                Input.ReleaseKey(key);
                Engine.Frame();
                break;
            case "press":
            case "move":
                // Press and move both hold the touch down at x y, so a "move" after a "press"
                // drags.
                Input.Touch(true, new Vector3(float.Parse(words[1], Invariant), float.Parse(words[2], Invariant), 0));
                Engine.Frame();
                break;
            case "release":
                Input.Touch(false, Input.mousePosition);
                Engine.Frame();
                break;
            case "show":
                Show();
                break;
            case "scene":
                Engine.OpenScene(int.Parse(rest));
                break;
            case "set":
                // The value is the rest of the line after the target, so it may hold spaces: "set
                // GameVar.gameMode Vs" gives target "GameVar.gameMode" and value "Vs".
                Set(words[1], text.Substring(text.IndexOf(words[1]) + words[1].Length).Trim());
                break;
            case "quit":
                return false;
            default:
                Engine.Output("unknown command: " + words[0]);
                break;
        }
        return !Engine.quitRequested;
    }

    // A button takes taps while it is active and enabled, and something listens to it.
    static bool Tappable(GameObject go) {
        UIButton button = (UIButton)go.FindComponent(typeof(UIButton));
        UIEventListener listener = (UIEventListener)go.FindComponent(typeof(UIEventListener));
        bool listened = (listener != null && listener.onClick != null) || (button != null && button.onClick.Count > 0);
        return listened && go.activeInHierarchy && (button == null || button.isEnabled);
    }

    static void Click(string name) {
        foreach (GameObject root in Engine.Roots()) {
            foreach (GameObject go in Engine.Tree(root)) {
                // The '/' in front makes a name match whole path segments only: "btPlay" and
                // "MenuScene/btPlay" both match "UI Root/MenuScene/btPlay", while "Play" does not.
                // Only the first tappable match is tapped.
                if ((go.name == name || ("/" + Engine.PathOf(go)).EndsWith("/" + name)) && Tappable(go)) {
                    // SendMessage calls OnClick on every component of the object; the frame after
                    // it lets the result show.
                    go.SendMessage("OnClick");
                    Engine.Frame();
                    return;
                }
            }
        }
        Engine.Output("no button to tap: " + name);
    }

    // The screen: active labels with their text, active sprites, and the buttons that take taps.
    static void Show() {
        StringBuilder screen = new StringBuilder("[screen] scene " + Engine.loadedLevel);
        foreach (GameObject root in Engine.Roots()) {
            foreach (GameObject go in Engine.Tree(root)) {
                // Children of an inactive object are inactive in the hierarchy too, so a hidden
                // panel drops out whole.
                if (!go.activeInHierarchy) {
                    continue;
                }
                string path = Engine.PathOf(go);
                UILabel label = (UILabel)go.FindComponent(typeof(UILabel));
                if (label != null && label.enabled && label.text.Length > 0) {
                    // Escaping newlines keeps one screen item per output line.
                    screen.Append("\n  label " + path + ": " + label.text.Replace("\n", "\\n"));
                }
                UISprite sprite = (UISprite)go.FindComponent(typeof(UISprite));
                if (sprite != null && sprite.enabled && sprite.spriteName.Length > 0) {
                    screen.Append("\n  sprite " + path + ": " + sprite.spriteName);
                }
                if (Tappable(go)) {
                    screen.Append("\n  button " + path);
                }
            }
        }
        Engine.Output(screen.ToString());
    }

    // Sets a static field or property of a game or stand-in class, as the editor's inspector would.
    static void Set(string target, string value) {
        // The last dot splits class from member; a target with no dot makes Substring throw.
        int dot = target.LastIndexOf('.');
        string className = target.Substring(0, dot), member = target.Substring(dot + 1);
        // Searched in the game's assembly, then the engine's, then the engine's under the
        // UnityEngine prefix, so "Time.timeScale" can name UnityEngine.Time.
        Type type = typeof(GameHelper).Assembly.GetType(className) ?? typeof(Engine).Assembly.GetType(className)
            ?? typeof(Engine).Assembly.GetType("UnityEngine." + className);
        const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        FieldInfo field = type == null ? null : type.GetField(member, flags);
        // A property is looked for only when no field has the name.
        PropertyInfo property = type == null || field != null ? null : type.GetProperty(member, flags);
        if (field == null && property == null) {
            Engine.Output("no static field " + target);
            return;
        }
        Type valueType = field != null ? field.FieldType : property.PropertyType;
        // Enums parse by name ignoring case and strings go as typed; anything else goes through
        // Convert with the invariant culture, e.g. "0.5" to float or "true" to bool.
        object parsed = valueType.IsEnum ? Enum.Parse(valueType, value, true)
            : valueType == typeof(string) ? value : Convert.ChangeType(value, valueType, Invariant);
        if (field != null) {
            field.SetValue(null, parsed);
        } else {
            property.SetValue(null, parsed);
        }
    }
}
