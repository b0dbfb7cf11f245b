using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using LORROTECUtil;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Runs the player loop at a fixed step and turns the typed commands into input (see README).
    /// </summary>
    public class GameHost
    {
        public const float FrameTime = 1f / 30f;
        const int DragFrames = 10;
        const int SettleFrames = 6;

        public bool quit { get; private set; }

        public GameHost(HostOptions options)
        {
            EngineHost.Reset();
            UnityEngine.Random.InitState(options.seed);
            PlayerPrefs.filePath = options.prefs;
            // The scenes in build order; the game starts at the first.
            EngineHost.RegisterScene(LaunchScenes.LoadingName, () => LaunchScenes.BuildLoading(options));
            EngineHost.RegisterScene(LaunchScenes.PreloaderName, () => LaunchScenes.BuildPreloader(options));
            EngineHost.RegisterScene(MainScene.Name, () => MainScene.Build(options));
            EngineHost.LoadScene(LaunchScenes.LoadingName);
            Step(1);
        }

        /// <summary>
        /// Leaves the round, so that what it set up is put back, and ends the game.
        /// </summary>
        public void Close()
        {
            if (TimeManager.instance != null) {
                TimeManager.instance.QuitGame();
            }
            EngineHost.Quit();
            EngineHost.Reset();
        }

        /// <summary>
        /// Runs one command line and returns what it prints.
        /// </summary>
        public string Run(string line)
        {
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) {
                return "";
            }
            try {
                switch (words[0]) {
                    case "show": return Show();
                    case "drag": return Drag(Int(words, 1), Int(words, 2), Int(words, 3), Int(words, 4));
                    case "tap": return Drag(Int(words, 1), Int(words, 2), 0, 0);
                    case "click": return Click(string.Join(" ", words, 1, words.Length - 1));
                    case "key": return Key(Word(words, 1));
                    case "wait": return Wait(float.Parse(Word(words, 1), CultureInfo.InvariantCulture));
                    case "quit": quit = true; return "";
                    default: return "unknown command: " + words[0];
                }
            } catch (FormatException) {
                return "bad command: " + line;
            }
        }

        /// <summary>
        /// Clicks the visible button of that name, or else the IMGUI button with that text.
        /// </summary>
        string Click(string name)
        {
            GameObject button = UICamera.Clickables().FirstOrDefault(go => go.name == name);
            if (button != null) {
                UICamera.SimulateClick(button);
            } else {
                EngineHost.ClickGUIButton(name);
            }
            Step(SettleFrames);
            return "";
        }

        string Key(string name)
        {
            KeyCode key;
            if (!Enum.TryParse(name, true, out key)) {
                return "unknown key: " + name;
            }
            EngineHost.PressKey(key);
            Step(SettleFrames);
            return "";
        }

        string Wait(float seconds)
        {
            Step(Mathf.CeilToInt(seconds / FrameTime));
            return "";
        }

        /// <summary>
        /// Holds the cube at (col, row), moves the finger dc columns and dr rows over, and lets go.
        /// </summary>
        string Drag(int col, int row, int dc, int dr)
        {
            Vector3 from = ScreenPointOfCell(col, row);
            Vector3 to = ScreenPointOfCell(col + dc, row + dr);
            EngineHost.SetMouse(from, true);
            Step(1);
            for (int i = 1; i <= DragFrames && (dc != 0 || dr != 0); i++) {
                EngineHost.SetMouse(Vector3.Lerp(from, to, (float)i / DragFrames), true);
                Step(1);
            }
            EngineHost.SetMouse(to, false);
            Step(SettleFrames);
            return "";
        }

        static Vector3 ScreenPointOfCell(int col, int row)
        {
            CubeContainer cc = CubeContainer.activeInstance;
            Vector3 world = cc.transform.TransformPoint(cc.FindLocalPositionOfCubesFromIndex(col, row));
            return Camera.main.WorldToScreenPoint(world);
        }

        public void Step(int frames)
        {
            for (int i = 0; i < frames && !quit; i++) {
                EngineHost.Step(FrameTime);
                quit = EngineHost.quitRequested;
            }
        }

        string Show()
        {
            StringBuilder screen = new StringBuilder();
            CubeContainer cc = CubeContainer.activeInstance;
            if (cc != null && cc.table != null && cc.table.Count > 0) {
                screen.AppendLine("board:");
                for (int row = cc.table.Rows - 1; row >= 0; row--) {
                    screen.Append(row.ToString().PadLeft(2)).Append(" |");
                    for (int col = 0; col < cc.table.Cols; col++) {
                        screen.Append(' ').Append(CubeLetter(cc.table[col, row]));
                    }
                    screen.AppendLine();
                }
                screen.Append("    ");
                for (int col = 0; col < cc.table.Cols; col++) {
                    screen.Append(' ').Append(col % 10);
                }
                screen.AppendLine();
                foreach (TutorialHand hand in UnityEngine.Object.FindObjectsOfType(typeof(TutorialHand))) {
                    if (hand.isShowing) {
                        Cube under = cc.GetCubeNearWorldPosition(hand.target);
                        screen.AppendLine("hand: " + (hand.isDoubleTap ? "double tap " : "tap ") + (under == null ? "" : "(" + under.column + "," + under.row + ")"));
                    }
                }
                foreach (TutorialLine line in UnityEngine.Object.FindObjectsOfType(typeof(TutorialLine))) {
                    screen.AppendLine("line: (" + line.source.column + "," + line.source.row + ") to (" + line.target.column + "," + line.target.row + ")");
                }
                string quips = string.Join(" ", cc.table.SelectMany(cube => QuipTypes(cube)));
                if (quips.Length > 0) {
                    screen.AppendLine("quips: " + quips);
                }
            }
            foreach (string line in ToyScene.ShowLines()) {
                screen.AppendLine(line);
            }
            if (Scoring.activeInstance != null) {
                screen.AppendLine("score: " + Scoring.activeInstance.score);
            }
            TimeManager round = TimeManager.instance;
            if (round != null && (round.isPlaying || round.isGameEnding)) {
                screen.AppendLine(round.useTimer
                    ? "time: " + Mathf.CeilToInt(Mathf.Max(round.timeRemaining, 0))
                    : "moves: " + round.movesRemaining);
            }
            List<string> buttons = UICamera.Clickables().Select(go => go.name).Concat(GUI.buttonsDrawn).ToList();
            if (buttons.Count > 0) {
                screen.AppendLine("buttons: " + string.Join(", ", buttons));
            }
            foreach (GameObject go in EngineHost.SceneObjects) {
                string text = VisibleText(go);
                if (!string.IsNullOrEmpty(text)) {
                    screen.AppendLine("label " + go.name + ": " + text);
                }
            }
            return screen.ToString().TrimEnd();
        }

        static bool PanelsShown(Transform t)
        {
            for (; t != null; t = t.parent) {
                UIPanel panel = t.GetComponent<UIPanel>();
                if (panel != null && !panel.enabled) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The text a label on the object shows, or null when it shows none. NGUI hides the widgets
        /// of a disabled panel.
        /// </summary>
        static string VisibleText(GameObject go)
        {
            if (!go.activeInHierarchy) {
                return null;
            }
            UILabel label = go.GetComponent<UILabel>();
            if (label != null && label.enabled && PanelsShown(go.transform)) {
                return label.text;
            }
            TextMesh mesh = go.GetComponent<TextMesh>();
            if (mesh != null && mesh.renderer.enabled) {
                return mesh.text;
            }
            GUIText guiText = go.GetComponent<GUIText>();
            if (guiText != null && guiText.enabled) {
                return guiText.text;
            }
            UnityEngine.UI.Text uiText = go.GetComponent<UnityEngine.UI.Text>();
            if (uiText != null && uiText.enabled) {
                return uiText.text;
            }
            return null;
        }

        static IEnumerable<string> QuipTypes(Cube cube)
        {
            foreach (Quip.QuipType type in Enum.GetValues(typeof(Quip.QuipType))) {
                if (cube.GetQuipType(type) != null) {
                    yield return "(" + cube.column + "," + cube.row + ")" + type;
                }
            }
        }

        /// <summary>
        /// A letter per colour: upper case in a group of two or more, lower case alone, '.' grey.
        /// </summary>
        public static char CubeLetter(Cube cube)
        {
            if (cube == null) {
                return ' ';
            }
            char letter;
            if (cube.IsHidden) {
                return '_';
            }
            switch (cube.colour) {
                case Colour.GREY: return '.';
                case Colour.INVALID: return '?';
                case Colour.DISABLED: return '#';
                case Colour.UNICORN: letter = 'U'; break;
                default: letter = cube.colour.ToString()[0]; break;
            }
            return cube.GroupSize >= 2 ? letter : char.ToLowerInvariant(letter);
        }

        static string Word(string[] words, int i)
        {
            if (i >= words.Length) {
                throw new FormatException();
            }
            return words[i];
        }

        static int Int(string[] words, int i)
        {
            return int.Parse(Word(words, i), CultureInfo.InvariantCulture);
        }
    }
}
