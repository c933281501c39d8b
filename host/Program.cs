// The start: stores the server url, registers the two scenes, loads scene 0 and runs the engine
// stand-in's frame loop in real time, taking one console command a frame from standard input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // UTF-8 output keeps non-ASCII label text, such as the Vietnamese strings the scenes
            // set, readable when show prints it.
            System.Console.OutputEncoding = Encoding.UTF8;
            if (args.Length > 0)
            {
                // PlayerPrefs writes to PlayerPrefs.json in the working directory, so a server
                // given once stays set on later runs started without an argument.
                PlayerPrefs.SetString("server", args[0]);
                PlayerPrefs.SetInt("soserver", 4);
            }
            // Register must come before LoadScene, which logs an error and loads nothing for an
            // index not yet added to the build.
            Scenes.Register();
            // This only marks scene 0 as pending; its objects are built at the start of the first
            // FrameLoop.Step.
            SceneManager.LoadScene(0);
            // ReadLine blocks, so it runs on its own thread and frames keep going while no input
            // arrives; CompleteAdding at end of input is what lets the loop below finish.
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = System.Console.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();
            var clock = Stopwatch.StartNew();
            // Game time before which no command is taken, while frames still run. For example,
            // "wait 1.5" read at Time.time 2.0 sets 3.5, so the next command comes about 75 frames
            // later.
            float waitUntil = 0;
            for (long frame = 1; ; frame++)
            {
                // At most one command is taken per frame, so at least one Step runs between any
                // two commands.
                if (Time.time >= waitUntil && lines.TryTake(out var command))
                {
                    waitUntil = Commands.Run(command);
                    if (waitUntil < 0) break;
                }
                else if (Time.time >= waitUntil && lines.IsCompleted)
                {
                    // End of input ends the run only once the queue is empty and any wait is over,
                    // so a trailing wait still plays out.
                    break;
                }
                FrameLoop.Step();
                // Frame n is due at n*20 ms of wall clock, matching Time.deltaTime. If frame 10
                // ends at 150 ms, the loop sleeps 50 ms; a late frame does not sleep at all, so
                // the loop catches up.
                var ahead = frame * 20 - clock.ElapsedMilliseconds;
                if (ahead > 0) Thread.Sleep((int)ahead);
            }
            // Quit sends OnApplicationQuit; the extra Step then runs whatever those handlers
            // posted and carries out their end-of-frame destroys.
            FrameLoop.Quit();
            FrameLoop.Step();
        }
    }

    /// <summary>The console's commands, one a line.</summary>
    public static class Commands
    {
        /// <summary>Runs one command; returns the game time until which no further command is taken, or -1 to quit.</summary>
        public static float Run(string line)
        {
            // The line splits into at most three words, and the third keeps its inner spaces, so
            // "type txtTenDN a b" sets the text "a b".
            var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return 0;
            switch (words[0])
            {
                case "quit":
                    return -1;
                case "wait":
                    return Time.time + float.Parse(words[1], CultureInfo.InvariantCulture);
                case "show":
                    Show();
                    return 0;
                case "mouse":
                    // "mouse 100 200 down" moves the pointer to (100, 200) and presses the button.
                    // Any other word after y, such as up, releases it, and no word leaves the
                    // button as it was.
                    Input.mousePosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2].Split(' ')[0], CultureInfo.InvariantCulture));
                    var press = words[2].Split(' ').Skip(1).FirstOrDefault();
                    if (press != null) Input.SetMouseButton(press == "down");
                    return 0;
                case "press":
                    // n counts from 0, so leaving it out takes the first match.
                    Press(words[1], words.Length > 2 ? int.Parse(words[2], CultureInfo.InvariantCulture) : 0);
                    return 0;
                case "type":
                    var field = GameObject.Find(words[1])?.GetComponent<InputField>();
                    if (field == null) System.Console.WriteLine("no input field " + words[1]);
                    else field.text = words.Length > 2 ? words[2] : string.Empty;
                    return 0;
            }
            // Any other first word is an object name, followed by an optional method name and one
            // optional argument.
            Call(words[0], words.Length > 1 ? words[1] : null, words.Length > 2 ? words[2] : null);
            return 0;
        }

        /// <summary>Calls a public method of a component on the active object so named, as its button would.</summary>
        public static void Call(string objectName, string method, string argument)
        {
            var target = GameObject.Find(objectName);
            if (target == null)
            {
                System.Console.WriteLine("no active object " + objectName);
                return;
            }
            foreach (var component in target.GetComponents<Component>())
            {
                // GetMethods lists only public methods, inherited ones included. The first method
                // with that name and the right parameter count (none or one) wins, and components
                // are searched in order.
                var m = component.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (argument == null ? 0 : 1));
                if (m == null) continue;
                // The argument is converted with the invariant culture, so "2.5" becomes 2.5 for a
                // float parameter whatever the machine's locale.
                var args = argument == null ? null : new[] { Convert.ChangeType(argument, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
                try { m.Invoke(component, args); }
                catch (System.Reflection.TargetInvocationException e) { UnityEngine.Debug.LogError(e.InnerException); }
                return;
            }
            System.Console.WriteLine("no method " + method + " on " + objectName);
        }

        /// <summary>Clicks the Button on the n-th active object so named, counted in the order show prints them.</summary>
        public static void Press(string objectName, int n)
        {
            // Matches are counted in the same depth-first order that show prints, skipping
            // inactive objects and everything below them. With three matches, n = 2 takes the
            // third.
            var button = FrameLoop.Roots().SelectMany(Active).Where(g => g.name == objectName).Skip(n).FirstOrDefault()?.GetComponent<Button>();
            if (button == null) System.Console.WriteLine("no button " + objectName + " " + n);
            else if (!button.enabled) System.Console.WriteLine(objectName + " " + n + " is disabled");
            else
            {
                try { button.onClick.Invoke(); }
                catch (Exception e) { UnityEngine.Debug.LogError(e); }
            }
        }

        static IEnumerable<GameObject> Active(GameObject g)
        {
            // An inactive object hides its whole subtree, whatever the children's own active flags
            // are.
            if (!g.activeSelf) yield break;
            yield return g;
            for (int i = 0; i < g.transform.childCount; i++)
                foreach (var child in Active(g.transform.GetChild(i).gameObject)) yield return child;
        }

        /// <summary>Prints each active object, indented by depth, with what a player would see of it.</summary>
        public static void Show()
        {
            foreach (var root in FrameLoop.Roots()) Show(root, 0);
        }

        static void Show(GameObject g, int depth)
        {
            if (!g.activeSelf) return;
            var s = new StringBuilder(new string(' ', depth * 2) + g.name);
            // The position is printed only when x or y is off the parent's origin; z is not
            // checked.
            if (g.transform.localPosition.x != 0 || g.transform.localPosition.y != 0) s.Append(" @" + g.transform.localPosition);
            var text = g.GetComponent<Text>();
            if (text != null) s.Append(" \"" + text.text + "\"" + Alpha(text.color));
            var input = g.GetComponent<InputField>();
            if (input != null) s.Append(" [" + input.text + "]");
            var image = g.GetComponent<Image>();
            if (image != null) s.Append(" <" + (image.sprite == null ? "blank" : image.sprite.name) + ">" + Alpha(image.color));
            var animator = g.GetComponent<Animator>();
            if (animator != null) s.Append(" anim:" + animator.state + string.Concat(animator.TrueFlags().Select(f => " +" + f)));
            var button = g.GetComponent<Button>();
            if (button != null && !button.enabled) s.Append(" (disabled)");
            System.Console.WriteLine(s);
            for (int i = 0; i < g.transform.childCount; i++) Show(g.transform.GetChild(i).gameObject, depth + 1);
        }

        static string Alpha(Color c)
        {
            // Only translucent colours are marked: alpha 0.456 prints " alpha 0.46", and full
            // opacity prints nothing.
            return c.a < 1 ? " alpha " + Math.Round(c.a, 2).ToString(CultureInfo.InvariantCulture) : string.Empty;
        }
    }
}
