// The player's commands, one a line from standard input: run frames, press buttons (call their handlers),
// set fields, give keys and touches, and print what the game holds and what the screen shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    public static class Commands
    {
        private const BindingFlags AllMembers = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
        private const int DragSteps = 8;

        /// <summary>
        /// Reads commands until `quit`, the end of input or the game asking to quit.
        /// </summary>
        public static void Run(TextReader input)
        {
            string line;
            // Quit is checked before reading, so a quit request from the game does not consume the
            // next line.
            while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and `#` lines are skipped without being echoed.
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                // The echo comes first so the command's own output and errors follow it.
                Engine.Output("> " + line);
                if (line == "quit")
                {
                    return;
                }
                // Any failure is printed and the next line is read, so one bad command does not
                // end the run.
                Guard(() => Execute(line));
            }
        }

        /// <summary>
        /// Runs an action; a failure (the player's or the game's) prints `! message` and the run goes on.
        /// </summary>
        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        private static void Report(Exception e)
        {
            // Reflection wraps a called method's exception, possibly more than once; unwrapping
            // prints the handler's own exception type.
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            // A player mistake prints its message alone; any other exception is prefixed with its
            // type name.
            Engine.Output("! " + (e is CommandException ? e.Message : e.GetType().Name + ": " + e.Message));
        }

        private static void Execute(string line)
        {
            int space = line.IndexOf(' ');
            string verb = space < 0 ? line : line.Substring(0, space);
            // The verb is everything before the first space; the rest is trimmed.
            string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            List<string> args = Split(rest);
            switch (verb)
            {
                case "frames":
                    Engine.Frames(int.Parse(Arg(args, 0), CultureInfo.InvariantCulture));
                    break;
                case "wait":
                    Engine.Wait(float.Parse(Arg(args, 0), CultureInfo.InvariantCulture));
                    break;
                case "click":
                    Click(Arg(args, 0), args.Skip(1).ToList());
                    Engine.Frame();
                    break;
                case "set":
                {
                    // The value comes from the raw text after the first word, not from Split, so
                    // it keeps inner spaces and quotes. Only one outer pair of quotes is removed:
                    // `set T.name "a b"` gives `a b`.
                    int valueAt = rest.IndexOf(' ');
                    string value = valueAt < 0 ? string.Empty : rest.Substring(valueAt + 1).Trim();
                    if (value.Length >= 2 && value.StartsWith("\"") && value.EndsWith("\""))
                    {
                        value = value.Substring(1, value.Length - 2);
                    }
                    Target(Arg(args, 0), out object target, out Type type, out string member);
                    SetMember(target, type, member, value);
                    break;
                }
                case "print":
                {
                    Target(Arg(args, 0), out object target, out Type type, out string member);
                    Print(GetMember(target, type, member));
                    break;
                }
                case "key":
                    // Key names match ignoring case.
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), Arg(args, 0), true));
                    Engine.Frame();
                    break;
                case "tap":
                {
                    // `tap X Y [SECONDS]` or `tap Type[#i] [SECONDS]`: the finger stays down that long.
                    int secondsAt = float.TryParse(Arg(args, 0), NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? 2 : 1;
                    // A numeric first argument means `X Y`, so SECONDS is the third word, not the
                    // second.
                    Tap(Point(args, 0), args.Count > secondsAt ? float.Parse(args[secondsAt], CultureInfo.InvariantCulture) : 0f);
                    break;
                }
                case "drag":
                    // The second point starts after the first: at word 2 when the first point is
                    // `X Y`, else at word 1. For example, `drag 10 20 Block#1` goes from (10, 20)
                    // to the block.
                    Drag(Point(args, 0), Point(args, float.TryParse(Arg(args, 0), NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? 2 : 1));
                    break;
                case "texts":
                    Texts();
                    break;
                case "scene":
                    Engine.Output(SceneManager.GetActiveScene().name);
                    break;
                default:
                    throw new CommandException("unknown command " + verb);
            }
        }

        #region Members

        /// <summary>
        /// Calls the public method (a button's handler) with the arguments converted to its parameters.
        /// </summary>
        private static void Click(string text, List<string> args)
        {
            Target(text, out object target, out Type type, out string name);
            // FlattenHierarchy adds inherited public statics. Overloads are tried in the order
            // reflection returns them.
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy))
            {
                ParameterInfo[] parameters = method.GetParameters();
                // The words may number from the required parameters up to all of them.
                if (method.Name != name || args.Count > parameters.Length || args.Count < parameters.Count(p => !p.IsOptional))
                {
                    continue;
                }
                object[] values;
                try
                {
                    // Parameters past the given words take their default values.
                    values = parameters.Select((p, i) => i < args.Count ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
                }
                catch (Exception)
                {
                    // Words that do not convert mean this overload does not fit, so the next is
                    // tried.
                    continue;
                }
                // This is checked only after a fit is found, so a static handler still runs with
                // no live component.
                if (!method.IsStatic && target == null)
                {
                    throw new CommandException("no live active " + type.Name);
                }
                try
                {
                    method.Invoke(method.IsStatic ? null : target, values);
                }
                catch (TargetInvocationException e)
                {
                    // As in Unity, the handler's exception is reported and the frame still runs.
                    Report(e);
                }
                // Only the first fitting overload is ever called.
                return;
            }
            throw new CommandException("no public method " + type.Name + "." + name + " taking " + args.Count + " argument(s) like those given");
        }

        /// <summary>
        /// `Type[#i].member`: the type, the i-th live active component of it (null for a type that is
        /// not a component or has none; then only static members answer) and the member name.
        /// </summary>
        private static void Target(string text, out object target, out Type type, out string member)
        {
            // The last dot splits, so the type part may hold dots. `Ns.Board#2.score` gives type
            // `Ns.Board`, index 2 and member `score`.
            int dot = text.LastIndexOf('.');
            if (dot <= 0)
            {
                throw new CommandException("expected Type[#i].member, got " + text);
            }
            member = text.Substring(dot + 1);
            string typeName = text.Substring(0, dot);
            int index = 0;
            int hash = typeName.IndexOf('#');
            if (hash >= 0)
            {
                // An index that is not a number throws, and Guard prints it.
                index = int.Parse(typeName.Substring(hash + 1), CultureInfo.InvariantCulture);
                typeName = typeName.Substring(0, hash);
            }
            type = Scenes.FindType(typeName, false);
            if (type == null)
            {
                throw new CommandException("no type " + typeName);
            }
            target = null;
            // A type that is not a component leaves the target null, so only static members work.
            if (typeof(Component).IsAssignableFrom(type))
            {
                // Unity leaves inactive objects out of this search, and the index counts only the
                // ones found.
                UnityEngine.Object[] found = UnityEngine.Object.FindObjectsOfType(type);
                if (index < found.Length)
                {
                    target = found[index];
                }
                else if (index > 0 || !HasStatic(type, member))
                {
                    throw new CommandException("no live active " + type.Name + "#" + index + " (" + found.Length + " found)");
                }
            }
        }

        private static bool HasStatic(Type type, string name)
        {
            return type.GetMember(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy).Length > 0;
        }

        private static MemberInfo FindMember(Type type, string name)
        {
            // DeclaredOnly returns private members, but only of one type, so base types are walked
            // by hand. The most derived match wins.
            for (Type t = type; t != null; t = t.BaseType)
            {
                MemberInfo found = t.GetMember(name, MemberTypes.Field | MemberTypes.Property, AllMembers).FirstOrDefault();
                if (found != null)
                {
                    return found;
                }
            }
            throw new CommandException("no field or property " + type.Name + "." + name);
        }

        private static object GetMember(object target, Type type, string name)
        {
            MemberInfo member = FindMember(type, name);
            // A null target is fine for static members; an instance member then throws, and Guard
            // prints it.
            return member is FieldInfo field ? field.GetValue(target) : ((PropertyInfo)member).GetValue(target);
        }

        /// <summary>
        /// Sets a field or property (an InputField's or Text's text, a Toggle's isOn, a plain field).
        /// </summary>
        public static void SetMember(object target, string name, string value)
        {
            // The runtime type is used so that members of a derived class are found.
            SetMember(target, target.GetType(), name, value);
        }

        private static void SetMember(object target, Type type, string name, string value)
        {
            MemberInfo member = FindMember(type, name);
            // The current value is read first. When the member holds an InputField, Text or
            // Toggle, the value goes into that element and the reference is left alone. For
            // example, `set Panel.nameInput hi` types into the field.
            switch (GetMember(target, type, name))
            {
                case InputField input:
                    input.text = value;
                    return;
                case Text label:
                    label.text = value;
                    return;
                case Toggle toggle:
                    // bool.Parse takes only true or false (any case); 1 and 0 are not accepted
                    // here.
                    toggle.isOn = bool.Parse(value);
                    return;
            }
            if (member is FieldInfo field)
            {
                field.SetValue(target, Convert(value, field.FieldType));
            }
            else
            {
                var property = (PropertyInfo)member;
                property.SetValue(target, Convert(value, property.PropertyType));
            }
        }

        private static object Convert(string text, Type type)
        {
            // Strings return first, so a string parameter given `null` gets the text "null".
            if (type == typeof(string))
            {
                return text;
            }
            // For value types, "null" falls through and fails to convert.
            if (text == "null" && !type.IsValueType)
            {
                // A button pressed with no pointer data (Button.OnPointerClick null).
                return null;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text, true);
            }
            // System.Text.Json skips fields unless told otherwise, and such entries usually hold
            // fields.
            if (text.StartsWith("[") && typeof(IList).IsAssignableFrom(type))
            {
                // A list of [Serializable] entries, as JSON.
                return System.Text.Json.JsonSerializer.Deserialize(text, type, new System.Text.Json.JsonSerializerOptions { IncludeFields = true });
            }
            // ChangeType rejects digits for bool, so 1 and 0 are handled here.
            if (type == typeof(bool) && (text == "1" || text == "0"))
            {
                return text == "1";
            }
            // The invariant culture makes "1.5" parse the same under every locale. Types that are
            // not IConvertible throw.
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        #endregion

        #region Output

        private static void Print(object value)
        {
            // Strings are enumerable, and so is a Transform (over its children), so both are
            // excluded and print as one value.
            if (value is IEnumerable items && !(value is string) && !(value is UnityEngine.Object))
            {
                int count = 0;
                foreach (object item in items)
                {
                    Engine.Output(Format(item));
                    count++;
                }
                if (count == 0)
                {
                    // This marks an empty collection, which would otherwise print nothing.
                    Engine.Output("(empty)");
                }
                return;
            }
            Engine.Output(Format(value));
        }

        private static string Format(object value)
        {
            // This must come before the null check. A destroyed Unity object is not a null
            // reference, yet Unity's == reports it as null.
            if (value is UnityEngine.Object unityObject)
            {
                return unityObject == null ? "null" : unityObject.name + " (" + value.GetType().Name + (value is GameObject go && !go.activeSelf ? ", inactive" : "") + ")";
            }
            if (value == null)
            {
                return "null";
            }
            if (value is string || value is bool || value.GetType().IsEnum)
            {
                return value.ToString();
            }
            if (value is IFormattable formattable)
            {
                // Numbers and vectors print with a dot for decimals whatever the locale.
                return formattable.ToString(null, CultureInfo.InvariantCulture);
            }
            if (value.GetType().GetMethod("ToString", Type.EmptyTypes).DeclaringType != typeof(object))
            {
                return value.ToString();
            }
            // The fallback for a type without its own ToString. JsonUtility writes its
            // serializable fields.
            return JsonUtility.ToJson(value);
        }

        /// <summary>
        /// Every active Text of the live objects, with its object path from the root.
        /// </summary>
        private static void Texts()
        {
            foreach (GameObject go in Engine.AllGameObjects())
            {
                // activeInHierarchy also drops texts under inactive parents.
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                Text text = go.GetComponent<Text>();
                if (text == null || !text.enabled)
                {
                    continue;
                }
                var path = new StringBuilder(go.name);
                for (Transform parent = go.transform.parent; parent != null; parent = parent.parent)
                {
                    // Parents are prepended walking up, giving paths like `Canvas/Panel/Label`.
                    path.Insert(0, parent.name + "/");
                }
                // Newlines are escaped so that each Text stays on one output line.
                Engine.Output(path + ": " + (text.text ?? string.Empty).Replace("\n", "\\n"));
            }
        }

        #endregion

        #region Touch

        private static void Tap(Vector2 position, float seconds)
        {
            Touch(position, TouchPhase.Began);
            // Unscaled time keeps a paused or slowed game from stretching the hold. Zero seconds
            // gives a Began frame, then an Ended frame.
            for (double until = Time.unscaledTime + seconds; Time.unscaledTime < until;)
            {
                Touch(position, TouchPhase.Stationary);
            }
            Touch(position, TouchPhase.Ended);
        }

        private static void Drag(Vector2 from, Vector2 to)
        {
            Touch(from, TouchPhase.Began);
            // Starting at 1 puts the first Moved frame off the start, and the last one exactly on
            // `to`. From (0, 0) to (80, 0), the finger moves 10 px per frame over 10 frames in
            // all.
            for (int i = 1; i <= DragSteps; i++)
            {
                Touch(from + (to - from) * ((float)i / DragSteps), TouchPhase.Moved);
            }
            Touch(to, TouchPhase.Ended);
        }

        /// <summary>
        /// One frame with one finger (and so the mouse's left button) at a position.
        /// </summary>
        private static void Touch(Vector2 position, TouchPhase phase)
        {
            Input.SetTouches(new Touch { position = position, phase = phase });
            Engine.Frame();
        }

        #endregion

        /// <summary>
        /// `X Y` in screen pixels, `Type[#i]` or `Type[#i].field` holding a component (the board's hinted
        /// block): where the main camera shows that component's object.
        /// </summary>
        private static Vector2 Point(List<string> args, int at)
        {
            if (!float.TryParse(Arg(args, at), NumberStyles.Float, CultureInfo.InvariantCulture, out _))
            {
                // A bare `Type[#i]` gets `.transform` appended. With a `.field`, the field must
                // hold a Component, or the cast throws.
                Target(Arg(args, at).Contains('.') ? Arg(args, at) : Arg(args, at) + ".transform", out object target, out Type type, out string member);
                // The screen point's depth is dropped when it becomes a Vector2.
                return Camera.main.WorldToScreenPoint(((Component)GetMember(target, type, member)).transform.position);
            }
            return new Vector2(float.Parse(Arg(args, at), CultureInfo.InvariantCulture), float.Parse(Arg(args, at + 1), CultureInfo.InvariantCulture));
        }

        private static string Arg(List<string> args, int at)
        {
            if (at >= args.Count)
            {
                // Argument numbers in the message count from 1.
                throw new CommandException("missing argument " + (at + 1));
            }
            return args[at];
        }

        /// <summary>
        /// Words split on spaces; "double quoted" words may hold spaces.
        /// </summary>
        private static List<string> Split(string text)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            bool quoted = false;
            bool any = false;
            foreach (char c in text)
            {
                if (c == '"')
                {
                    // A quote toggles quoting and counts as content. So `""` gives an empty word,
                    // and `a"b c"d` gives `ab cd`.
                    quoted = !quoted;
                    any = true;
                }
                else if (c == ' ' && !quoted)
                {
                    // Runs of spaces make no empty words.
                    if (any)
                    {
                        words.Add(word.ToString());
                    }
                    word.Clear();
                    any = false;
                }
                else
                {
                    word.Append(c);
                    any = true;
                }
            }
            if (any)
            {
                words.Add(word.ToString());
            }
            return words;
        }

        /// <summary>
        /// Only this exception's message is printed without a type name.
        /// </summary>
        private sealed class CommandException : Exception
        {
            public CommandException(string message) : base(message)
            {
            }
        }
    }
}
