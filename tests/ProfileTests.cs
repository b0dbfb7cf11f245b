using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ProfileTests : HostTest, IDisposable
    {
        readonly string prefs = Path.Combine(Path.GetTempPath(), "profile-" + Guid.NewGuid().ToString("N") + ".prefs");

        GameHost StartWithPrefs()
        {
            return Start("--seed", "1", "--prefs", prefs);
        }

        public new void Dispose()
        {
            base.Dispose();
            File.Delete(prefs);
        }

        [Fact]
        public void ItemsSavedInOneRunLoadBackTheSameInTheNext()
        {
            StartWithPrefs();
            UserItemStore items = new UserItemStore();
            items.GainItem("ShopItem_Whistle", 3);
            items.UseItem("ShopItem_Whistle", 1);
            items.GainItem("ShopItem_DeepFreeze", 2);
            PlayerPrefs.SetString("ItemData", items.SaveAsString());
            PlayerPrefs.Save();
            host.Close();

            StartWithPrefs();
            UserItemStore loaded = new UserItemStore();
            loaded.LoadFromString(PlayerPrefs.GetString("ItemData"));
            Assert.Equal(2, loaded.GetTotalCountOfItem("ShopItem_Whistle"));
            Assert.Equal(2, loaded.GetTotalCountOfItem("ShopItem_DeepFreeze"));
            Assert.Equal(items.SaveAsString(), loaded.SaveAsString());

            // A damaged or missing value leaves what is held; a fresh store starts at nothing.
            loaded.LoadFromString("{\"ShopItem_Whistle\": \"[1,");
            loaded.LoadFromString(PlayerPrefs.GetString("NoSuchKey"));
            Assert.Equal(2, loaded.GetTotalCountOfItem("ShopItem_Whistle"));
            UserItemStore fresh = new UserItemStore();
            fresh.LoadFromString("not json");
            fresh.LoadFromString("{\"ShopItem_Whistle\": 5}");
            Assert.Equal(0, fresh.GetTotalCountOfItem("ShopItem_Whistle"));
        }

        static PlayerProfile Profile { get { return UserProfileManager.instance.currentUserProfile; } }

        [Fact]
        public void RoundTimeSentAtItsEndLeavesOutTheTimeTheAppWasSuspended()
        {
            List<float> marks = new List<float>();
            Action mark = () => marks.Add(Time.realtimeSinceStartup);
            TimeManager.OnStartGame += mark;
            TimeManager.OnGameOver += mark;
            try {
                StartWithPrefs();
                host.Run("play");
                host.Run("wait 5");
                EngineHost.SendApplicationPause(true);
                host.Run("wait 10");
                EngineHost.SendApplicationPause(false);
                host.Run("wait 60");
            } finally {
                TimeManager.OnStartGame -= mark;
                TimeManager.OnGameOver -= mark;
            }
            float total = (float)Mixpanel.sent.Last(e => e.name == "Round Ended").properties["TotalTimeInSeconds"];
            Assert.InRange(total, marks[1] - marks[0] - 10.1f, marks[1] - marks[0] - 9.9f);
        }

        [Fact]
        public void PlayersRowClimbsPastLowerScoresToItsRank()
        {
            StartWithPrefs();
            foreach (int score in new[] { 5000, 1200, 3000, 800, 4000 }) {
                Profile.mostRecentScore = score;
            }
            int rankEvent = 0;
            Action<int> topThree = rank => rankEvent = rank;
            Leaderboard.PlayerAchievedTopThreeRanking += topThree;
            try {
                Leaderboard leaderboard = GameObject.FindGameObjectWithTag("Leaderboard").GetComponent<Leaderboard>();
                host.Run("click LeaderboardOpenButton");
                string show = host.Run("show");
                // The top three show trophies, not labels.
                Assert.Contains("label RowScore: 5,000", show);
                Assert.Contains("label RowRank: 4th", show);
                Assert.Contains("label PlayerRank: 5th", show);
                Assert.Contains("label PlayerScore: 4,000", show);
                Assert.True(leaderboard.IsAnimating());

                host.Run("wait 5");
                Assert.False(leaderboard.IsAnimating());
                Assert.Equal(2, rankEvent);
                LeaderboardProfileRow player = (LeaderboardProfileRow)leaderboard.GetRowAtRank(2);
                Assert.IsType<LeaderboardProfilePlayersRow>(player);
                Assert.Equal("TrophySilver", ((UISprite)player.rank).spriteName);
                Assert.Equal(new[] { 5000, 4000, 3000, 1200, 800 }, Enumerable.Range(1, 5).Select(r => ((LeaderboardProfileRow)leaderboard.GetRowAtRank(r)).theScore));
                Assert.Equal("TrophyBronze", ((UISprite)((LeaderboardProfileRow)leaderboard.GetRowAtRank(3)).rank).spriteName);
                Assert.Equal(new[] { 0f, -60f, -120f, -180f, -240f }, Enumerable.Range(1, 5).Select(r => leaderboard.GetRowAtRank(r).transform.localPosition.y));
                Assert.Contains("label RowRank: 5th", host.Run("show"));

                host.Run("click LeaderboardCloseButton");
                Assert.False(leaderboard.IsOpened());
                Assert.DoesNotContain("RowScore", host.Run("show"));
            } finally {
                Leaderboard.PlayerAchievedTopThreeRanking -= topThree;
            }
        }

        [Fact]
        public void ATweensSoundPlaysOnEveryRunAndAPlainRowClimbsIntoTheTopThree()
        {
            StartWithPrefs();
            foreach (int score in new[] { 5000, 1200, 3000, 800, 4000 }) {
                Profile.mostRecentScore = score;
            }
            Leaderboard leaderboard = GameObject.FindGameObjectWithTag("Leaderboard").GetComponent<Leaderboard>();
            SFXRandomClip sound = new GameObject("FallSound").AddComponent<SFXRandomClip>();
            sound.clips = new[] { new AudioClip() };
            leaderboard.animator.fallAnimation.sound = sound;
            int plays = 0;
            host.Run("click LeaderboardOpenButton");
            while (leaderboard.IsAnimating()) {
                host.Step(1);
                if (sound.GetComponent<AudioSource>().isPlaying) {
                    plays++;
                    sound.GetComponent<AudioSource>().Stop();
                }
            }
            Assert.Equal(3, plays);
            host.Run("click LeaderboardCloseButton");

            // The newest score is the lowest: no climb; the 4th, a plain row, is moved to 2nd.
            Profile.mostRecentScore = 100;
            host.Run("click LeaderboardOpenButton");
            host.Run("wait 2");
            LeaderboardProfileRow plain = (LeaderboardProfileRow)leaderboard.GetRowAtRank(4);
            bool done = false;
            leaderboard.animator.AnimateLeadeboard(leaderboard, 4, 2, (from, to) => done = true);
            host.Run("wait 3");
            Assert.True(done);
            Assert.Equal("TrophySilver", ((UISprite)plain.rank).spriteName);

            // A row whose rank is a label has no trophy to give: it keeps its rank.
            LeaderboardProfileRow player = (LeaderboardProfileRow)leaderboard.GetRowAtRank(6);
            UIWidget rank = player.rank;
            player.AttachTrophy(player.DetachTrophyObject());
            host.Step(1);
            Assert.True(rank != null && player.rank == rank);
        }

        [Fact]
        public void PlayersRowStaysBelowAnEqualScoreAndShowsNoScoreAsADash()
        {
            StartWithPrefs();
            Leaderboard leaderboard = GameObject.FindGameObjectWithTag("Leaderboard").GetComponent<Leaderboard>();
            host.Run("click LeaderboardOpenButton");
            Assert.Contains("label PlayerScore: －", host.Run("show"));
            host.Run("click LeaderboardCloseButton");

            foreach (int score in new[] { 700, 3000, 700 }) {
                Profile.mostRecentScore = score;
            }
            host.Run("click LeaderboardOpenButton");
            host.Run("wait 3");
            Assert.False(leaderboard.IsAnimating());
            Assert.IsType<LeaderboardProfilePlayersRow>(leaderboard.GetRowAtRank(3));
        }

        [Fact]
        public void WeeklyHighScoreCountsOnlyThisWeekAndOldWeeksAreCulled()
        {
            LocalLeaderboardStore store = new LocalLeaderboardStore();
            Assert.False(store.AchievedNewHighscore());
            Assert.Equal(0, store.GetMostRecentScore());
            store.AddScore(DateTime.UtcNow.AddDays(-7.5), 9000);
            store.AddScore(500);
            Assert.True(store.AchievedNewHighscore());
            store.AddScore(700);
            Assert.True(store.AchievedNewHighscore());
            store.AddScore(700);
            Assert.False(store.AchievedNewHighscore());
            store.AddScore(600);
            Assert.False(store.AchievedNewHighscore());
            Assert.Equal(700, store.GetCurrentWeekHighscore());
            Assert.Equal(700, store.GetXMostRecentScore(1));
            Assert.Equal(9000, store.GetXMostRecentScore(4));
            Assert.Equal(0, store.GetXMostRecentScore(5));
            Assert.Equal(new List<int> { 700, 700, 500 }, store.GetCurrentWeekHighscoresSorted(true, 5));
            Assert.Equal(new List<int> { 700, 700 }, store.GetCurrentWeekHighscoresSorted(false, 2));

            // A score downloaded with an older date goes before the newer ones.
            store.AddScore(DateTime.UtcNow.AddMinutes(-1), 100);
            Assert.Equal(600, store.GetMostRecentScore());

            Assert.True(store.CullOldScores());
            Assert.False(store.CullOldScores());
            Assert.Equal(100, store.GetXMostRecentScore(4));
            Assert.Equal(0, store.GetXMostRecentScore(5));
        }

        [Fact]
        public void SavedScoresLoadBackOnceEvenFromTwoCopies()
        {
            LocalLeaderboardStore store = new LocalLeaderboardStore();
            store.AddScore(DateTime.UtcNow.AddDays(-8), 9000);
            store.AddScore(DateTime.UtcNow.AddSeconds(-10), 400);
            store.AddScore(300);
            string saved = store.SaveToString();

            LocalLeaderboardStore merged = new LocalLeaderboardStore();
            merged.LoadFromString(saved);
            merged.LoadFromString(saved);
            merged.LoadFromString("[[1, 2], ");
            merged.LoadFromString("[[1, 2, 3], \"x\", [1.5, 5]]");
            Assert.Equal(saved, merged.SaveToString());
            Assert.Equal(300, merged.GetMostRecentScore());
            Assert.Equal(400, merged.GetCurrentWeekHighscore());
            Assert.False(merged.AchievedNewHighscore());
        }

        [Fact]
        public void PerDeviceCountsMergeWithoutCountingTwice()
        {
            PerDeviceDataStore mine = new PerDeviceDataStore();
            int changes = 0;
            mine.OnValueChanged += store => changes++;
            mine.Add(100);
            mine.Subtract(30);
            Assert.Equal(70, mine.value);
            Assert.Equal(2, changes);

            // An older copy of this device's counts, saved with another device's.
            PerDeviceDataStore older = new PerDeviceDataStore();
            older.LoadFromString("{\"" + SystemInfo.deviceUniqueIdentifier + "\": [80, 30], \"tablet\": [50, 5], \"broken\": \"x\"}");
            Assert.Equal(95, older.value);

            PerDeviceDataStore merged = PerDeviceDataStore.Merge(mine, older);
            Assert.Equal(70 + 45, merged.value);
            Assert.Equal(merged.value, PerDeviceDataStore.Merge(merged, older).value);

            PerDeviceDataStore loaded = new PerDeviceDataStore();
            loaded.LoadFromString(merged.SaveToJsonString());
            Assert.Equal(115, loaded.value);
            loaded.LoadFromString("[1, 2]");
            Assert.Equal(115, loaded.value);

            // Items merge per item: one on either side only is taken as it is.
            UserItemStore local = new UserItemStore();
            local.GainItem("ShopItem_Whistle", 2);
            local.GainItem("ShopItem_PreSorter", 1);
            UserItemStore server = new UserItemStore();
            server.LoadFromString(local.SaveAsString());
            server.GainItem("ShopItem_DeepFreeze", 4);
            local.UseItem("ShopItem_Whistle", 1);
            UserItemStore items = UserItemStore.Merge(local, server);
            Assert.Equal(1, items.GetTotalCountOfItem("ShopItem_Whistle"));
            Assert.Equal(1, items.GetTotalCountOfItem("ShopItem_PreSorter"));
            Assert.Equal(4, items.GetTotalCountOfItem("ShopItem_DeepFreeze"));
        }
    }
}
