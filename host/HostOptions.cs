using System;

namespace Host
{
    /// <summary>
    /// The host's command-line options.
    /// </summary>
    public class HostOptions
    {
        public const string Usage = "usage: Host [--seed N]";

        public int seed = Environment.TickCount;

        public static HostOptions Parse(string[] args)
        {
            HostOptions options = new HostOptions();
            for (int i = 0; i < args.Length; i++) {
                switch (args[i]) {
                    case "--seed":
                        options.seed = int.Parse(Value(args, ++i));
                        break;
                    default:
                        throw new ArgumentException("unknown option " + args[i]);
                }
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
