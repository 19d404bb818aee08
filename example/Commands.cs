// The player's part of Unity: typed commands become clicks, input and time, and the screen is shown
// as text.
using System;
using System.Globalization;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Commands
    {
        /// <summary>
        /// Builds a fresh engine (Android when --android is among the arguments), loads prefs,
        /// opens Shop, then runs one command per input line until input ends; prefs are saved only
        /// after that, so an exception stops them being written.
        /// </summary>
        public static void Main(string[] args)
        {
            Scenes.Setup(args.Contains("--android"));
            Engine.LoadPrefs("playerprefs.txt");
            Engine.LoadScene("Shop");
            Engine.Step();
            string line;
            while ((line = Console.ReadLine()) != null)
                Run(line);
            Engine.SavePrefs("playerprefs.txt");
        }

        public static void Run(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            // The command word is joined with the word count, so "wait 0.5" becomes "wait/2"; a
            // known word with the wrong number of arguments falls to default and is reported as
            // unknown.
            switch (words[0] + "/" + words.Length)
            {
                case "click/2": Click(words[1]); break;
                case "axis/3": Engine.axes[words[1]] = Number(words[2]); break;
                case "mouse/3":
                    Engine.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                    // Moving the mouse clears the over-UI flag that Click sets, so later presses
                    // count as aimed at the world.
                    Engine.pointerOverUI = false;
                    break;
                case "press/1": Engine.mouseButton = true; break;
                case "release/1": Engine.mouseButton = false; break;
                case "wait/2": Engine.Run(Number(words[1])); break;
                case "show/1": Show(); break;
                case "where/2": Where(words[1]); break;
                default: Console.WriteLine("unknown command: " + line); break;
            }
        }

        /// <summary>
        /// Invariant culture makes "0.5" parse the same under any locale; a word that is not a
        /// number throws FormatException, which nothing here catches.
        /// </summary>
        static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

        static GameObject Find(string name)
        {
            // Among active objects of that name, one with a Button or Toggle wins; otherwise the
            // first active one is taken.
            return Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy
                && (o.GetComponent<Button>() != null || o.GetComponent<Toggle>() != null))
                ?? Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        /// <summary>Presses an active button, or flips a toggle; one that is on in a group stays on.</summary>
        static void Click(string name)
        {
            GameObject target = Find(name);
            Button button = target == null ? null : target.GetComponent<Button>();
            Toggle toggle = target == null ? null : target.GetComponent<Toggle>();
            // Set before the handler runs and even when nothing is clicked.
            Engine.pointerOverUI = true;
            if (button != null && button.interactable) button.onClick.Invoke();
            else if (toggle != null && !(toggle.isOn && toggle.group != null)) toggle.isOn = !toggle.isOn;
            else Console.WriteLine("no active button " + name);
        }

        static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

        static void Show()
        {
            foreach (GameObject o in Engine.Objects)
                if (o.activeInHierarchy && o.GetComponent<Text>() is Text text)
                    Console.WriteLine(Path(o.transform) + ": " + text.text);
        }

        static void Where(string name)
        {
            // The angle is the z rotation rounded to whole degrees by the {2:0} format.
            GameObject o = Engine.Objects.FirstOrDefault(x => x.name == name && x.activeInHierarchy);
            if (o == null) Console.WriteLine(name + ": gone");
            else Console.WriteLine("{0}: {1} angle {2:0}", name, o.transform.position, o.transform.eulerAngles.z);
        }
    }
}
