using System;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The quips of the Main scene: a prefab for each quip in the board's QuipController, the camera
    /// controller the bombs zoom with, and the quip spawner assets that `--quips NAME` puts on the
    /// spawn system.
    /// </summary>
    public static class QuipScene
    {
        public static readonly string[] SpawnerNames = { "random", "single", "skill", "frenzy" };

        public static string Check(string name)
        {
            if (Array.IndexOf(SpawnerNames, name) < 0) {
                throw new ArgumentException("unknown quip spawner " + name + " (" + string.Join(", ", SpawnerNames) + ")");
            }
            return name;
        }

        public static void Build(HostOptions options)
        {
            Camera.main.gameObject.AddComponent<CameraController>();
            MiniCubeBomb miniBomb = EngineHost.NewPrefab("MiniCubeBomb").AddComponent<MiniCubeBomb>();
            ParticleSystem particles = EngineHost.NewPrefab("QuipParticles").AddComponent<ParticleSystem>();

            Quip_BombSolos bombSolos = Prefab<Quip_BombSolos>();
            bombSolos.miniBombPrefab = miniBomb;
            bombSolos.triggerParticles = particles;
            Quip_CrystalBomb crystal = Prefab<Quip_CrystalBomb>();
            crystal.miniBombPrefab = miniBomb;
            crystal.triggerParticles = particles;
            GameObject gem = new GameObject("Gem(Clone)");
            gem.transform.parent = crystal.transform;
            gem.AddComponent<MeshRenderer>();
            Shader shader = Shader.Find("Diffuse");
            crystal.gemMatRed = new Material(shader);
            crystal.gemMatBlue = new Material(shader);
            crystal.gemMatGreen = new Material(shader);
            crystal.gemMatYellow = new Material(shader);
            crystal.gemMatPurple = new Material(shader);
            crystal.gemMatOrange = new Material(shader);
            Quip_PaintBallGun gun = Prefab<Quip_PaintBallGun>();
            gun.miniBombPrefab = miniBomb;
            gun.triggerParticles = particles;
            Quip_MapSorter sorter = Prefab<Quip_MapSorter>();
            sorter.timePerStep = 0.3f;
            sorter.easeType = Ease.EaseInOutSine;
            Quip_PaintBucket bucket = Prefab<Quip_PaintBucket>();
            bucket.rendererToChangeColour = bucket.gameObject.AddComponent<MeshRenderer>();

            Quip[] prefabs = {
                Prefab<Quip_BombLine>(), Prefab<Quip_BombSquare>(), bombSolos, crystal, Prefab<Quip_InstantGroup>(),
                sorter, Prefab<Quip_MoreTime>(), gun, bucket, Prefab<Quip_PainterSquare>(), Prefab<Quip_QuipGiver>()
            };
            QuipController settings = GameManager.activeInstance.cubeContainer.quipSettings;
            settings.quips = Array.ConvertAll(prefabs, p => new QuipController.QuipSettings { prefab = p, maxOnBoard = 3 });
        }

        static T Prefab<T>() where T : Quip
        {
            return EngineHost.NewPrefab(typeof(T).Name).AddComponent<T>();
        }

        /// <summary>
        /// The quip spawner asset of that name, as the spawn systems' inspector holds it.
        /// </summary>
        public static IQSS Spawner(string name)
        {
            GameObject alert = EngineHost.NewPrefab("QuipSpawnAlert");
            switch (name) {
                case "random":
                    QSSRandomQuips random = ScriptableObject.CreateInstance<QSSRandomQuips>();
                    random.quipSpawnAlertPrefab = alert;
                    random.chanceToSpawnPerCube = 0.3f;
                    random.spawnWeightings = Array.ConvertAll((Quip.QuipType[])Enum.GetValues(typeof(Quip.QuipType)),
                        t => new QSSRandomQuips.QuipWeighting { quipType = t, weighting = t == Quip.QuipType.NONE ? 0 : 1 });
                    return random;
                case "single":
                    QSSRandomSingleQuip single = ScriptableObject.CreateInstance<QSSRandomSingleQuip>();
                    single.quipSpawnAlertPrefab = alert;
                    single.chanceOnWholeClear = 1;
                    single.spawnWeightings = new[] { new QSSRandomSingleQuip.QuipWeighting() };
                    return single;
                case "skill":
                    QSSSkillWeightedQuips skill = ScriptableObject.CreateInstance<QSSSkillWeightedQuips>();
                    skill.quipSpawnAlertPrefab = alert;
                    return skill;
                default:
                    QSSFrenzySelector frenzy = ScriptableObject.CreateInstance<QSSFrenzySelector>();
                    frenzy.normalQuipSpawner = Spawner("random");
                    frenzy.frenzyQuipSpawner = Spawner("single");
                    frenzy.epicFrenzyQuipSpawner = Spawner("skill");
                    return frenzy;
            }
        }
    }
}
