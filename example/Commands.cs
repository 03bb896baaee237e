/*
 * Parses one typed line into words, dispatches on the first word and returns one answer line: a
 * handler's null becomes "ok", and any failure becomes a line starting "error: ". Handlers that
 * change state end in Frame, which steps the host so the scripts see the change before the answer.
 * Objects are looked up by name through Find, which falls back from GameObject.Find to a
 * depth-first walk that also reaches inactive objects. Script methods are located by reflection in
 * Method and reached through SendMessage. show, where and quit report without stepping a frame.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The typed commands, one a line, each answered with one line (show: several). A command that changes state
    /// runs one frame after it, so the scripts' Update sees the change.
    /// </summary>
    public static class Commands
    {
        public static string Run(string line)
        {
            // Splitting on spaces with empty entries dropped lets runs of spaces separate words,
            // so "send  a   b" gives three words, and a line of only spaces gives none.
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return Error("empty command");
            try
            {
                // Handlers return null when they have nothing to report. Usage problems come back
                // as error lines, not exceptions.
                string answer = Do(words);
                return answer ?? "ok";
            }
            catch (Exception e)
            {
                // Exceptions from a method called through reflection arrive wrapped. Unwrapping
                // puts the inner exception's own type and message in the answer.
                if (e is TargetInvocationException && e.InnerException != null)
                    e = e.InnerException;
                return Error(e.GetType().Name + ": " + e.Message);
            }
        }

        static string Do(string[] w)
        {
            switch (w[0])
            {
                case "frames":
                    // N must parse as a non-negative int. 0 is accepted and passed to
                    // EngineHost.Frames as is.
                    if (w.Length != 2 || !int.TryParse(w[1], out int n) || n < 0)
                        return Error("usage: frames N");
                    EngineHost.Frames(n);
                    return null;
                case "click":
                    // Need returns null when the word count fits, so ?? runs the handler only
                    // then. Otherwise Need's usage error is the answer.
                    return Need(w, 2) ?? Click(w[1]);
                case "send":
                    if (w.Length < 3 || w.Length > 4)
                        return Error("usage: send NAME METHOD [ARG]");
                    // The optional fourth word is the single argument, which Send converts to the
                    // found method's parameter type.
                    return Send(w[1], w[2], w.Length == 4 ? w[3] : null);
                case "touch":
                    // touch, leave and hit all deliver a 2D physics message about the second
                    // object to the first; only the message name differs.
                    return Need(w, 3) ?? Contact(w[1], w[2], "OnTriggerEnter2D");
                case "leave":
                    return Need(w, 3) ?? Contact(w[1], w[2], "OnTriggerExit2D");
                case "hit":
                    return Need(w, 3) ?? Contact(w[1], w[2], "OnCollisionEnter2D");
                case "toggle":
                    if (w.Length != 3 || (w[2] != "on" && w[2] != "off"))
                        return Error("usage: toggle NAME on|off");
                    return SetToggle(w[1], w[2] == "on");
                case "key":
                    if (w.Length != 2 || w[1] != "escape")
                        return Error("usage: key escape");
                    // Only Escape can be pressed. A frame is stepped so that scripts reading input
                    // in Update see the press.
                    EngineHost.PressKey(KeyCode.Escape);
                    return Frame();
                case "mouse":
                    if (w.Length != 3 || !Number(w[1], out float x) || !Number(w[2], out float y))
                        return Error("usage: mouse X Y");
                    // Screen coordinates are taken as given, with z fixed at 0.
                    Input.mousePosition = new Vector3(x, y, 0f);
                    return Frame();
                case "place":
                case "velocity":
                    // place and velocity share one parse: a name, then two invariant-culture
                    // floats, so "place hero 1.5 -2" works in any locale.
                    if (w.Length != 4 || !Number(w[2], out x) || !Number(w[3], out y))
                        return Error("usage: " + w[0] + " NAME X Y");
                    return Move(w[0], w[1], x, y);
                case "network":
                    if (w.Length != 2 || (w[1] != "on" && w[1] != "off"))
                        return Error("usage: network on|off");
                    // on maps to a LAN connection and off to no connection.
                    EngineHost.Reachability = w[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                    return Frame();
                case "show":
                    return Need(w, 2) ?? Show(w[1]);
                case "where":
                    return Need(w, 2) ?? Where(w[1]);
                case "quit":
                    return "bye";
                default:
                    return Error("unknown command " + w[0]);
            }
        }

        static string Need(string[] w, int count)
        {
            // Count 2 means one word after the command and count 3 means two, which are the only
            // counts callers pass. For example, "click" alone answers "error: usage: click NAME".
            return w.Length == count ? null : Error("usage: " + w[0] + (count == 2 ? " NAME" : " NAME OTHER"));
        }

        static string Error(string message)
        {
            return "error: " + message;
        }

        static bool Number(string word, out float value)
        {
            // Invariant culture fixes '.' as the decimal separator, so "1,5" fails.
            // NumberStyles.Float also allows a sign and an exponent such as 1e2.
            return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        static string Frame()
        {
            // Every state-changing command ends here, so its change is followed by a host step
            // before the answer is returned.
            EngineHost.Step();
            return null;
        }

        /// <summary>An object by name: an active one as GameObject.Find sees it, else any of the scene or kept across scenes.</summary>
        public static GameObject Find(string name)
        {
            // GameObject.Find does not see inactive objects. Anything it misses is searched for in
            // the walk below, which visits inactive objects too.
            var obj = GameObject.Find(name);
            if (obj != null)
                return obj;
            // The active scene's roots come before the objects the host keeps across scenes, and
            // each root is searched depth-first. When names are duplicated, the first match in
            // that order wins.
            foreach (var root in Roots())
            {
                var found = FindUnder(root.transform, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        static IEnumerable<GameObject> Roots()
        {
            foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
                yield return root;
            foreach (var root in EngineHost.KeptObjects())
                yield return root;
        }

        static GameObject FindUnder(Transform parent, string name)
        {
            // The walk is pre-order: a node is matched before its children, and children are
            // visited in sibling order, whether active or not.
            if (parent.name == name)
                return parent.gameObject;
            for (int i = 0; i < parent.childCount; i++)
            {
                var found = FindUnder(parent.GetChild(i), name);
                if (found != null)
                    return found;
            }
            return null;
        }

        static string Click(string name)
        {
            var obj = Find(name);
            if (obj == null)
                return Error("no object " + name);
            var button = obj.GetComponent<Button>();
            if (button == null)
                return Error(name + " has no Button");
            // The click is refused unless the button is in an active hierarchy and interactable.
            // onClick is then invoked directly, with no pointer event.
            if (!obj.activeInHierarchy || !button.interactable)
                return Error(name + " is not interactable");
            button.onClick.Invoke();
            return Frame();
        }

        static string Send(string name, string method, string arg)
        {
            var obj = Find(name);
            if (obj == null)
                return Error("no object " + name);
            // An argument word means a one-parameter method is looked up; no argument means a
            // parameterless one. The found method also supplies the type to convert the argument
            // to.
            var found = Method(obj, method, arg == null ? 0 : 1);
            if (found == null)
                return Error(name + " has no method " + method + (arg == null ? " without argument" : " with one argument"));
            // Existence is checked before activity, so a missing method is reported even on an
            // inactive object.
            if (!obj.activeInHierarchy)
                return Error(name + " is not active");
            // Convert.ChangeType parses the word into the parameter's type with invariant culture;
            // for example, "3" becomes int 3 for an int parameter. A word that does not convert
            // throws, and Run reports the exception.
            if (arg == null)
                obj.SendMessage(method);
            else
                obj.SendMessage(method, Convert.ChangeType(arg, found.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture));
            return Frame();
        }

        /// <summary>The method of that name and parameter count on one of the object's own scripts.</summary>
        internal static MethodInfo Method(GameObject obj, string name, int parameters)
        {
            // Scripts of children are returned too, including inactive ones, but the inner loop's
            // condition stops at once for any script not on obj itself. Clips also uses this
            // lookup, so it sends an event only when the target declares the method.
            foreach (var script in obj.GetComponentsInChildren<MonoBehaviour>(true))
            {
                // Each class from the script's type up to, but not including, MonoBehaviour is
                // searched with DeclaredOnly. This finds private methods of base classes, which
                // GetMethods on the derived type alone would miss, and a derived class's match is
                // returned before its base's.
                for (var type = script.GetType(); script.gameObject == obj && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    foreach (var m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length == parameters)
                            return m;
                }
            }
            return null;
        }

        static string Contact(string name, string otherName, string message)
        {
            var obj = Find(name);
            var other = Find(otherName);
            // When both names are missing, the first is the one reported.
            if (obj == null || other == null)
                return Error("no object " + (obj == null ? name : otherName));
            // The receiver must declare the message with one parameter, and the other object needs
            // a Collider2D, since that is what the message carries.
            if (Method(obj, message, 1) == null)
                return Error(name + " has no " + message);
            if (!obj.activeInHierarchy)
                return Error(name + " is not active");
            var collider = other.GetComponent<Collider2D>();
            if (collider == null)
                return Error(otherName + " has no Collider2D");
            // Collision messages get a Collision2D built from the other object's collider; trigger
            // messages get the collider itself.
            if (message == "OnCollisionEnter2D")
                obj.SendMessage(message, new Collision2D(collider));
            else
                obj.SendMessage(message, collider);
            return Frame();
        }

        static string SetToggle(string name, bool on)
        {
            var obj = Find(name);
            // A missing object and an object without a Toggle both answer "no toggle".
            var toggle = obj == null ? null : obj.GetComponent<Toggle>();
            if (toggle == null)
                return Error("no toggle " + name);
            if (!obj.activeInHierarchy)
                return Error(name + " is not active");
            // Setting isOn raises onValueChanged only when the value differs, so listeners such as
            // the settings toggles run now; setting the current value again calls nothing.
            toggle.isOn = on;
            return Frame();
        }

        // 2D physics is not simulated: the host sets where a body is and how fast it moves.
        static string Move(string command, string name, float x, float y)
        {
            var obj = Find(name);
            if (obj == null)
                return Error("no object " + name);
            var body = obj.GetComponent<Rigidbody2D>();
            // place keeps the current z and works with or without a body. velocity needs a
            // Rigidbody2D.
            if (command == "place")
                obj.transform.position = new Vector3(x, y, obj.transform.position.z);
            else if (body != null)
                body.velocity = new Vector2(x, y);
            else
                return Error(name + " has no Rigidbody2D");
            return Frame();
        }

        /// <summary>One line: world position, rotation around z, scale, and the body's velocity when it has one.</summary>
        static string Where(string name)
        {
            var obj = Find(name);
            if (obj == null)
                return Error("no object " + name);
            var t = obj.transform;
            var q = t.rotation;
            // For a rotation around z only, q.z = sin(a/2) and q.w = cos(a/2), so Atan2 gives a/2
            // in radians and * 360 / π turns it into a in degrees. For example, a = 270° gives
            // Atan2 = 2.356 and a product of 270.
            float angle = (float)(Math.Atan2(q.z, q.w) * 360 / Math.PI);
            // Atan2 lies in (-π, π], so the angle lies in (-360, 360], and one shift of 360 brings
            // it into (-180, 180]: 270 becomes -90.
            angle += angle > 180 ? -360 : angle <= -180 ? 360 : 0;
            // Position and lossyScale are both world values, so the scale includes the parents'
            // scale.
            string line = name + " position=" + Pair(t.position.x, t.position.y) + " rotation=" + Round(angle)
                + " scale=" + Pair(t.lossyScale.x, t.lossyScale.y);
            var body = obj.GetComponent<Rigidbody2D>();
            return body == null ? line : line + " velocity=" + Pair(body.velocity.x, body.velocity.y);
        }

        static string Pair(float x, float y) => "(" + Round(x) + ", " + Round(y) + ")";

        /// <summary>
        /// Rounds to two decimals. Adding 0f turns a negative zero, such as the result for -0.001,
        /// into 0, so it prints "0" and not "-0".
        /// </summary>
        static string Round(float value) => ((float)Math.Round(value, 2) + 0f).ToString(CultureInfo.InvariantCulture);

        /// <summary>The object and its active children, one line each: state, text, image, sprite, texture, sound, button.</summary>
        static string Show(string name)
        {
            var obj = Find(name);
            if (obj == null)
                return Error("no object " + name);
            var lines = new StringBuilder();
            Describe(obj.transform, 0, lines);
            // Describe ends each line with '\n'. Trimming drops the last one so the answer has no
            // trailing blank line.
            return lines.ToString().TrimEnd('\n');
        }

        static void Describe(Transform t, int depth, StringBuilder lines)
        {
            var obj = t.gameObject;
            lines.Append(' ', depth * 2).Append(obj.name);
            // activeSelf is what is marked, so an active object under an inactive parent is not
            // marked [off] itself.
            if (!obj.activeSelf)
                lines.Append(" [off]");
            if (obj.tag != "Untagged")
                lines.Append(" #").Append(obj.tag);
            var text = obj.GetComponent<Text>();
            // Newlines are written as \n so each object stays on one line.
            if (text != null)
                lines.Append(" text=\"").Append(text.text.Replace("\n", "\\n")).Append('"');
            var image = obj.GetComponent<Image>();
            if (image != null && image.sprite != null)
                lines.Append(" image=").Append(image.sprite.name);
            var sprite = obj.GetComponent<SpriteRenderer>();
            if (sprite != null && sprite.sprite != null)
                lines.Append(" sprite=").Append(sprite.sprite.name);
            // Renderer also matches a SpriteRenderer, so a sprite object may report both sprite=
            // and a texture= taken from its material.
            var renderer = obj.GetComponent<Renderer>();
            if (renderer != null && renderer.sharedMaterial != null && renderer.sharedMaterial.mainTexture != null)
                lines.Append(" texture=").Append(renderer.sharedMaterial.mainTexture.name);
            var audio = obj.GetComponent<AudioSource>();
            if (audio != null)
                lines.Append(audio.mute ? " audio[muted]" : " audio");
            var button = obj.GetComponent<Button>();
            if (button != null)
                lines.Append(button.interactable ? " button" : " button[disabled]");
            var toggle = obj.GetComponent<Toggle>();
            if (toggle != null)
                lines.Append(toggle.isOn ? " toggle[on]" : " toggle[off]");
            lines.Append('\n');
            // An object that is itself inactive gets its own line but no lines for its children.
            // Inactive children of an active object still get their lines, marked [off].
            if (!obj.activeSelf)
                return;
            for (int i = 0; i < t.childCount; i++)
                Describe(t.GetChild(i), depth + 1, lines);
        }
    }
}
