using System.Collections.Generic;
using System.Linq;
using LORROTECUtil;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TutorialTests : HostTest
    {
        static TutorialSystem Tutorial { get { return GameManager.activeInstance.tutorialSystem; } }

        static string Row(string show, int row)
        {
            return show.Split('\n').First(l => l.StartsWith(" " + row + " |")).Substring(5);
        }

        [Fact]
        public void NewPlayerIsWalkedThroughStepByStep()
        {
            string prefs = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "tutorial-" + System.Guid.NewGuid().ToString("N") + ".prefs");
            StartNewPlayer("--seed", "1", "--prefs", prefs).Run("play");
            List<string> begun = new List<string>();
            System.Action<TutorialSystem> onBegin = t => begun.Add(t.currentStep.name);
            TutorialSystem.OnTutorialStepBeginning += onBegin;
            try {
                string show = host.Run("show");
                Assert.Equal("r g b p o", Row(show, 0));
                Assert.Equal("y b g o p", Row(show, 1));
                // A lone cube's tap is the step's to handle: it clears nothing.
                host.Run("tap 0 0");
                host.Run("wait 3");
                Assert.Contains("line: (0,1) to (1,1)", host.Run("show"));

                host.Run("drag 0 1 1 0");
                host.Run("tap 2 1");
                host.Run("wait 3");
                show = host.Run("show");
                Assert.Equal("u g r b g", Row(show, 3));
                Assert.DoesNotContain("line: (0,1)", show);

                // Standing still brings the one-move hint.
                host.Run("wait 2");
                Assert.Contains("line: (0,3) to (2,3)", host.Run("show"));
                host.Run("drag 0 3 2 0");
                host.Run("wait 3");
                Assert.Contains("label TimeUpCaption: 教程完成！", host.Run("show"));
                host.Run("wait 6");
                Assert.False(TimeManager.instance.isPlaying);

                host.Run("play");
                Assert.Equal("y b g o p", Row(host.Run("show"), 1));
                Assert.True(Tutorial.IsTutorialRunningFinalRound());
                host.Run("wait 67");
                Assert.False(Tutorial.IsTutorialRunning());
                Assert.True(GameManager.activeInstance.IsTutorialRunningOrJustFinished());
                Assert.NotNull(GameObject.Find("HUD"));
            } finally {
                TutorialSystem.OnTutorialStepBeginning -= onBegin;
            }
            Assert.Equal(new[] { "TutorialGrouping", "TutorialEndRound", "TutorialFirstPlay" }, begun);

            // The next run starts as a player who has done it.
            host.Close();
            StartNewPlayer("--seed", "1", "--prefs", prefs).Run("play");
            Assert.False(Tutorial.IsTutorialRunning());
            Assert.NotEqual("y b g o p", Row(host.Run("show"), 1));
            System.IO.File.Delete(prefs);
        }

        /// <summary>
        /// The tutorial's two boards, to the end of its round.
        /// </summary>
        void PlayTutorialBoards()
        {
            foreach (string line in new[] { "drag 0 1 1 0", "tap 2 1", "wait 3", "drag 0 3 2 0", "wait 9" }) {
                host.Run(line);
            }
        }

        [Fact]
        public void AStepResumedInALaterRunShowsItsDragLine()
        {
            string prefs = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "tutorial-" + System.Guid.NewGuid().ToString("N") + ".prefs");
            StartNewPlayer("--seed", "1", "--prefs", prefs).Run("play");
            PlayTutorialBoards();
            host.Run("play");
            host.Close();
            StartNewPlayer("--seed", "1", "--prefs", prefs).Run("play");
            host.Run("wait 4");
            Assert.Contains("line: (0,1) to (1,1)", host.Run("show"));
            System.IO.File.Delete(prefs);
        }

        [Fact]
        public void TheTapHandPointsAtACubeOfAGroup()
        {
            StartNewPlayer("--seed", "3").Run("play");
            for (int i = 0; i < 4; i++) {
                host.Run("drag 0 1 1 0");
            }
            TutorialHand hand = TutorialHand.activeInstance;
            Assert.True(hand.isShowing);
            Assert.Same(hand.startCube, Board.GetCubeNearWorldPosition(hand.target));
        }

        [Fact]
        public void TheFirstRealRoundKeepsOnlyItsOwnQuips()
        {
            StartNewPlayer("--seed", "1", "--spawn", "luck", "--quips", "random").Run("play");
            PlayTutorialBoards();
            host.Run("play");
            Assert.All(((TutorialStep_FirstPlay)Tutorial.currentStep).UnactivatedQuips, q => Assert.True(q.Keys.First() != null));
        }

        [Fact]
        public void AnyMoveTakesTheHintAway()
        {
            StartNewPlayer("--seed", "1").Run("play");
            host.Run("drag 0 1 1 0");
            host.Run("tap 2 1");
            host.Run("wait 5");
            Assert.Contains("line: (0,3) to (2,3)", host.Run("show"));
            host.Run("drag 4 0 0 1");
            Assert.DoesNotContain("line:", host.Run("show"));
        }

        [Fact]
        public void AStepLeftWithItsRoundBeginsAgainWithTheNext()
        {
            StartNewPlayer("--seed", "1").Run("play");
            host.Run("drag 2 2 1 0");
            host.Run("leave");
            Assert.IsType<SSBlended>(SpawnSystemManager.instance.current);
            host.Run("play");
            Assert.Equal("TutorialDrag", Tutorial.currentStep.name);
            Assert.Equal("r y b g o", Row(host.Run("show"), 2));
        }

        [Fact]
        public void ABoardHiderDestroyedBeforeItsEventHidesNothing()
        {
            Start("--seed", "1").Run("play");
            GameObject hider = Host.MainScene.Inactive("HideCubes");
            hider.AddComponent<HideCubesOnTutorialEvent>().resetBoardOn = HideCubesOnTutorialEvent.ResetBoardOn.CLEARED_CUBES;
            hider.SetActive(true);
            Object.Destroy(hider);
            Paint("rrbgo", "bgoyp", "oypbg", "ypbgo", "pbgoy", "bgoyp", "goypb");
            host.Run("tap 0 6");
            host.Run("wait 1");
            Assert.All(Board.GetCubesInRow(0), c => Assert.True(c.transform.localScale.x > 0.5f));
        }

        [Fact]
        public void FixedSpawningColoursTheBoardThenRefillsFromThePalette()
        {
            Start("--seed", "1").Run("play");
            SSFixedSpawning fixedSpawning = ScriptableObject.CreateInstance<SSFixedSpawning>();
            fixedSpawning.coloursToForceSpawn = new GridStorage<Colour>(5, 7);
            for (int i = 0; i < 35; i++) {
                fixedSpawning.coloursToForceSpawn.rawData[i] = Colour.UNICORN;
            }
            fixedSpawning.popAfterSingleUse = true;
            SpawnSystemManager spawner = GameManager.activeInstance.spawnSystemManager;
            ISS below = spawner.current;
            spawner.Push(fixedSpawning);
            Board.ResetBoard();
            Assert.All(Board.table, c => Assert.Equal(Colour.UNICORN, c.colour));
            Assert.Same(below, spawner.current);

            spawner.Push(fixedSpawning);
            spawner.SpawnNewCubes(Board.table, Board.GetCubesInRow(0));
            Assert.All(Board.GetCubesInRow(0), c => Assert.Contains(c.colour, Board.palette.colours));
        }
    }
}
