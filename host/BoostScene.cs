using LORROTECUtil;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The boosts of the Main scene: the boost manager and a toggle button for each of the four
    /// pre-round boosts, as the boosts screen holds them; with `--rare-boosts`, the two rare boosts.
    /// </summary>
    public static class BoostScene
    {
        public static void Build(HostOptions options)
        {
            GameObject boosts = MainScene.Inactive("Boosts");
            boosts.AddComponent<BoostsManager>();

            BoostGambleOnColour gamble = Button<BoostGambleOnColour>(boosts, "BoostGambleRed");
            gamble._gambleColour = Colour.RED;
            BoostGroupColourHeadstart headstart = Button<BoostGroupColourHeadstart>(boosts, "BoostHeadstart");
            BoostLessColours lessColours = Button<BoostLessColours>(boosts, "BoostLessColours");
            lessColours.coloursToRemove = 2;
            headstart.conflictingBoosts = new Boost[] { lessColours };
            lessColours.conflictingBoosts = new Boost[] { headstart };
            BoostSpawnQuips quips = Button<BoostSpawnQuips>(boosts, "BoostBombs");
            quips.type = Quip.QuipType.BOMBLINE;
            quips.isMandatory = true;
            quips.chanceToSpawnPreBeginPlayPerCube = 0.1f;
            quips.chanceToSpawnPostBeginPlayPerCube = 0.05f;
            boosts.SetActive(true);

            if (options.rareBoosts) {
                GameObject catLady = MainScene.Inactive("CatLady");
                RareBoostCatLady lady = catLady.AddComponent<RareBoostCatLady>();
                lady.catLadyAnimator = catLady.AddComponent<Animator>();
                lady.numCatsToThrow = new IntRange { min = 3, max = 5 };
                lady.animationInTime = 0.3f;
                lady.animationOutTime = 0.3f;
                RareBoostCatLadyFlyingCat cat = EngineHost.NewPrefab("FlyingCat").AddComponent<RareBoostCatLadyFlyingCat>();
                cat.jumpTiming = 0.3f;
                lady.flyingCatPrefab = cat;
                catLady.SetActive(true);

                GameObject fire = MainScene.Inactive("ColourFire");
                RareBoostColourFire colourFire = fire.AddComponent<RareBoostColourFire>();
                colourFire.fireEmitterPrefab = new ParticleSystem[ColourUtils.ALLColours.Length];
                for (int i = 0; i < colourFire.fireEmitterPrefab.Length; i++) {
                    colourFire.fireEmitterPrefab[i] = EngineHost.NewPrefab("Fire" + (Colour)i).AddComponent<ParticleSystem>();
                }
                colourFire.timeForFire = 3;
                colourFire.timeBetweenBurns = 2;
                fire.SetActive(true);
            }
        }

        /// <summary>
        /// A boost on a toggle button that can be clicked.
        /// </summary>
        static T Button<T>(GameObject parent, string name) where T : Boost
        {
            GameObject button = ClearFeedback.Child(parent, name);
            button.AddComponent<BoxCollider>();
            button.AddComponent<UIToggleButton>();
            T boost = button.AddComponent<T>();
            button.AddComponent<BoostEnableButton>().boostToEnable = boost;
            return boost;
        }
    }
}
