using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The in-game unit tests (Unity3D_TestRunner) and the Umeng analytics example.
    /// </summary>
    public class UnitTestTests : HostTest, IDisposable
    {
        readonly List<string> log = new List<string>();

        public UnitTestTests()
        {
            Application.logMessageReceived += Record;
        }

        void Record(string condition, string stackTrace, LogType type)
        {
            log.Add(type + ": " + condition);
        }

        public new void Dispose()
        {
            Application.logMessageReceived -= Record;
            base.Dispose();
        }

        /// <summary>
        /// The runner's summary line and failures.
        /// </summary>
        string[] Report()
        {
            return log.Where(l => l.StartsWith("Log: Ran ") || l.StartsWith("Error: Failed: ")).ToArray();
        }

        [Fact]
        public void RunnerPassesOnTheLiveBoardAndFailsWithoutAContainer()
        {
            Start("--seed", "2", "--unit-tests");
            Assert.Empty(Report());

            host.Run("play");
            Assert.Equal(new[] { "Log: Ran 4 tests, 0 failed." }, Report());

            log.Clear();
            GameObject.Find("CubeContainer").SetActive(false);
            UnityEngine.Object.FindObjectOfType<Unity3D_TestRunner>().RunTests();
            string[] report = Report();
            Assert.Equal(4, report.Length);
            Assert.Equal("Log: Ran 4 tests, 3 failed.", report[0]);
            Assert.All(report.Skip(1), f => Assert.StartsWith("Error: Failed: CubeGrouping_Test.Test_", f));
            Assert.All(report.Skip(1), f => Assert.Contains("Please link the cube container on the scene", f));
        }

        [Fact]
        public void ExampleStartsAnalyticsAndSendsItsButtonsEvents()
        {
            Umeng.Analytics.sent.Clear();
            Start("--seed", "1", "--example");
            Assert.Equal(new[] { "StartWithAppKeyAndChannelId app key, App Store", "SetLogEnabled True" }, Umeng.Analytics.sent);
            Assert.Contains("StartLevel, FinishLevel", host.Run("show"));

            Umeng.Analytics.sent.Clear();
            host.Run("click StartLevel");
            host.Run("click FinishLevel");
            Assert.Equal(new[] { "StartLevel your level name", "FinishLevel your level name" }, Umeng.Analytics.sent);
        }
    }
}
