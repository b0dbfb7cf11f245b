using System;
using System.Reflection;
using LORROTECUtil;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The Main scene's objects for the spawning, with their inspector values. The option
    /// `--spawn NAME` chooses the spawn system a round starts with; by default it is the SSBlended
    /// that CubeContainer.Awake pushes. Asset systems (ScriptableObjects) are pushed by the scene's
    /// components as in Unity; the plain systems, which no component can hold, are pushed here.
    /// </summary>
    public static class SpawnScene
    {
        public static readonly string[] Names = {
            "blended", "random", "not-last", "weighted", "shuffle-bag", "simple", "solos", "dumb",
            "skill-random", "group-gaps", "intro", "whole-colour", "luck", "grey"
        };

        /// <summary>
        /// The name, when it is one of Names.
        /// </summary>
        public static string Check(string name)
        {
            if (Array.IndexOf(Names, name) < 0) {
                throw new ArgumentException("unknown spawn system " + name + " (" + string.Join(", ", Names) + ")");
            }
            return name;
        }

        /// <summary>
        /// The spawn systems that hold a quip spawner, which `--quips` chooses.
        /// </summary>
        public static readonly string[] WithQuips = { "whole-colour", "luck", "intro" };

        static string quips;

        public static void Build(HostOptions options)
        {
            quips = options.quips;
            switch (options.spawn) {
                case "blended": break;
                case "random": Push(new SSRandomColouredCubes()); break;
                case "not-last": Push(new SSRandomColoursNotLastColour()); break;
                case "weighted": Push(Weighted()); break;
                case "shuffle-bag": Push(new SSShuffleBagGiver()); break;
                case "simple": Push(Simple()); break;
                case "solos": Push(new SSSpawnOnlySolos()); break;
                case "dumb": Push(Dumb()); break;
                case "skill-random": Push(SkillRandom()); break;
                case "group-gaps": Push(new SSGroupColoursInGaps()); break;
                case "intro": IntroThenSkill(); break;
                case "whole-colour": PushOnStart(WholeColour()); break;
                case "luck": PushOnStart(Luck()); break;
                case "grey": GreyStart(); break;
            }
        }

        static void Push(ISS system)
        {
            GameManager.activeInstance.spawnSystemManager.Push(system);
        }

        static void PushOnStart(SSBaseSpawnSystemWithQuips asset)
        {
            GiveQuipSpawner(asset);
            GameObject go = MainScene.Inactive("SpawnSystem");
            go.AddComponent<PushSpawnSystemOnStart>().weightedSpawner = asset;
            go.SetActive(true);
        }

        /// <summary>
        /// The grey intro first; once it has no grey left, the skill-weighted system goes on top.
        /// </summary>
        static void IntroThenSkill()
        {
            SSSkillWeightedPrototyping skill = ScriptableObject.CreateInstance<SSSkillWeightedPrototyping>();
            Set(skill, "numCubesToPutIntoGroups", Curve(2, 1, 10, 5));
            skill.customSpawningTool = WeightedColourTool();
            GiveQuipSpawner(skill);

            GameObject go = MainScene.Inactive("SpawnSystemWithIntro");
            PushSpawnSystemOnStartWithIntro push = go.AddComponent<PushSpawnSystemOnStartWithIntro>();
            push.introSpawnSystem = ScriptableObject.CreateInstance<SSIntroduceColoursWithGrey>();
            push.upgradedSpawnSystem = skill;
            go.SetActive(true);
        }

        static void GiveQuipSpawner(SSBaseSpawnSystemWithQuips asset)
        {
            if (quips != null) {
                asset.quipSpawner = QuipScene.Spawner(quips);
                asset.onlySpawnQuipOnWholeClear = quips == "single";
            }
        }

        static void GreyStart()
        {
            ISSStartWithGreyAndAddColours asset = ScriptableObject.CreateInstance<ISSStartWithGreyAndAddColours>();
            asset.numberOfStartingColours = 2;
            asset.numberOfColoursToAddPerClear = 1;
            asset.customSpawningTool = WeightedColourTool();

            GameObject go = MainScene.Inactive("InitialGreySpawning");
            go.AddComponent<InitialGreySpawningAntiBoost>().spawnSystemToUseUntilAllGreysCleared = asset;
            go.SetActive(true);
        }

        /// <summary>
        /// Weights that add up to 7, so the 35 cubes of a new board are five full bags.
        /// </summary>
        static SSRandomWeightedColouredCubes Weighted()
        {
            return new SSRandomWeightedColouredCubes {
                weightings = new[] {
                    Weight(Colour.BLUE, 2), Weight(Colour.GREEN, 2), Weight(Colour.ORANGE, 1),
                    Weight(Colour.PURPLE, 1), Weight(Colour.RED, 1)
                }
            };
        }

        static SSRandomWeightedColouredCubes.WeightedColour Weight(Colour colour, int weight)
        {
            return new SSRandomWeightedColouredCubes.WeightedColour { col = colour, weight = weight };
        }

        static SSSimple Simple()
        {
            SSSimple simple = ScriptableObject.CreateInstance<SSSimple>();
            simple.colours = new[] { Colour.BLUE, Colour.GREEN, Colour.RED };
            return simple;
        }

        static SSSkillWeightedDumbColourGiver Dumb()
        {
            SSSkillWeightedDumbColourGiver dumb = new SSSkillWeightedDumbColourGiver();
            Set(dumb, "randomBooster", Curve(0, 0, 1, 0));
            Set(dumb, "groupSizeGivesBack", Curve(2, 2, 10, 6));
            return dumb;
        }

        static SSSkillWeightedRandomColouredCubes SkillRandom()
        {
            SSSkillWeightedRandomColouredCubes skill = new SSSkillWeightedRandomColouredCubes();
            skill.goodEndGameScore = 20000;
            skill.shitEndGameScore = 2000;
            Set(skill, "upperScoreCurve", Curve(0, 0, 1, 1));
            Set(skill, "shitScoreCurve", Curve(0, 0, 1, 1));
            Set(skill, "randomBooster", Curve(0, 0, 1, 0.2f));
            Set(skill, "groupSizeLuckBoostCurve", Curve(2, 0, 10, 0.3f));
            return skill;
        }

        static SSSkillWeightedBonusForWholeColour WholeColour()
        {
            SSSkillWeightedBonusForWholeColour asset = ScriptableObject.CreateInstance<SSSkillWeightedBonusForWholeColour>();
            Set(asset, "numCubesToPutIntoGroups", Curve(2, 1, 10, 5));
            Set(asset, "numCubesToPutIntoGroupsWholeColour", Curve(1, 1, 10, 8));
            asset.dontRespawnClearedColour = true;
            asset.chainSettings = Chaining(Curve(2, 0, 10, 0.5f), 0, 2, 1);
            asset.customSpawningTool = WeightedColourTool();
            return asset;
        }

        static SSSkillWeightedBonusForWholeColourWithLuck Luck()
        {
            SSSkillWeightedBonusForWholeColourWithLuck asset = ScriptableObject.CreateInstance<SSSkillWeightedBonusForWholeColourWithLuck>();
            Set(asset, "luckyNumCubesToGroup", Curve(2, 2, 10, 8));
            Set(asset, "unluckyNumCubesToGroup", Curve(2, 0, 10, 2));
            asset.randomDistribution = Curve(0, 0, 1, 1);
            asset.chainSettingDistributionByIndex = Curve(0, 0, 1, 1);
            asset.chainSettingChoices = new[] {
                Chaining(Curve(2, 0, 10, 0), 1),
                Chaining(Curve(2, 0.2f, 10, 0.8f), 0, 2, 1)
            };
            asset.dontRespawnClearedWholeColour = true;
            asset.customSpawningTool = RandomBoostTool();
            return asset;
        }

        static ChainingController Chaining(AnimationCurve chance, params int[] weightingsOfChainsInARow)
        {
            ChainingController chain = ScriptableObject.CreateInstance<ChainingController>();
            chain.chanceOfChainForGroupSize = chance;
            chain.weightingsOfChainsInARow = weightingsOfChainsInARow;
            return chain;
        }

        /// <summary>
        /// Every colour alike.
        /// </summary>
        static SpawnToolWeightedColour WeightedColourTool()
        {
            SpawnToolWeightedColour tool = ScriptableObject.CreateInstance<SpawnToolWeightedColour>();
            tool.weightings = new[] {
                ManualWeight(ColourRandomiser.ColourWeight.BLUE, 1), ManualWeight(ColourRandomiser.ColourWeight.GREEN, 1),
                ManualWeight(ColourRandomiser.ColourWeight.ORANGE, 1), ManualWeight(ColourRandomiser.ColourWeight.PURPLE, 1),
                ManualWeight(ColourRandomiser.ColourWeight.RED, 1), ManualWeight(ColourRandomiser.ColourWeight.YELLOW, 1)
            };
            return tool;
        }

        static ColourRandomiser.ManualWeightings ManualWeight(ColourRandomiser.ColourWeight colour, float weight)
        {
            return new ColourRandomiser.ManualWeightings(colour, weight);
        }

        /// <summary>
        /// Weights by popularity rank, 1 the least common colour on the board and 6 the most: a
        /// lucky round favours the common colours, an unlucky one the rare ones.
        /// </summary>
        static SpawnToolRandomBoost RandomBoostTool()
        {
            SpawnToolRandomBoost tool = ScriptableObject.CreateInstance<SpawnToolRandomBoost>();
            tool.bestCaseWeightings = Curve(1, 1, 6, 6);
            tool.middleCaseWeightings = Curve(1, 3, 6, 3);
            tool.worstCaseWeightings = Curve(1, 6, 6, 1);
            tool.randomDistribution = Curve(0, 0, 1, 1);
            return tool;
        }

        static AnimationCurve Curve(float time0, float value0, float time1, float value1)
        {
            return AnimationCurve.Linear(time0, value0, time1, value1);
        }

        /// <summary>
        /// Sets a private inspector field ([SerializeField]), as Unity's serializer does.
        /// </summary>
        static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
