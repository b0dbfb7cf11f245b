using System;
using System.Linq;
using LORROTECUtil;
using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts the host's scene for a test and closes it after; the engine is one per process.
    /// </summary>
    public abstract class HostTest : IDisposable
    {
        protected TestHost host;
        string freshPrefs;

        /// <summary>
        /// Starts the game and goes on from the loading screen to the score screen, as a returning
        /// player who has done the tutorials. Without --prefs the player's prefs start empty.
        /// </summary>
        protected TestHost Start(params string[] args)
        {
            return StartNewPlayer(args.Concat(new[] { "--tutorial-done" }).ToArray());
        }

        /// <summary>
        /// The same for a player who has not done the game's tutorial yet.
        /// </summary>
        protected TestHost StartNewPlayer(params string[] args)
        {
            Launch(args);
            host.Run("click Background");
            UserProfileManager.instance.currentUserProfile.CompletedTutorialItem(int.MaxValue);
            return host;
        }

        /// <summary>
        /// Starts the game at its first scene, the loading screen.
        /// </summary>
        protected TestHost Launch(params string[] args)
        {
            UnityEngine.Debug.printToConsole = false;
            if (Array.IndexOf(args, "--prefs") < 0) {
                freshPrefs = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "test-" + Guid.NewGuid().ToString("N") + ".prefs");
                args = args.Concat(new[] { "--prefs", freshPrefs }).ToArray();
            }
            host = new TestHost(HostOptions.Parse(args));
            return host;
        }

        readonly System.Collections.Generic.List<string> exceptions = new System.Collections.Generic.List<string>();

        /// <summary>
        /// The exceptions logged from now until the test ends.
        /// </summary>
        protected System.Collections.Generic.List<string> RecordExceptions()
        {
            UnityEngine.Application.logMessageReceived += RecordException;
            return exceptions;
        }

        void RecordException(string condition, string trace, UnityEngine.LogType type)
        {
            if (type == UnityEngine.LogType.Exception) {
                exceptions.Add(condition);
            }
        }

        public virtual void Dispose()
        {
            UnityEngine.Application.logMessageReceived -= RecordException;
            if (host != null) {
                host.Close();
            }
            if (freshPrefs != null) {
                System.IO.File.Delete(freshPrefs);
            }
        }

        protected static CubeContainer Board { get { return CubeContainer.activeInstance; } }

        /// <summary>
        /// The board's colours, [col, row].
        /// </summary>
        protected static Colour[,] Colours()
        {
            var table = Board.table;
            var colours = new Colour[table.Cols, table.Rows];
            for (int c = 0; c < table.Cols; c++) {
                for (int r = 0; r < table.Rows; r++) {
                    colours[c, r] = table[c, r].colour;
                }
            }
            return colours;
        }

        /// <summary>
        /// Paints the board from rows of letters, top row first, and lets it regroup.
        /// </summary>
        protected void Paint(params string[] rows)
        {
            for (int i = 0; i < rows.Length; i++) {
                int row = rows.Length - 1 - i;
                for (int col = 0; col < rows[i].Length; col++) {
                    Board.table[col, row].SetColour(FromLetter(rows[i][col]));
                }
            }
            Board.CubesDidChange();
            host.Step(2);
        }

        static Colour FromLetter(char letter)
        {
            if (letter == '.') {
                return Colour.GREY;
            }
            return ColourUtils.ALLColours.First(c => c.ToString()[0] == char.ToUpperInvariant(letter));
        }
    }

    /// <summary>
    /// The host, with the rounds started, restarted and left through the menus: "play" clicks Play
    /// on the score screen and then on the boosts screen; "restart" and "leave" pause with the back
    /// key and click Restart or Quit.
    /// </summary>
    public class TestHost : GameHost
    {
        public TestHost(HostOptions options) : base(options)
        {
        }

        public new string Run(string line)
        {
            switch (line.Trim()) {
                case "play":
                    if (MenuManager.activeInstance.IsScoreScreenEnabled()) {
                        base.Run("click PlayButton");
                    }
                    return base.Run("click BoostsPlayButton");
                case "restart":
                    base.Run("key Escape");
                    return base.Run("click RestartButton");
                case "leave":
                    base.Run("key Escape");
                    return base.Run("click QuitButton");
                default:
                    return base.Run(line);
            }
        }
    }
}
