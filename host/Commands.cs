// The host's commands: what a player's touches, keys and waits do, and what the screen shows.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The input commands (tap, tap-at, drag, key, scene) all end with at least one Engine.Step, so
/// their effects have happened before the next line is read. Everything that gets reported goes to
/// the writer passed in here.
/// </summary>
public class Commands
{
    private readonly TextWriter output;

    public Commands(TextWriter output)
    {
        this.output = output;
    }

    // A fresh engine with its saves in dataPath, and the first scene.
    public static void Boot(string dataPath)
    {
        // Reset comes before the load so the scene starts in a freshly reset engine using the
        // given save folder. The Step after the load gives the scene one frame before any command
        // runs.
        Engine.Reset(dataPath);
        SceneManager.LoadScene("Top");
        Engine.Step();
    }

    // Runs one command line; false when the host should end.
    public bool Run(string line)
    {
        // Words are split on spaces with empty entries dropped, so "  tap   A " gives [tap, A] and
        // a blank line gives none and is ignored. A path that holds a space cannot be named.
        string[] args = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (args.Length == 0) return true;
        try
        {
            // Extra words after a command are ignored. A missing word makes args[n] throw
            // IndexOutOfRangeException, which is reported below.
            switch (args[0])
            {
                case "quit": return false;
                case "tap": Tap(Find(args[1])); break;
                case "tap-at": TapAt(new Vector3(Number(args[1]), Number(args[2]), 0)); break;
                case "drag": Drag(Find(args[1]), Number(args[2]), Number(args[3])); break;
                // The key name is matched without regard to case, so "key space" sets
                // KeyCode.Space. A name that is not a KeyCode makes Enum.Parse throw
                // ArgumentException.
                case "key": Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), args[1], true)); Engine.Step(); break;
                case "wait": Engine.Run(Number(args[1])); break;
                case "scene": SceneManager.LoadScene(args[1]); Engine.Step(); break;
                // Without a path the dump covers every root object.
                case "show": output.Write(Show(args.Length > 1 ? Find(args[1]) : null)); break;
                default: output.WriteLine("unknown command: " + args[0]); break;
            }
        }
        catch (CommandException e)
        {
            // Lookups and taps that find nothing report their own message here, and the host keeps
            // going.
            output.WriteLine(e.Message);
        }
        catch (IndexOutOfRangeException)
        {
            output.WriteLine("missing argument: " + line);
        }
        catch (FormatException)
        {
            output.WriteLine("bad number: " + line);
        }
        catch (ArgumentException)
        {
            output.WriteLine("unknown key: " + line);
        }
        // Every outcome except quit returns true, failures included, so from here only quit ends
        // the host.
        return true;
    }

    private static float Number(string text)
    {
        // The invariant culture fixes the decimal point, so "0.5" reads the same under any machine
        // locale, and "0,5" throws FormatException.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    private static GameObject Find(string path)
    {
        // The whole path is tried as given first; the #n form below replaces that result when it
        // applies.
        GameObject obj = GameObject.Find(path);
        int hash = path.LastIndexOf('#'), slash = path.LastIndexOf('/');
        // The #n form applies only when '#' follows the last '/', something stands before that
        // '/', and the text after '#' is an integer. For "Canvas/Item#2" the parent is "Canvas"
        // and the name is "Item", and Skip(1) picks the second active child of that name. An n of
        // 1 or less gives the first.
        if (hash > slash && slash > 0 && int.TryParse(path.Substring(hash + 1), out int n))
        {
            // "PARENT/NAME#n": the n-th (from 1) active child named NAME.
            Transform parent = GameObject.Find(path.Substring(0, slash))?.transform;
            string name = path.Substring(slash + 1, hash - slash - 1);
            // Only the parent's direct children are searched, in transform order. A missing parent
            // or too few matches gives null.
            obj = parent?.Cast<Transform>().Where(t => t.name == name && t.gameObject.activeSelf).Skip(n - 1).FirstOrDefault()?.gameObject;
        }
        // An absent target ends here with a CommandException, which Run prints.
        if (obj == null) throw new CommandException("no active object at " + path);
        return obj;
    }

    // The touch: a Button, a Toggle, a TapGesture or the collider's mouse events, as the object carries.
    public static void Tap(GameObject obj)
    {
        // Button, Toggle and TapGesture are checked in that order, and the first that is present
        // and active-and-enabled handles the tap. A collider comes next, and anything else falls
        // back to a tap at its screen point.
        Button button = obj.GetComponent<Button>();
        Toggle toggle = obj.GetComponent<Toggle>();
        TouchScript.Gestures.TapGesture gesture = obj.GetComponent<TouchScript.Gestures.TapGesture>();
        if (button != null && button.isActiveAndEnabled)
        {
            // A button that is not interactable takes the tap without a click, yet a frame still
            // runs.
            if (button.interactable) button.onClick.Invoke();
        }
        else if (toggle != null && toggle.isActiveAndEnabled)
        {
            // In a group that forbids switching off, a tap always sets the toggle on. Otherwise it
            // flips the toggle, e.g. on becomes off.
            if (toggle.interactable) toggle.isOn = (toggle.group != null && !toggle.group.allowSwitchOff) || !toggle.isOn;
        }
        else if (gesture != null && gesture.isActiveAndEnabled)
        {
            if (!gesture.Tap()) throw new CommandException("nothing to touch at " + obj.name);
        }
        else if (obj.GetComponent<Collider>() != null)
        {
            // This mimics a click on a collider: mouse down with OnMouseDown, one frame, then
            // mouse up with OnMouseUp and OnMouseUpAsButton. DontRequireReceiver lets objects that
            // lack these methods pass without an error.
            Vector3 pos = ScreenPoint(obj);
            Input.SetMouse(pos, false);
            obj.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            Engine.Step();
            Input.SetMouse(pos, true);
            obj.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
            obj.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            // TapAt runs its own frames, so the return skips the extra Step below.
            TapAt(ScreenPoint(obj));
            return;
        }
        // One more frame after every other branch lets the tap's results settle before the next
        // command.
        Engine.Step();
    }

    // A touch at a screen point: the gesture events and the mouse.
    public static void TapAt(Vector3 pos)
    {
        // The press and the release lie one frame apart. The gesture tap is raised together with
        // the release, before the frame that follows.
        Input.SetMouse(pos, false);
        Engine.Step();
        Input.SetMouse(pos, true);
        IT_Gesture.RaiseTap(pos);
        Engine.Step();
    }

    // A drag from the object's screen point by (dx, dy) over five frames: the drag gestures and the collider's mouse events.
    public static void Drag(GameObject obj, float dx, float dy)
    {
        Vector3 from = ScreenPoint(obj);
        bool collider = obj.GetComponent<Collider>() != null;
        Input.SetMouse(from, false);
        if (collider) obj.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
        // RaiseDrag sends its dragging events on the next five frames, so each of the loop's five
        // Steps pairs one OnMouseDrag with one of them. Both counts must stay equal.
        IT_Gesture.RaiseDrag(from, new Vector2(dx, dy), 5);
        for (int i = 0; i < 5; i++)
        {
            Engine.Step();
            // The null check stops messages to an object that was destroyed during a step.
            if (collider && obj != null) obj.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
        }
        // This sixth frame is the one where the drag end fires, so OnMouseUp comes after the
        // gesture's end.
        Engine.Step();
        if (collider && obj != null) obj.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
        Engine.Step();
    }

    private static Vector3 ScreenPoint(GameObject obj)
    {
        Camera camera = Camera.main;
        // Without a main camera, the world position is used unchanged as the screen point.
        return camera != null ? camera.WorldToScreenPoint(obj.transform.position) : obj.transform.position;
    }

    // The active objects under obj (or every root), with their texts, sprites, textures, toggles, camera turns, sounds and animations.
    public static string Show(GameObject obj)
    {
        StringBuilder text = new StringBuilder();
        // A given object is shown alone with its subtree; otherwise every root the engine lists is
        // shown.
        foreach (GameObject root in obj != null ? new[] { obj } : Engine.Roots.ToArray())
        {
            Show(root.transform, 0, text);
        }
        // What OnGUI and OnDrawGizmos drew since the last show.
        foreach (string drawn in GUI.Drawn.Concat(Gizmos.Drawn)) text.Append("drawn: " + drawn.Replace("\n", "\\n") + "\n");
        // Both lists are cleared, so a second show with no frames in between prints no drawn
        // lines.
        GUI.Drawn.Clear();
        Gizmos.Drawn.Clear();
        // The clips started since the last show, with their volumes.
        foreach (string played in AudioSource.Started) text.Append("played: " + played + "\n");
        AudioSource.Started.Clear();
        return text.ToString();
    }

    private static void Show(Transform t, int depth, StringBuilder text)
    {
        // An inactive object hides its whole subtree, since the recursion stops here.
        if (!t.gameObject.activeSelf) return;
        // Indentation is two spaces per level: a child of a root starts with two, a grandchild
        // with four.
        text.Append(' ', depth * 2).Append(t.name);
        foreach (Component c in t.GetComponents<Component>())
        {
            Behaviour b = c as Behaviour;
            // A disabled Behaviour shows only as "[Type off]"; its text or state is not printed.
            if (b != null && !b.enabled) { text.Append(" [" + c.GetType().Name + " off]"); continue; }
            // Each component adds at most one note, from the first branch that matches. Newlines
            // in texts appear as \n so every object stays on one line.
            if (c is Text) text.Append(" \"" + ((Text)c).text.Replace("\n", "\\n") + "\"");
            else if (c is Image && ((Image)c).sprite != null) text.Append(" <" + ((Image)c).sprite.name + ">");
            else if (c is Toggle) text.Append(((Toggle)c).isOn ? " [on]" : " [off]");
            else if (c is Button && !((Button)c).interactable) text.Append(" [button disabled]");
            else if (c is Renderer && ((Renderer)c).sharedMaterials?.FirstOrDefault()?.mainTexture != null) text.Append(" <" + ((Renderer)c).sharedMaterials[0].mainTexture.name + ">");
            else if (c is Camera) text.Append(" (turn " + (int)Math.Round(t.rotation.eulerAngles.y) % 360 + ")");
            else if (c is Animator && ((Animator)c).state != null) text.Append(" (anim " + ((Animator)c).state + ")");
            else if (c is AudioSource && ((AudioSource)c).isPlaying && ((AudioSource)c).clip != null) text.Append(" (playing " + ((AudioSource)c).clip.name + ")");
        }
        text.Append('\n');
        // Children follow depth-first in transform order, each one level deeper.
        foreach (Transform child in t) Show(child, depth + 1, text);
    }
}

/// <summary>
/// Run prints this exception as its bare message.
/// </summary>
public class CommandException : Exception
{
    public CommandException(string message) : base(message) { }
}
