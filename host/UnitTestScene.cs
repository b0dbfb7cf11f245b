using UnityEngine;

namespace Host
{
    /// <summary>
    /// The Main scene's objects for the in-game unit tests and the analytics example, with their inspector values.
    /// </summary>
    public static class UnitTestScene
    {
        static GameObject runner;

        public static void Build(HostOptions options)
        {
            // The tests check the live board, so the runner wakes (and its Start runs the tests in
            // the next frame) once a round has built the board.
            runner = null;
            TimeManager.OnStartGame -= WakeRunner;
            if (options.unitTests) {
                runner = MainScene.Inactive("Unity3D_TestRunner");
                runner.AddComponent<Unity3D_TestRunner>();
                TimeManager.OnStartGame += WakeRunner;
            }

            if (options.example) {
                new GameObject("Example").AddComponent<Example>();
            }
        }

        static void WakeRunner()
        {
            if (runner != null) {
                runner.SetActive(true);
            }
        }
    }
}
