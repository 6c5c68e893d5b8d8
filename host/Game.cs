/*
 * Runs one game from text commands. The constructor resets static engine state, sets the data and
 * save folders, loads the first scene and runs ten frames. Each Execute call then parses one
 * command, acts on the UI through pointer, selection and input state, and advances frames. Point
 * and Find turn a name into an object. Hover and Click send enter, exit and click handlers up the
 * parent chain. The hovered field keeps the object under the pointer between commands, so the next
 * hover can send it exit events.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// One run of the game: Unity's part. Each typed command is followed by a few frames.
    /// Commands: click NAME, hover NAME (either with a KEYWORD: on that link of the text NAME), point X Y, scroll AMOUNT, set NAME VALUE, type TEXT, key KEY, wait SECONDS, show, quit.
    /// </summary>
    public class Game
    {
        /// <summary>
        /// Runs after every command that ends with break; the constructor runs the same count, so
        /// the first scene has started before the first command arrives.
        /// </summary>
        public const int FramesPerCommand = 10;
        readonly TextWriter output;
        /// <summary>
        /// Hover sends this object exit events before it enters another, and hovering it again does
        /// nothing.
        /// </summary>
        GameObject hovered;

        /// <summary>A run on the save folder dataPath; the game data is the project's own unless streamingAssetsPath is given.</summary>
        public Game(string dataPath, TextWriter output, string streamingAssetsPath = null, bool debugMode = false)
        {
            Scenes.DebugMode = debugMode;
            this.output = output;
            // The engine loop, scene registrations and manager singletons are reset, so a run made
            // after another in the same process starts from the same state.
            EngineLoop.Reset();
            SceneManager.ClearRegistrations();
            GameManager.instance = null;
            PersistenceManager.instance = null;
            VolumeManager.instance = null;
            // Without an explicit game data folder, ProjectRoot finds the project's
            // StreamingAssets folder.
            Application.streamingAssetsPath = streamingAssetsPath ?? Path.Combine(ProjectRoot(), "src", "Assets", "StreamingAssets");
            Application.persistentDataPath = dataPath;
            Directory.CreateDirectory(dataPath);
            // The pointer starts at the screen centre, where Hover also puts it.
            Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            Scenes.Register();
            // Scenes must be registered before scene 0 can be loaded.
            SceneManager.LoadScene(0);
            Frames(FramesPerCommand);
        }

        /// <summary>True once the game called Application.Quit.</summary>
        public bool Ended { get { return EngineLoop.QuitRequested; } }

        public void Frames(int count)
        {
            // Stops once a quit is requested, so "wait 5" after a quit runs no frame at all.
            for (int i = 0; i < count && !Ended; i++) EngineLoop.Frame();
        }

        /// <summary>
        /// Only saves PlayerPrefs; it runs no frames and requests no quit.
        /// </summary>
        public void Stop() { PlayerPrefs.Save(); }

        public void Execute(string line)
        {
            // Splits at the first space only: "type hello world" gives command "type" and argument
            // "hello world", and a blank line gives command "" and argument "".
            string[] words = line.Trim().Split(new[] { ' ' }, 2);
            string argument = words.Length > 1 ? words[1].Trim() : "";
            // Commands that return (blank, wait, show, quit, unknown) skip the ten frames at the
            // end; the others break and then run them.
            switch (words[0])
            {
                case "":
                    return;
                case "click":
                    Click(Point(argument));
                    break;
                case "hover":
                    Hover(Point(argument));
                    break;
                case "set":
                    // The name ends at the first space, so it can't contain spaces: "set
                    // MasterVolumeSlider 0.5" gives that slider 0.5. A line with no value sets
                    // nothing but still runs the frames.
                    int space = argument.IndexOf(' ');
                    if (space > 0) Set(Find(argument.Substring(0, space)), argument.Substring(space + 1));
                    break;
                case "type":
                    // Only the focused object is looked at, and a legacy InputField on it wins
                    // over a TextMesh Pro field.
                    InputField field = EventSystem.current?.currentSelectedGameObject?.GetComponent<InputField>();
                    TMP_InputField textMeshField = EventSystem.current?.currentSelectedGameObject?.GetComponent<TMP_InputField>();
                    if (field != null) field.text = argument;
                    else if (textMeshField != null) textMeshField.text = argument;
                    else output.WriteLine("no input field is focused");
                    break;
                case "point":
                    string[] xy = argument.Split(' ');
                    // The invariant culture makes "0.5" parse with a dot whatever the machine's
                    // locale.
                    Input.mousePosition = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0);
                    break;
                case "scroll":
                    Input.ScrollWheel(float.Parse(argument, CultureInfo.InvariantCulture));
                    break;
                case "key":
                    // Parsing ignores case, so "key escape" presses KeyCode.Escape.
                    if (Enum.TryParse(argument, true, out KeyCode key)) Input.PressKey(key);
                    else output.WriteLine("no key named " + argument);
                    break;
                case "wait":
                    // Each second becomes 60 frames, rounded up: "wait 0.5" runs 30 frames and
                    // "wait 0.01" runs 1. It returns so the ten usual frames are not added.
                    Frames((int)Math.Ceiling(float.Parse(argument, CultureInfo.InvariantCulture) * 60));
                    return;
                case "show":
                    // Writes the screen's text without advancing a frame.
                    ScreenText.Write(output);
                    return;
                case "quit":
                    Application.Quit();
                    return;
                default:
                    output.WriteLine("unknown command: " + words[0] + " (click, hover, point, scroll, set, type, key, wait, show, quit)");
                    return;
            }
            Frames(FramesPerCommand);
        }

        GameObject Find(string name)
        {
            // An object name wins. Otherwise the first TextMesh Pro text whose whole text equals
            // the name is used, so a button can be named by its label.
            GameObject found = GameObject.Find(name) ?? UnityEngine.Object.FindObjectsOfType<TMP_Text>().FirstOrDefault(t => t.text == name)?.gameObject;
            if (found == null) output.WriteLine("no active object named " + name);
            return found;
        }

        /// <summary>NAME, or NAME KEYWORD: the text NAME with the pointer on its link KEYWORD.</summary>
        GameObject Point(string argument)
        {
            // Cleared first, so a plain target doesn't keep a link left by an earlier command.
            TMP_TextUtilities.PointedLink = null;
            // Tries each space in turn as the split between name and link keyword, and only while
            // the whole argument isn't an object's name. For "CodexEntryDescription prime
            // minister" it first tries link "prime minister" on CodexEntryDescription, then link
            // "minister" on "CodexEntryDescription prime".
            for (int space = argument.IndexOf(' '); space > 0 && GameObject.Find(argument) == null; space = argument.IndexOf(' ', space + 1))
            {
                string name = argument.Substring(0, space), keyword = argument.Substring(space + 1);
                // The text must have that object name and a link whose text matches the keyword,
                // ignoring case.
                TMP_Text text = UnityEngine.Object.FindObjectsOfType<TMP_Text>().FirstOrDefault(t => t.name == name && t.textInfo.linkInfo.Any(link => string.Equals(link.GetLinkText(), keyword, StringComparison.OrdinalIgnoreCase)));
                if (text == null) continue;
                TMP_TextUtilities.PointedLink = keyword;
                return text.gameObject;
            }
            // If no split matches, Find looks up the whole argument and reports a miss.
            return Find(argument);
        }

        void Click(GameObject target)
        {
            if (target == null) return;
            // Hovering first sends the enter events and aims the raycast at the target before the
            // press.
            Hover(target);
            // Only a Selectable is selected; any other target clears the selection.
            EventSystem.current?.SetSelectedGameObject(target.GetComponent<Selectable>() != null ? target : null);
            Frames(1);
            Input.PressMouseButton(0);
            // The selection is set again after the frame and the press, so the click handlers see
            // it whatever those changed.
            EventSystem.current?.SetSelectedGameObject(target.GetComponent<Selectable>() != null ? target : null);
            // Walks up from the target to the nearest object with a click handler, calls every
            // handler on that one object, and stops; its parents get nothing.
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                IPointerClickHandler[] handlers = t.GetComponents<IPointerClickHandler>();
                if (handlers.Length == 0) continue;
                foreach (IPointerClickHandler handler in handlers) handler.OnPointerClick(new PointerEventData(EventSystem.current));
                break;
            }
        }

        /// <summary>Points at the target: a map token for the raycast, or a UI object lying over the map.</summary>
        void Hover(GameObject target)
        {
            // Hovering the object already hovered sends no exit or enter events.
            if (target == null || target == hovered) return;
            if (hovered != null)
            {
                foreach (IPointerExitHandler handler in InParents<IPointerExitHandler>(hovered)) handler.OnPointerExit(new PointerEventData(EventSystem.current));
            }
            hovered = target;
            Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            Collider collider = target.GetComponent<Collider>();
            // A target without a collider leaves the raycast on the Map's collider, if there is
            // one, and is pointed at directly as a UI object instead.
            Physics.PointedCollider = collider ?? GameObject.Find("Map")?.GetComponent<Collider>();
            EventSystem.PointedObject = collider == null ? target : null;
            foreach (IPointerEnterHandler handler in InParents<IPointerEnterHandler>(target)) handler.OnPointerEnter(new PointerEventData(EventSystem.current));
        }

        /// <summary>The handlers of the object and of its parents, which the pointer enters and leaves with it.</summary>
        static System.Collections.Generic.IEnumerable<T> InParents<T>(GameObject gameObject)
        {
            // Lazily yields the object's own handlers first, then each parent's up to the root;
            // unlike Click, every level gets the event.
            for (Transform t = gameObject.transform; t != null; t = t.parent)
            {
                foreach (T handler in t.GetComponents<T>()) yield return handler;
            }
        }

        void Set(GameObject target, string value)
        {
            if (target == null) return;
            // The first match in this order decides: Slider, Toggle, TextMesh Pro field, legacy
            // field, dropdown. bool.Parse takes "true" or "false" in any case.
            if (target.GetComponent<Slider>() != null) target.GetComponent<Slider>().value = float.Parse(value, CultureInfo.InvariantCulture);
            else if (target.GetComponent<Toggle>() != null) target.GetComponent<Toggle>().isOn = bool.Parse(value);
            else if (target.GetComponent<TMP_InputField>() != null)
            {
                // The field is selected before its text changes.
                target.GetComponent<TMP_InputField>().Select();
                target.GetComponent<TMP_InputField>().text = value;
            }
            else if (target.GetComponent<InputField>() != null) target.GetComponent<InputField>().text = value;
            else if (target.GetComponent<TMP_Dropdown>() != null)
            {
                TMP_Dropdown dropdown = target.GetComponent<TMP_Dropdown>();
                // Option texts are compared with their spaces removed, so an option "Full Screen"
                // is set by "FullScreen". With no match, the value is taken as an index, so "2"
                // picks the third option.
                int index = dropdown.options.FindIndex(o => o.text.Replace(" ", "") == value);
                dropdown.value = index >= 0 ? index : int.Parse(value);
            }
            else output.WriteLine(target.name + " takes no value");
        }

        /// <summary>The checkout's folder, found upwards from the program's own.</summary>
        static string ProjectRoot()
        {
            string directory = AppContext.BaseDirectory;
            // Walks up from the program's folder until one contains src/Assets/StreamingAssets. At
            // the root, Path.GetDirectoryName returns null and the current directory is used.
            while (directory != null && !Directory.Exists(Path.Combine(directory, "src", "Assets", "StreamingAssets")))
            {
                // The trailing separator is trimmed so GetDirectoryName drops a whole folder
                // rather than just the separator.
                directory = Path.GetDirectoryName(directory.TrimEnd(Path.DirectorySeparatorChar));
            }
            return directory ?? Directory.GetCurrentDirectory();
        }
    }
}
