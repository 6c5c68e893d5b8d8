// Stand-in for Unity's Animator (keeps its parameters; what a trigger or bool shows or hides comes from
// animation assets, so the host gives an Animator that mapping with Switch), the audio components (inert:
// they keep their settings, when they play and the last one-shot clip), Canvas, CanvasGroup and the render pipeline settings.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [Serializable]
        public class Switching
        {
            public string parameter;
            public GameObject target;
            public bool active;
        }

        [Serializable]
        public class AnimationEvent
        {
            public string parameter;
            public MonoBehaviour target;
            public string method;
            public float time;
        }

        public List<Switching> switches = new List<Switching>();
        public List<AnimationEvent> events = new List<AnimationEvent>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        /// <summary>The last trigger set: what the screen would be showing.</summary>
        public string lastTrigger = "";

        /// <summary>The host: the trigger or bool parameter switches target on (active) or off.</summary>
        public void Switch(string parameter, GameObject target, bool active)
        {
            switches.Add(new Switching { parameter = parameter, target = target, active = active });
        }

        /// <summary>The host: the animation that the trigger plays calls target.method after time seconds (an animation event).</summary>
        public void Event(string parameter, MonoBehaviour target, string method, float time)
        {
            events.Add(new AnimationEvent { parameter = parameter, target = target, method = method, time = time });
        }

        public void SetTrigger(string name)
        {
            lastTrigger = name;
            foreach (Switching s in switches.Where(s => s.parameter == name).ToList()) s.target.SetActive(s.active);
            foreach (AnimationEvent e in events.Where(e => e.parameter == name)) e.target.Invoke(e.method, e.time);
        }

        public void ResetTrigger(string name) { }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            foreach (Switching s in switches.Where(s => s.parameter == name).ToList()) s.target.SetActive(value == s.active);
        }

        public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }

        public void SetFloat(string name, float value) { floats[name] = value; }

        public float GetFloat(string name) { return floats.TryGetValue(name, out float value) ? value : 0f; }

        /// <summary>The parameters set so far, for the host's screen.</summary>
        public string Describe()
        {
            return string.Join(" ", new[] { lastTrigger }.Concat(bools.Where(b => b.Value).Select(b => b.Key)).Where(s => s != ""));
        }
    }

    public class AudioClip : Object
    {
        public int frequency = 44100;
        public int samples = 44100;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        bool played;
        double startTime;

        /// <summary>From the scheduled start to the clip's end, or on while it loops.</summary>
        public bool isPlaying
        {
            get
            {
                return played && clip != null && AudioSettings.dspTime >= startTime
                    && (loop || AudioSettings.dspTime < startTime + (double)clip.samples / clip.frequency);
            }
        }

        public void Play() { PlayScheduled(AudioSettings.dspTime); }
        public void PlayScheduled(double time) { played = true; startTime = time; }
        /// <summary>The last clip played over the source's own, for the host's screen.</summary>
        public AudioClip oneShotClip;

        public void PlayOneShot(AudioClip clip) { oneShotClip = clip; }
        public void Stop() { played = false; }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public static class AudioSettings
    {
        public static double dspTime { get { return Time.time; } }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        /// <summary>A mixer with these exposed parameters, as Resources loads it.</summary>
        public AudioMixer(IEnumerable<string> exposedParameters)
        {
            foreach (string parameter in exposedParameters.Where(p => p.Trim() != "")) parameters[parameter.Trim()] = 0f;
        }

        public bool SetFloat(string name, float value)
        {
            if (!parameters.ContainsKey(name)) return false;
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }
    }
}

namespace UnityEngine.Rendering
{
    public class RenderPipelineAsset : ScriptableObject { }

    public static class GraphicsSettings
    {
        public static RenderPipelineAsset renderPipelineAsset { get; set; }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class UniversalRenderPipelineAsset : RenderPipelineAsset { }
}

namespace UnityEngine.InputSystem
{
    /// <summary>The game only imports this namespace; a namespace exists once it holds a type.</summary>
    public static class InputSystemNamespace { }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    /// <summary>The game only imports this namespace; a namespace exists once it holds a type.</summary>
    public static class SocialPlatformsNamespace { }
}
