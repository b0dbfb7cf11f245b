using System;

namespace Host
{
    /// <summary>
    /// The host's command-line options.
    /// </summary>
    public class HostOptions
    {
        public const string Usage = "usage: Host [--seed N] [--moves N] [--limited-clears N] [--limited-moves N] [--rare-boosts] [--no-boosts-screen] [--tutorial-done] [--unit-tests] [--example] [--test-panel] [--spawn NAME] [--quips NAME] [--prefs PATH]";

        public int seed = Environment.TickCount;
        public int moves;
        public int limitedClears;
        public int limitedMoves;
        public bool rareBoosts;
        public bool noBoostsScreen;
        public bool tutorialDone;
        public string spawn = "blended";
        public string quips;
        public bool unitTests;
        public bool example;
        public bool testPanel;
        public string prefs;

        public static HostOptions Parse(string[] args)
        {
            HostOptions options = new HostOptions();
            for (int i = 0; i < args.Length; i++) {
                switch (args[i]) {
                    case "--seed":
                        options.seed = int.Parse(Value(args, ++i));
                        break;
                    case "--moves":
                        options.moves = int.Parse(Value(args, ++i));
                        break;
                    case "--limited-clears":
                        options.limitedClears = int.Parse(Value(args, ++i));
                        break;
                    case "--quips":
                        options.quips = QuipScene.Check(Value(args, ++i));
                        break;
                    case "--spawn":
                        options.spawn = SpawnScene.Check(Value(args, ++i));
                        break;
                    case "--tutorial-done":
                        options.tutorialDone = true;
                        break;
                    case "--rare-boosts":
                        options.rareBoosts = true;
                        break;
                    case "--no-boosts-screen":
                        options.noBoostsScreen = true;
                        break;
                    case "--limited-moves":
                        options.limitedMoves = int.Parse(Value(args, ++i));
                        break;
                    case "--unit-tests":
                        options.unitTests = true;
                        break;
                    case "--example":
                        options.example = true;
                        break;
                    case "--test-panel":
                        options.testPanel = true;
                        break;
                    case "--prefs":
                        options.prefs = Value(args, ++i);
                        break;
                    default:
                        throw new ArgumentException("unknown option " + args[i]);
                }
            }
            if (options.quips != null && Array.IndexOf(SpawnScene.WithQuips, options.spawn) < 0) {
                throw new ArgumentException("--quips goes with --spawn " + string.Join(", ", SpawnScene.WithQuips));
            }
            return options;
        }

        static string Value(string[] args, int i)
        {
            if (i >= args.Length) {
                throw new ArgumentException(args[i - 1] + " needs a value");
            }
            return args[i];
        }
    }
}
