/*
 * Prints the active scene as an indented text tree, one line per object that shows something.
 * Write(TextWriter) heads the output with the scene name and walks each root object. The recursive
 * Write renders an object's children into a buffer first, so a parent's line is printed only when
 * the parent or some active descendant has something to show. Describe turns an object's
 * components into bracketed tags, quoted texts, sprite names in angle brackets and Animator state
 * in braces.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The stand-in for the screen: the active objects that show something (texts, buttons, toggles, sliders,
    /// dropdowns, input fields, Animator states, audio sources and the listener's volume), indented under their parents.
    /// </summary>
    public static class ScreenText
    {
        public static void Write(TextWriter output)
        {
            output.WriteLine("== " + SceneManager.GetActiveScene().name + " ==");
            foreach (GameObject root in EngineLoop.RootObjects()) Write(root, "", output);
        }

        /// <summary>
        /// Returns whether anything was written, which lets the caller decide whether its own line
        /// is needed. An inactive object hides its whole subtree.
        /// </summary>
        static bool Write(GameObject gameObject, string indent, TextWriter output)
        {
            if (!gameObject.activeInHierarchy) return false;
            string details = Describe(gameObject);
            StringWriter children = new StringWriter();
            bool anyChild = false;
            // The non-short-circuit |= visits every child even after one has already printed. For
            // a Canvas with no details holding an active Button, this gives "Canvas" and then "
            // Button [button]".
            foreach (Transform child in gameObject.transform) anyChild |= Write(child.gameObject, indent + "  ", children);
            if (details == "" && !anyChild) return false;
            output.WriteLine(indent + gameObject.name + details);
            output.Write(children.ToString());
            return true;
        }

        static string Describe(GameObject gameObject)
        {
            List<string> parts = new List<string>();
            if (gameObject.GetComponent<Button>() is Button button) parts.Add(button.interactable ? "[button]" : "[button, disabled]");
            // A toggle reads [x] when on and [ ] when off, with ", disabled" inserted before the
            // closing bracket when it is not interactable, as in [ , disabled].
            if (gameObject.GetComponent<Toggle>() is Toggle toggle) parts.Add((toggle.isOn ? "[x" : "[ ") + (toggle.interactable ? "]" : ", disabled]"));
            // Invariant culture keeps the decimal point a dot whatever the machine's locale, so
            // 0.5 prints as 0.5 and not 0,5.
            if (gameObject.GetComponent<Slider>() is Slider slider) parts.Add("[slider " + slider.value.ToString(System.Globalization.CultureInfo.InvariantCulture) + "]");
            if (gameObject.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown)
            {
                // The selected option is marked with a star: options Low, Medium, High at value 1
                // give [Low | *Medium | High].
                parts.Add("[" + string.Join(" | ", dropdown.options.Select((o, i) => (i == dropdown.value ? "*" : "") + o.text)) + "]");
            }
            if (gameObject.GetComponent<TMP_InputField>() is TMP_InputField field) parts.Add("[input \"" + field.text + "\"]");
            if (gameObject.GetComponent<InputField>() is InputField legacyField) parts.Add("[input \"" + legacyField.text + "\"]");
            // Empty texts are left out, so a label with no text does not by itself keep its object
            // in the output.
            if (gameObject.GetComponent<TMP_Text>() is TMP_Text text && text.text != "") parts.Add("\"" + text.text + "\"");
            if (gameObject.GetComponent<Text>() is Text legacyText && legacyText.text != "") parts.Add("\"" + legacyText.text + "\"");
            if (gameObject.GetComponent<Image>() is Image image && image.sprite != null && image.enabled) parts.Add("<" + image.sprite.name + ">");
            if (gameObject.GetComponent<CanvasGroup>() is CanvasGroup group && group.alpha == 0f) parts.Add("[alpha 0]");
            if (gameObject.GetComponent<AudioManager>() != null) parts.Add("[listener volume " + AudioListener.volume.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "]");
            if (gameObject.GetComponent<AudioSource>() is AudioSource source && (source.clip != null || source.oneShotClip != null))
            {
                // Only the parts that apply are kept: a playing clip named Theme with no one-shot
                // prints (Theme playing).
                parts.Add("(" + string.Join(" ", new[] { source.clip?.name, source.isPlaying ? "playing" : null, source.oneShotClip != null ? "one-shot " + source.oneShotClip.name : null }.Where(s => s != null)) + ")");
            }
            if (gameObject.GetComponent<Greyman.OffScreenIndicator>() is Greyman.OffScreenIndicator indicator && indicator.targets.Count > 0)
            {
                parts.Add("[indicators " + string.Join(", ", indicator.targets.Select(t => t.name)) + "]");
            }
            if (gameObject.GetComponent<Camera>() != null)
            {
                Vector3 position = gameObject.transform.position;
                parts.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "(x {0:0.#} y {1:0.#} z {2:0.#})", position.x, position.y, position.z));
            }
            if (gameObject.GetComponent<PoliticalCompass>() is PoliticalCompass compass) parts.Add("(marker at " + compass.playerMarker.localPosition + ")");
            if (gameObject.GetComponent<Animator>() is Animator animator && animator.Describe() != "") parts.Add("{" + animator.Describe() + "}");
            // Returns an empty string when nothing applies, which the caller treats as nothing to
            // show. Otherwise the parts follow the object's name after one space.
            return parts.Count == 0 ? "" : " " + string.Join(" ", parts);
        }
    }
}
