/*
 * Builds named GameObjects under optional parents and adds the common UI controls, wiring each
 * control's event to a target method by name through persistent listeners. Every control goes
 * through Make, which sets the parent first and the active flag last, so a control built inactive
 * stays hidden along with its subtree.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>Makes the objects of a scene as the Unity editor would have saved them: names, parents, wiring.</summary>
    public static class Ui
    {
        public static GameObject Make(string name, GameObject parent = null, bool active = true)
        {
            GameObject gameObject = new GameObject(name);
            // With no parent the object stays a scene root.
            if (parent != null) gameObject.transform.SetParent(parent.transform);
            gameObject.SetActive(active);
            return gameObject;
        }

        public static T Make<T>(string name, GameObject parent = null, bool active = true) where T : Component
        {
            return Make(name, parent, active).AddComponent<T>();
        }

        public static TextMeshProUGUI Text(string name, GameObject parent, string text = "")
        {
            TextMeshProUGUI label = Make<TextMeshProUGUI>(name, parent);
            label.text = text;
            return label;
        }

        /// <summary>A button whose click calls target.method (the Inspector's On Click list).</summary>
        public static Button Button(string name, GameObject parent, string label, Object target, string method, bool active = true)
        {
            // The button gets an Image and a child named Text that carries the label. With a null
            // target it is made with no click listener.
            Button button = Make<Button>(name, parent, active);
            button.gameObject.AddComponent<Image>();
            Text("Text", button.gameObject, label);
            if (target != null) button.onClick.AddPersistentListener(target, method);
            return button;
        }

        public static Slider Slider(string name, GameObject parent, Object target, string method)
        {
            Slider slider = Make<Slider>(name, parent);
            // The minimum sits just above zero, so the slider never reports exactly 0.
            slider.minValue = 0.0001f;
            slider.onValueChanged.AddPersistentListener(target, method);
            return slider;
        }

        public static Toggle Toggle(string name, GameObject parent, Object target, string method)
        {
            Toggle toggle = Make<Toggle>(name, parent);
            if (target != null) toggle.onValueChanged.AddPersistentListener(target, method);
            return toggle;
        }

        public static TMP_Dropdown Dropdown(string name, GameObject parent, Object target, string method, params string[] options)
        {
            TMP_Dropdown dropdown = Make<TMP_Dropdown>(name, parent);
            // Options keep the order given, and with none passed the dropdown starts empty. Unlike
            // Button and Toggle, this always adds a listener, so a target has to be given.
            dropdown.AddOptions(new System.Collections.Generic.List<string>(options));
            dropdown.onValueChanged.AddPersistentListener(target, method);
            return dropdown;
        }

        /// <summary>An Animator whose Show and Hide triggers switch the target on and off.</summary>
        public static Animator ShowHide(GameObject animated, GameObject target)
        {
            // Adds an Animator only when the object has none, so an existing one gets the Show and
            // Hide switches.
            Animator animator = animated.GetComponent<Animator>() ?? animated.AddComponent<Animator>();
            animator.Switch("Show", target, true);
            animator.Switch("Hide", target, false);
            return animator;
        }
    }
}
