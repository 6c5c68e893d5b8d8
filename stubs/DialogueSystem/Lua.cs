// Stand-in for the Dialogue System's Lua layer, on the MoonSharp interpreter: the Variable and Actor tables,
// Lua.Run and Lua.Result, DialogueLua (variables and actor fields) and PersistentDataManager, whose save
// data is Lua text that rebuilds the Variable table.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using MoonSharp.Interpreter;

namespace PixelCrushers.DialogueSystem
{
    public static class Lua
    {
        static Script environment;

        public static Script Environment
        {
            get
            {
                if (environment == null)
                {
                    // MoonSharp takes the UnityEngine stand-in for Unity and prints that it can't read Unity's
                    // Resources for its script loader, which Lua here never uses: that message is left out.
                    System.IO.TextWriter output = Console.Out;
                    Console.SetOut(System.IO.TextWriter.Null);
                    try
                    {
                        environment = new Script(CoreModules.Preset_SoftSandbox);
                    }
                    finally
                    {
                        Console.SetOut(output);
                    }
                    environment.Globals["Variable"] = new Table(environment);
                    environment.Globals["Actor"] = new Table(environment);
                }
                return environment;
            }
        }

        internal static void Reset() { environment = null; }

        public static Table Table(string name) { return Environment.Globals.Get(name).Table; }

        /// <summary>Runs Lua code; an expression's value comes back in the Result.</summary>
        public static Result Run(string luaCode)
        {
            if (string.IsNullOrWhiteSpace(luaCode)) return new Result(DynValue.Nil);
            try
            {
                return new Result(Environment.DoString(luaCode));
            }
            catch (InterpreterException)
            {
                return new Result(Environment.DoString("return " + luaCode));
            }
        }

        /// <summary>True if the condition is empty or evaluates to true.</summary>
        public static bool IsTrue(string luaCondition)
        {
            return string.IsNullOrWhiteSpace(luaCondition) || Run("return " + luaCondition).AsBool;
        }

        public struct Result
        {
            readonly DynValue value;

            public Result(DynValue value) { this.value = value ?? DynValue.Nil; }

            public bool AsBool
            {
                get
                {
                    if (value.Type == DataType.Boolean) return value.Boolean;
                    return value.Type == DataType.String && string.Equals(value.String, "true", StringComparison.OrdinalIgnoreCase);
                }
            }

            public bool asBool { get { return AsBool; } }

            public float AsFloat
            {
                get
                {
                    if (value.Type == DataType.Number) return (float)value.Number;
                    return value.Type == DataType.String && float.TryParse(value.String, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0f;
                }
            }

            public int AsInt { get { return (int)AsFloat; } }

            public string AsString
            {
                get
                {
                    switch (value.Type)
                    {
                        case DataType.String: return value.String;
                        case DataType.Boolean: return value.Boolean ? "true" : "false";
                        case DataType.Number: return value.Number.ToString(CultureInfo.InvariantCulture);
                        default: return value.IsNil() ? "nil" : value.ToPrintString();
                    }
                }
            }
        }
    }

    public static class DialogueLua
    {
        public static Lua.Result GetVariable(string variable)
        {
            return new Lua.Result(Lua.Table("Variable").Get(variable));
        }

        public static void SetVariable(string variable, object value)
        {
            Lua.Table("Variable").Set(variable, DynValue.FromObject(Lua.Environment, value));
        }

        public static Lua.Result GetActorField(string actor, string field)
        {
            DynValue actorTable = Lua.Table("Actor").Get(actor);
            return new Lua.Result(actorTable.Type == DataType.Table ? actorTable.Table.Get(field) : DynValue.Nil);
        }

        internal static DynValue FromField(Field field)
        {
            switch (field.type)
            {
                case "Boolean":
                    return DynValue.NewBoolean(string.Equals(field.value, "true", StringComparison.OrdinalIgnoreCase));
                case "Number":
                    return DynValue.NewNumber(double.TryParse(field.value, NumberStyles.Float, CultureInfo.InvariantCulture, out double number) ? number : 0);
                default:
                    return DynValue.NewString(field.value ?? "");
            }
        }

        /// <summary>Lua's tables made anew from the databases: each variable at its initial value, each actor's fields.</summary>
        internal static void InitializeFrom(DialogueDatabase database)
        {
            Table variables = new Table(Lua.Environment);
            foreach (Variable variable in database.variables)
            {
                Field initial = variable.fields.Find(f => f.title == "Initial Value") ?? new Field { value = "" };
                variables.Set(variable.Name, FromField(initial));
            }
            Table actors = new Table(Lua.Environment);
            foreach (Actor actor in database.actors)
            {
                Table fields = new Table(Lua.Environment);
                foreach (Field field in actor.fields) fields.Set(field.title, FromField(field));
                actors.Set(actor.Name, DynValue.NewTable(fields));
            }
            Lua.Environment.Globals["Variable"] = variables;
            Lua.Environment.Globals["Actor"] = actors;
        }
    }

    public static class PersistentDataManager
    {
        /// <summary>Lua text that sets every variable back to its current value: Variable={["Name"]=value, ...}; </summary>
        public static string GetSaveData()
        {
            // Only the Variable table is written here, while the Dialogue System's save data also
            // records tables such as Actor, so actor fields changed in Lua are not kept by this
            // stub.
            StringBuilder text = new StringBuilder("Variable={");
            text.Append(string.Join(", ", Lua.Table("Variable").Pairs.Select(pair =>
                "[" + Quote(pair.Key.String) + "]=" + (pair.Value.Type == DataType.String ? Quote(pair.Value.String) : new Lua.Result(pair.Value).AsString))));
            text.Append("}; ");
            return text.ToString();
        }

        static string Quote(string text)
        {
            return "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\"";
        }

        /// <summary>Resets Lua to the database's values, then runs the save data over them.</summary>
        public static void ApplySaveData(string saveData, DatabaseResetOptions databaseResetOptions = DatabaseResetOptions.KeepAllLoaded)
        {
            DialogueManager.ResetDatabase(databaseResetOptions);
            // This stub only resets and runs the Lua text; the Dialogue System also has the
            // scene's persistent data components apply their saved state at this point.
            if (!string.IsNullOrEmpty(saveData)) Lua.Run(saveData);
        }

        public static void Reset() { DialogueManager.ResetDatabase(DatabaseResetOptions.RevertToDefault); }

        /// <summary>
        /// Empty in this stub; in the Dialogue System it sends OnLevelWillBeUnloaded to the scene's
        /// objects before a level change.
        /// </summary>
        public static void LevelWillBeUnloaded() { }
    }
}
