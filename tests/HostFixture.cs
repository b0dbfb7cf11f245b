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
        protected GameHost host;

        protected GameHost Start(params string[] args)
        {
            UnityEngine.Debug.printToConsole = false;
            host = new GameHost(HostOptions.Parse(args));
            return host;
        }

        public virtual void Dispose()
        {
            if (host != null) {
                host.Close();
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
}
