using System;

namespace Host
{
    /// <summary>
    /// Starts the game and reads the player's commands, one a line, until quit or the end of input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            GameHost host;
            try {
                host = new GameHost(HostOptions.Parse(args));
            } catch (ArgumentException e) {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine(HostOptions.Usage);
                return 2;
            }

            string line;
            while (!host.quit && (line = Console.ReadLine()) != null) {
                string output = host.Run(line);
                if (output.Length > 0) {
                    Console.WriteLine(output);
                }
            }
            host.Close();
            return 0;
        }
    }
}
