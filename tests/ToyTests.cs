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
            Start("--seed", "1", "--prefs", "/tmp/dbg/a.prefs").Run("play");
            var sel = (DoodadGroupSelector)Board.doodadSelector;
            output.WriteLine("selector " + (sel != null));
            var groups = CubeContainerUtils.GetGroupsOfColours(Board, 1).ToList();
            output.WriteLine("groups " + groups.Count);
            foreach (var g in groups) {
                var rules = sel.Red.doodads[0].rules;
                output.WriteLine(g.colour + " " + g.Count + " head targets " + rules.ProcessRule(g.cubes).Count() + " groupages " + string.Join(",", g.cubes.Select(c => c.Groupage)));
            }
            sel.CubesDidRegroup();
            output.WriteLine("alive " + Object.FindObjectsOfType<Doodad>().Length);
            foreach (var d in Object.FindObjectsOfType<Doodad>()) output.WriteLine(d.name + " parent " + (d.transform.parent == null ? "none" : d.transform.parent.name) + " cube " + d.GetCube() + " active " + d.gameObject.activeInHierarchy);
            output.WriteLine(host.Run("show"));
            Board.CubesDidChange();
            host.Step(2);
            output.WriteLine(host.Run("show"));
        }
    }
}
