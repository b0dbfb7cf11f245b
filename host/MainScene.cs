using LORROTECUtil;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The Main scene as the Unity editor would hold it: its objects, their components and the
    /// components' inspector values. Objects are built inactive and woken in the order the scripts
    /// need (managers first, then the board, then input).
    /// </summary>
    public static class MainScene
    {
        public const string Name = "Main";

        public static void Build(HostOptions options)
        {
            GameObject cameraObject = new GameObject("Main Camera");
            cameraObject.tag = "MainCamera";
            cameraObject.AddComponent<Camera>();
            // Looking straight down on the board, screen up along +Z.
            cameraObject.transform.position = new Vector3(0, 100, 0);
            cameraObject.transform.rotation = Quaternion.Euler(90, 0, 0);

            GameObject managers = Inactive("GameManager");
            GameManager gameManager = managers.AddComponent<GameManager>();
            TimeManager timeManager = managers.AddComponent<TimeManager>();
            SpawnSystemManager spawnSystemManager = managers.AddComponent<SpawnSystemManager>();

            GameObject containerObject = Inactive("CubeContainer");
            CubeContainer container = containerObject.AddComponent<CubeContainer>();
            container.DefaultCube = DefaultCube();
            container.palette = new Palette {
                colours = new[] { Colour.BLUE, Colour.GREEN, Colour.ORANGE, Colour.PURPLE, Colour.RED, Colour.YELLOW }
            };
            container.cubeWrapper = containerObject.AddComponent<CubeWrapper>();
            container.quipSettings = new QuipController();
            container.tallestScreenRatio = AspectRatio.SixteenByNine;
            container.numberOfColumns = 5;
            container.numberOfRows = 7;
            container.doodadSelector = ToyScene.DoodadSelector(container);

            gameManager.spawnSystemManager = spawnSystemManager;
            gameManager.cubeContainer = container;
            gameManager.timeManager = timeManager;

            GameObject scoring = Inactive("Scoring");
            scoring.AddComponent<Scoring>();

            GameObject gameMode = Inactive("GameMode");
            gameMode.AddComponent<TouchInput>();
            gameMode.AddComponent<GameInteraction>();
            // The board plane y = 0, wide enough for any board position.
            BoxCollider plane = gameMode.AddComponent<BoxCollider>();
            plane.size = new Vector3(100000, 0, 100000);

            managers.SetActive(true);
            containerObject.SetActive(true);
            scoring.SetActive(true);
            gameMode.SetActive(true);
            ClearFeedback.Build();
            RoundScene.Build(options);
            QuipScene.Build(options);
            BoostScene.Build(options);
            TutorialScene.Build(options);
            SpawnScene.Build(options);
            ProfileScene.Build(options);
            ToyScene.Build(options);
            UnitTestScene.Build(options);
            MenuScene.Build(options);
            GlueScene.Build(options);
        }

        public static GameObject Inactive(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        static GameObject DefaultCube()
        {
            GameObject cube = EngineHost.NewPrefab("DefaultCube");
            cube.AddComponent<MeshRenderer>();
            cube.AddComponent<Cube>();
            cube.transform.localScale = Vector3.one * 8;
            return cube;
        }
    }
}
