// Stand-in for the Dialogue System's DialogueManager and its controller component: the master database
// (AddDatabase, ResetDatabase) and a conversation runner written from the game's calls. A conversation plays
// entry by entry: links whose conditions pass are followed, each entry's script runs, OnConversationStart,
// OnConversationLine(Subtitle) and OnConversationEnd go to the Dialogue Manager's object, the scene's dialogue
// UI shows the lines and the player's responses, and each entry's Sequence is played.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class CharacterInfo
    {
        public int id;
        public string nameInDatabase;
        public bool isPlayer;
        public Transform transform;

        public string Name { get { return nameInDatabase; } }
    }

    public class FormattedText
    {
        public string text;
    }

    public class Subtitle
    {
        public CharacterInfo speakerInfo;
        public FormattedText formattedText;
        public DialogueEntry dialogueEntry;
        public string sequence;
    }

    public class Response
    {
        public FormattedText formattedText;
        public DialogueEntry destinationEntry;
        public bool enabled = true;
    }

    /// <summary>What a scene's dialogue UI does for the runner.</summary>
    public interface IDialogueUI
    {
        void Open();
        void Close();
        void ShowSubtitle(Subtitle subtitle);
        void ShowResponses(Subtitle subtitle, Response[] responses, float timeout);
        void HideResponses();
    }

    public static class DialogueManager
    {
        static readonly List<DialogueDatabase> loadedDatabases = new List<DialogueDatabase>();
        static DialogueDatabase master;
        static DialogueSystemController instance;

        internal static void Reset()
        {
            loadedDatabases.Clear();
            master = null;
            instance = null;
            Lua.Reset();
        }

        public static DialogueDatabase masterDatabase
        {
            get
            {
                if (master == null) master = ScriptableObject.CreateInstance<DialogueDatabase>();
                return master;
            }
        }

        public static DialogueDatabase MasterDatabase { get { return masterDatabase; } }

        public static DialogueSystemController Instance
        {
            get
            {
                if (instance == null) instance = UnityEngine.Object.FindObjectOfType<DialogueSystemController>();
                return instance;
            }
            internal set { instance = value; }
        }

        public static bool IsConversationActive { get { return Instance != null && Instance.isConversationActive; } }

        public static string LastConversationStarted { get { return Instance == null ? "" : Instance.lastConversationStarted; } }

        /// <summary>Adds a database to the master database and its variables and actors to Lua.</summary>
        public static void AddDatabase(DialogueDatabase database)
        {
            if (database == null || loadedDatabases.Contains(database)) return;
            loadedDatabases.Add(database);
            masterDatabase.actors.AddRange(database.actors);
            masterDatabase.variables.AddRange(database.variables);
            masterDatabase.conversations.AddRange(database.conversations);
            DialogueLua.InitializeFrom(masterDatabase);
        }

        /// <summary>Rebuilds the master database from the databases loaded, and Lua from its initial values.</summary>
        public static void ResetDatabase(DatabaseResetOptions databaseResetOptions)
        {
            // The reset options argument is ignored in this stub: the master database is always
            // rebuilt from every database added so far. The Dialogue System uses that argument to
            // choose what the reset keeps.
            master = null;
            foreach (DialogueDatabase database in loadedDatabases)
            {
                masterDatabase.actors.AddRange(database.actors);
                masterDatabase.variables.AddRange(database.variables);
                masterDatabase.conversations.AddRange(database.conversations);
            }
            DialogueLua.InitializeFrom(masterDatabase);
        }

        public static void StartConversation(string title) { StartConversation(title, null, null, -1); }

        public static void StartConversation(string title, Transform actor, Transform conversant, int initialDialogueEntryID)
        {
            if (Instance == null)
            {
                Debug.LogError("Dialogue System: No Dialogue Manager to start the conversation '" + title + "'");
                return;
            }
            Instance.StartConversation(title, actor, conversant, initialDialogueEntryID);
        }

        public static void StopConversation() { Instance?.StopConversation(); }
    }

    public class DialogueSystemController : MonoBehaviour
    {
        public bool isConversationActive;
        public string lastConversationStarted = "";
        Conversation conversation;
        Transform actor;
        Response[] offeredResponses;
        Response chosenResponse;
        readonly List<string> messages = new List<string>();
        Coroutine running;

        void Awake() { DialogueManager.Instance = this; }

        IDialogueUI DialogueUI { get { return GetComponent<IDialogueUI>(); } }

        public void StartConversation(string title, Transform actor, Transform conversant, int initialDialogueEntryID)
        {
            Conversation found = DialogueManager.masterDatabase.conversations.Find(c => c.Title == title);
            if (found == null)
            {
                Debug.LogWarning("Dialogue System: Conversation '" + title + "' not found in database.");
                return;
            }
            if (isConversationActive) StopConversation();
            conversation = found;
            this.actor = actor;
            isConversationActive = true;
            lastConversationStarted = title;
            SendMessage("OnConversationStart", actor, SendMessageOptions.DontRequireReceiver);
            DialogueUI?.Open();
            DialogueEntry first = initialDialogueEntryID >= 0
                ? found.dialogueEntries.Find(e => e.id == initialDialogueEntryID)
                : found.dialogueEntries.FirstOrDefault();
            running = StartCoroutine(Play(first));
        }

        public void StopConversation()
        {
            if (!isConversationActive) return;
            if (running != null) StopCoroutine(running);
            EndConversation();
        }

        void EndConversation()
        {
            isConversationActive = false;
            running = null;
            DialogueUI?.Close();
            SendMessage("OnConversationEnd", actor, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>The sequencer's message channel: "Continue" from the continue button or the Space key.</summary>
        public void OnSequencerMessage(string message) { messages.Add(message); }

        /// <summary>The dialogue UI hands back the response the player clicked.</summary>
        public void OnResponseSelected(Response response)
        {
            if (offeredResponses != null && offeredResponses.Contains(response)) chosenResponse = response;
        }

        bool IsPlayer(DialogueEntry entry)
        {
            Actor speaker = DialogueManager.masterDatabase.actors.Find(a => a.id == entry.ActorID);
            return speaker != null && speaker.IsPlayer;
        }

        Subtitle SubtitleOf(DialogueEntry entry)
        {
            Actor speaker = DialogueManager.masterDatabase.actors.Find(a => a.id == entry.ActorID);
            return new Subtitle
            {
                speakerInfo = new CharacterInfo { id = entry.ActorID, nameInDatabase = speaker?.Name ?? "", isPlayer = speaker != null && speaker.IsPlayer },
                formattedText = new FormattedText { text = entry.DialogueText },
                dialogueEntry = entry,
                sequence = entry.Sequence,
            };
        }

        List<DialogueEntry> Next(DialogueEntry entry)
        {
            return entry.outgoingLinks
                .Select(l => DialogueManager.masterDatabase.conversations.Find(c => c.id == l.destinationConversationID)?.dialogueEntries.Find(e => e.id == l.destinationDialogueID))
                .Where(e => e != null && Lua.IsTrue(e.conditionsString))
                .ToList();
        }

        IEnumerator Play(DialogueEntry entry)
        {
            bool chosenByPlayer = false;
            while (entry != null)
            {
                Lua.Run(entry.userScript);
                Subtitle subtitle = SubtitleOf(entry);
                messages.Clear();
                if (entry.DialogueText != "")
                {
                    SendMessage("OnConversationLine", subtitle, SendMessageOptions.DontRequireReceiver);
                    DialogueUI?.ShowSubtitle(subtitle);
                    string sequence = entry.Sequence != "" || chosenByPlayer ? entry.Sequence : "WaitForMessage(Continue)";
                    yield return PlaySequence(sequence);
                }
                List<DialogueEntry> next = Next(entry);
                chosenByPlayer = false;
                if (next.Any(IsPlayer))
                {
                    offeredResponses = next.Where(IsPlayer)
                        .Select(e => new Response { formattedText = new FormattedText { text = e.MenuText != "" ? e.MenuText : e.DialogueText }, destinationEntry = e })
                        .ToArray();
                    chosenResponse = null;
                    DialogueUI?.ShowResponses(subtitle, offeredResponses, 0f);
                    yield return new WaitUntil(() => chosenResponse != null);
                    DialogueUI?.HideResponses();
                    offeredResponses = null;
                    entry = chosenResponse.destinationEntry;
                    chosenByPlayer = true;
                }
                else
                {
                    entry = next.FirstOrDefault();
                }
            }
            EndConversation();
        }

        /// <summary>Plays a sequence: its commands run together and it ends when all have ended or Continue() is run.</summary>
        IEnumerator PlaySequence(string sequence)
        {
            List<Func<bool>> runningCommands = new List<Func<bool>>();
            bool continued = false;
            foreach (string command in sequence.Split(';').Select(c => c.Trim()).Where(c => c != ""))
            {
                int open = command.IndexOf('(');
                string name = (open < 0 ? command : command.Substring(0, open)).Trim();
                string[] parameters = open < 0 ? new string[0]
                    : System.Text.RegularExpressions.Regex.Split(command.Substring(open + 1, Math.Max(0, command.LastIndexOf(')') - open - 1)), ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)")
                        .Select(p => p.Trim().Trim('"')).ToArray(); // a parameter in double quotes may hold commas
                if (parameters.All(p => p == "")) parameters = new string[0];
                // This stub runs only a handful of built-in commands here (None, Continue, Delay,
                // WaitForMessage, SendMessage) and finds every other name only as a
                // SequencerCommand class. The Dialogue System also has many more built-in
                // commands, such as Camera, Audio and AnimatorPlay, which would only log a warning
                // here and be skipped.
                switch (name)
                {
                    case "None":
                        break;
                    case "Continue":
                        continued = true;
                        break;
                    case "Delay":
                        float end = Time.time + float.Parse(parameters[0], System.Globalization.CultureInfo.InvariantCulture);
                        runningCommands.Add(() => Time.time >= end);
                        break;
                    case "WaitForMessage":
                        runningCommands.Add(() => messages.Contains(parameters[0]));
                        break;
                    case "SendMessage":
                        GameObject target = parameters.Length > 2 ? GameObject.Find(parameters[2]) : gameObject;
                        target?.SendMessage(parameters[0], parameters.Length > 1 ? parameters[1] : null, SendMessageOptions.DontRequireReceiver);
                        break;
                    default:
                        Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeof(SequencerCommand).Namespace + ".SequencerCommand" + name)).FirstOrDefault(t => t != null);
                        if (type == null)
                        {
                            Debug.LogWarning("Dialogue System: Can't find sequencer command " + name);
                            break;
                        }
                        SequencerCommand sequencerCommand = (SequencerCommand)gameObject.AddComponent(type);
                        sequencerCommand.parameters = parameters;
                        runningCommands.Add(() => sequencerCommand == null);
                        break;
                }
            }
            while (!continued && runningCommands.Any(done => !done())) yield return null;
        }
    }
}

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
    /// <summary>Base of the game's sequencer commands: the sequence gives the parameters, Stop() ends the command.</summary>
    public class SequencerCommand : MonoBehaviour
    {
        internal string[] parameters = new string[0];

        public string GetParameter(int i, string defaultValue = null)
        {
            return i < parameters.Length ? parameters[i] : defaultValue;
        }

        public void Stop() { Destroy(this); }
    }
}
