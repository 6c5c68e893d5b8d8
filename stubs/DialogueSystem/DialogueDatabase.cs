// Stand-in for the Dialogue System for Unity (PixelCrushers.DialogueSystem): the dialogue database classes
// that JsonUtility fills from SuzerainDatabase.json. Each asset keeps its data in a list of fields (title,
// value, type); Name, Title, IsPlayer, the entry texts and the sequence are read from those fields.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    /// <summary>
    /// Imitates the dialogue database classes as plain serializable data: each named value lives in
    /// an asset's field list. Here Field.Lookup returns the field's string value, or an empty
    /// string when no field has that title. In the Dialogue System, Lookup returns the Field itself
    /// and LookupValue returns the string.
    /// </summary>
    public enum DatabaseResetOptions { RevertToDefault, KeepAllLoaded }

    [Serializable]
    public class Field
    {
        public string title;
        public string value;
        public string type;

        public static string Lookup(List<Field> fields, string title)
        {
            Field field = fields?.Find(f => f.title == title);
            return field == null ? "" : field.value;
        }

        public static void Set(List<Field> fields, string title, string value, string type)
        {
            Field field = fields.Find(f => f.title == title);
            if (field == null) fields.Add(new Field { title = title, value = value, type = type });
            else field.value = value;
        }
    }

    [Serializable]
    public class Asset
    {
        public int id;
        public List<Field> fields = new List<Field>();

        public string Name { get { return Field.Lookup(fields, "Name"); } }
    }

    [Serializable]
    public class Actor : Asset
    {
        public bool IsPlayer
        {
            get { return string.Equals(Field.Lookup(fields, "IsPlayer"), "true", StringComparison.OrdinalIgnoreCase); }
            set { Field.Set(fields, "IsPlayer", value ? "True" : "False", "Boolean"); }
        }
    }

    [Serializable]
    public class Variable : Asset
    {
        public string InitialValue { get { return Field.Lookup(fields, "Initial Value"); } }
    }

    [Serializable]
    public class Link
    {
        public int destinationConversationID;
        public int destinationDialogueID;
    }

    [Serializable]
    public class DialogueEntry
    {
        public int id;
        public int conversationID;
        public List<Field> fields = new List<Field>();
        public List<Link> outgoingLinks = new List<Link>();
        public string conditionsString = "";
        public string userScript = "";

        public int ActorID { get { return int.TryParse(Field.Lookup(fields, "Actor"), out int actor) ? actor : 0; } }
        public string DialogueText { get { return Field.Lookup(fields, "Dialogue Text"); } }
        public string MenuText { get { return Field.Lookup(fields, "Menu Text"); } }
        public string Sequence { get { return Field.Lookup(fields, "Sequence"); } }
    }

    [Serializable]
    public class Conversation : Asset
    {
        public List<DialogueEntry> dialogueEntries = new List<DialogueEntry>();

        public string Title { get { return Field.Lookup(fields, "Title"); } }
    }

    public class DialogueDatabase : ScriptableObject
    {
        public List<Actor> actors = new List<Actor>();
        public List<Variable> variables = new List<Variable>();
        public List<Conversation> conversations = new List<Conversation>();
    }
}

namespace PixelCrushers.DialogueSystem.UnityGUI
{
    /// <summary>The game only imports this namespace; a namespace exists once it holds a type.</summary>
    public static class UnityGUINamespace { }
}
