// Stand-in for the Unity player (see README): loads scene 0, then reads one command a line and
// prints the screen as text after each.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class ConsolePlayer
    {
        public const float PressSeconds = 4f;

        public static void Run(TextReader input, TextWriter output)
        {
            Start();
            output.Write(Screen());
            string line;
            while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                if (line == "quit") break;
                try { Command(line); }
                catch (Exception e) when (e is ArgumentException or FormatException or IndexOutOfRangeException)
                {
                    output.WriteLine("? " + e.Message);
                    continue;
                }
                output.Write(Screen());
            }
            Engine.Quit();
        }

        /// <summary>Loads scene 0 and runs its first frame.</summary>
        public static void Start()
        {
            SceneManager.LoadNow(0);
            Engine.Frame();
        }

        public static void Command(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string rest = line.Substring(words[0].Length).Trim();
            switch (words[0])
            {
                case "wait": Wait(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); break;
                case "click": Click(rest); break;
                case "slide":
                    Slide(words[1], float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture));
                    break;
                default:
                    var keys = new List<KeyCode>();
                    foreach (string w in words)
                    {
                        if (!Enum.TryParse(w, out KeyCode key) || int.TryParse(w, out _)) throw new ArgumentException("unknown command or key: " + w);
                        keys.Add(key);
                    }
                    Press(keys.ToArray());
                    break;
            }
        }

        /// <summary>Presses the keys for one frame, then runs 4 s of game time.</summary>
        public static void Press(params KeyCode[] keys)
        {
            Input.Press(keys);
            Engine.Frame();
            Wait(PressSeconds);
        }

        /// <summary>Runs frames for that many seconds (of game time while it runs).</summary>
        public static void Wait(float seconds)
        {
            // Each frame advances a fixed Time.FrameTime, so a wait is a set number of frames; in
            // Unity, frame length follows real time and varies.
            int frames = (int)Math.Round(seconds / Time.FrameTime);
            for (int i = 0; i < frames && !Engine.QuitRequested; i++) Engine.Frame();
        }

        /// <summary>Clicks the active, enabled, interactable Button of that name, then runs 4 s.</summary>
        public static void Click(string name)
        {
            // Unlike a Unity player, where a click reaches a button through the EventSystem's
            // pointer raycast, this finds the button by name and invokes its onClick directly.
            Button button = Engine.Live<Button>().FirstOrDefault(b => b.name == name && b.enabled && b.interactable && Shown(b.transform))
                ?? throw new ArgumentException("no clickable button " + name);
            button.onClick.Invoke();
            Wait(PressSeconds);
        }

        /// <summary>A disabled Canvas hides what it holds, and it can't be clicked.</summary>
        static bool Shown(Transform t) => t == null || (t.GetComponent<Canvas>() is not Canvas c || c.enabled) && Shown(t.parent);

        /// <summary>Sets the Slider's value (its onValueChanged runs), then runs one frame.</summary>
        public static void Slide(string name, float value)
        {
            Slider slider = Engine.Live<Slider>().FirstOrDefault(s => s.name == name && s.enabled && Shown(s.transform))
                ?? throw new ArgumentException("no slider " + name);
            slider.value = value;
            Engine.Frame();
        }

        /// <summary>The scene, the room's tiles and sprites, the canvases, the sounds and the log.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            sb.AppendLine("=== " + SceneManager.GetActiveScene().name + " ===");
            Grid(sb);
            foreach (Canvas canvas in Engine.Live<Canvas>().Where(c => c.enabled))
            {
                var texts = new List<string>();
                var images = new List<string>();
                Collect(canvas.transform, texts, images, true);
                if (texts.Count + images.Count == 0) continue;
                sb.AppendLine("[" + canvas.name + "] " + string.Join("  ", texts));
                // Repeats in a row are counted: "Note(Clone):note x3".
                var shown = images.Select((image, i) => (image, i)).Where(p => p.i == 0 || images[p.i - 1] != p.image)
                    .Select(p => { int n = images.Skip(p.i).TakeWhile(x => x == p.image).Count(); return n > 1 ? p.image + " x" + n : p.image; });
                if (images.Count > 0) sb.AppendLine("    " + string.Join(" ", shown));
            }
            var playing = Engine.Live<AudioSource>().Where(a => a.isPlaying).Select(a => a.name).ToList();
            if (playing.Count > 0) sb.AppendLine("Playing: " + string.Join(", ", playing));
            foreach (string log in Debug.TakeLines())
                sb.AppendLine("log: " + string.Join(" / ", log.Split('\n').Take(4)).Replace("\r", ""));
            return sb.ToString();
        }

        static void Collect(Transform t, List<string> texts, List<string> images, bool top)
        {
            GameObject go = t.gameObject;
            if (!go.activeInHierarchy || !top && go.GetComponent<Canvas>() != null) return;
            foreach (Component c in go.m_components)
            {
                if (c is TMP_Text text && text.enabled && text.text.Length > 0) texts.Add("\"" + text.text + "\"");
                else if (c is Image image && image.enabled) images.Add(image.sprite != null ? go.name + ":" + image.sprite.name : go.name);
                else if (c is Slider slider && slider.enabled) texts.Add(go.name + "=" + slider.value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
            }
            foreach (Transform child in t.m_children.ToList()) Collect(child, texts, images, false);
        }

        /// <summary>The 19 x 11 cells around the camera (one cell above the room's centre).</summary>
        static void Grid(StringBuilder sb)
        {
            Tilemap map = Engine.Live<Tilemap>().FirstOrDefault();
            Camera cam = Camera.main;
            if (map == null || cam == null) return;
            Vector3Int centre = map.WorldToCell(cam.transform.position - new Vector3(0, Tilemap.CellSize, 0));
            var sprites = new Dictionary<Vector3Int, SpriteRenderer>();
            foreach (SpriteRenderer r in Engine.Live<SpriteRenderer>())
            {
                if (!r.enabled || r.sprite == null || r.sprite.name.Length == 0) continue;
                Vector3Int cell = map.WorldToCell(r.transform.position);
                if (!sprites.TryGetValue(cell, out var other) || r.sortingOrder >= other.sortingOrder) sprites[cell] = r;
            }
            for (int y = centre.y + 5; y >= centre.y - 5; y--)
            {
                var row = new StringBuilder();
                for (int x = centre.x - 9; x <= centre.x + 9; x++)
                {
                    var cell = new Vector3Int(x, y, 0);
                    string glyph = sprites.TryGetValue(cell, out var r) ? r.sprite.name : map.GetTile(cell) switch
                    {
                        Tile tile when tile.sprite != null => tile.sprite.name,
                        RuleTile rule when rule.m_DefaultSprite != null => rule.m_DefaultSprite.name,
                        _ => " ",
                    };
                    row.Append(glyph.Length > 0 ? glyph[0] : ' ');
                }
                sb.AppendLine(row.ToString());
            }
        }
    }
}
