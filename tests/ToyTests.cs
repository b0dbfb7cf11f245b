using System.Linq;
using LORROTECUtil;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class ToyTests : HostTest
    {
        readonly ITestOutputHelper output;
        public ToyTests(ITestOutputHelper output) { this.output = output; }

        [Fact]
        public void Debugging()
        {
            Start("--seed", "1", "--prefs", "/tmp/dbg/a.prefs");
            Application.logMessageReceived += (c, s, t) => output.WriteLine(t + " " + c + " " + (t == LogType.Exception ? s : ""));
            int calls = 0;
            System.Action counter = () => calls++;
            CubeContainer.OnCubesRegrouped += counter;
            host.Run("play");
            output.WriteLine("calls " + calls + " alive " + Object.FindObjectsOfType<Doodad>().Length);
            Board.CubesDidChange();
            host.Step(2);
            output.WriteLine("calls " + calls + " alive " + Object.FindObjectsOfType<Doodad>().Length);
            CubeContainer.OnCubesRegrouped -= counter;
            output.WriteLine(string.Join("|", Host.ToyScene.ShowLines()));
            foreach (Cube c in Board.table) output.WriteLine(c + " " + c.GetComponentsInChildren<Doodad>().Length + " " + c.transform.childCount);
        }
    }
}
