// Runs the commands of the start: show, tap, hold, drag, drop, key, install, wait, quit.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Assets.CyneTec.Unity3D.Application;
using UnityEngine;

namespace Example
{
    public class Driver
    {
        private readonly GameObject _scene;

        public Driver(GameObject scene)
        {
            _scene = scene;
        }

        /// <summary>Runs one command line; false once the line is "quit" or the game has quit.</summary>
        public bool Execute(string line)
        {
            var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return true;
            }

            try
            {
                return Run(words, line) && !Host.HasQuit;
            }
            catch (ArgumentException e)
            {
                Host.Log(e.Message);
                return true;
            }
        }

        private bool Run(string[] words, string line)
        {
            switch (words[0])
            {
                case "quit":
                    return false;
                case "show":
                    Host.Log(Show());
                    return true;
                case "wait":
                    Host.Run(Number(words[1]));
                    return true;
                case "tap":
                    if (words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out _))
                    {
                        // A click at screen coordinates, as the mouse gives it in the editor.
                        Input.SetMouse(new Vector3(Number(words[1]), Number(words[2])), true);
                        Host.Step();
                        Input.SetMouse(new Vector3(Number(words[1]), Number(words[2])), false);
                    }
                    else
                    {
                        // Names that the game gives may hold spaces ("Item 3"): the path is the rest of the line.
                        UICamera.Tap(Find(string.Join(" ", words, 1, words.Length - 1)));
                    }
                    break;
                case "hold":
                    UICamera.Hold(Find(words[1]), Number(words[2]));
                    break;
                case "key":
                    var key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
                    Input.SetKey(key, true);
                    Host.Step();
                    Input.SetKey(key, false);
                    break;
                case "drag":
                    UICamera.Drag(Find(words[1]), new Vector2(Number(words[2]), Number(words[3])));
                    break;
                case "drop":
                    UICamera.Drop(Find(words[1]), Find(words[3]));
                    break;
                case "install":
                    // An app installed on the stand-in device: the store and credit helpers see it from now on.
                    AndroidJavaObject.InstalledApps.Add(words[1]);
                    return true;
                default:
                    Host.Log("unknown command: " + line);
                    return true;
            }

            Host.Step();
            return true;
        }

        /// <summary>The object at a hierarchy path such as "Scene/MainMenuPage/PlayButton".</summary>
        public GameObject Find(string path)
        {
            var names = path.Split('/');
            Transform found = names[0] == _scene.name ? _scene.transform : null;
            for (int i = 1; found != null && i < names.Length; i++)
            {
                found = Step(found, names[i]);
            }
            if (found == null)
            {
                throw new ArgumentException("no object at " + path);
            }
            return found.gameObject;
        }

        /// <summary>The page stack and the active page's visible objects.</summary>
        public string Show()
        {
            var text = new StringBuilder();
            var active = ApplicationBase.NavigationController.ActivPage();
            // The pop-ups open on the active page stand on the stack above it.
            var stack = NavigationController.Pages.Select(p => p == null ? "-" : p.name)
                .Concat(active == null ? Enumerable.Empty<string>() : active.PopUps.Select(p => p.name));
            text.AppendLine("pages: " + string.Join(" > ", stack));
            if (active != null)
            {
                Describe(active.transform, Path(active.transform), text);
            }
            return text.ToString().TrimEnd();
        }

        private static void Describe(Transform t, string path, StringBuilder text)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            var line = new StringBuilder(path);
            var label = t.GetComponent<UILabel>();
            if (label != null) line.Append(" label=\"" + label.text + "\"");
            var sprite = t.GetComponent<UISprite>();
            if (sprite != null) line.Append(" sprite=" + sprite.spriteName);
            var texture = t.GetComponent<UITexture>();
            if (texture != null && texture.mainTexture != null) line.Append(" texture=" + texture.mainTexture.name);
            text.AppendLine(line.ToString());
            foreach (Transform child in t)
            {
                Describe(child, path + "/" + Step(child), text);
            }
        }

        public static string Path(Transform t)
        {
            return t.parent == null ? t.name : Path(t.parent) + "/" + Step(t);
        }

        /// <summary>The object's name in a path; the n-th of siblings with the same name (n from 2) is "Name#n".</summary>
        public static string Step(Transform t)
        {
            int n = 1;
            foreach (Transform sibling in t.parent)
            {
                if (sibling == t) break;
                if (sibling.name == t.name) n++;
            }
            return n == 1 ? t.name : t.name + "#" + n;
        }

        private static Transform Step(Transform parent, string step)
        {
            int hash = step.LastIndexOf('#'), n;
            if (hash < 0 || !int.TryParse(step.Substring(hash + 1), out n)) return parent.Find(step);
            foreach (Transform child in parent)
            {
                if (child.name == step.Substring(0, hash) && --n == 0) return child;
            }
            return null;
        }

        private static float Number(string word)
        {
            return float.Parse(word, CultureInfo.InvariantCulture);
        }
    }
}
