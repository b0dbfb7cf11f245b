using UnityEngine;

namespace Host
{
    /// <summary>
    /// The Main scene's objects that give feedback on clears, with their inspector values.
    /// </summary>
    public static class ClearFeedback
    {
        public static void Build()
        {
            GameObject effects = MainScene.Inactive("ClearEffects");
            HideCubesOnClearCubes hide = effects.AddComponent<HideCubesOnClearCubes>();
            hide.hideCubesForTime = new AnimationCurve(new Keyframe(2, 0.2f), new Keyframe(10, 0.6f));
            SlowDownTimeOnClearCubes slow = effects.AddComponent<SlowDownTimeOnClearCubes>();
            slow.timeScaleCurve = new AnimationCurve(new Keyframe(2, 0.7f), new Keyframe(10, 0.3f));
            slow.allFXDurationCurve = new AnimationCurve(new Keyframe(2, 0.4f), new Keyframe(10, 1.2f));
            WholeGroupPauseOnClear pause = effects.AddComponent<WholeGroupPauseOnClear>();
            pause.regowTime = 0.5f;
            ParticleManager particles = effects.AddComponent<ParticleManager>();
            particles.particles = new[] {
                Particles("ClearParticles", false, 2, 4),
                Particles("WholeColourParticles", true, 6, 10)
            };
            effects.SetActive(true);

            GameObject speedBonus = MainScene.Inactive("SpeedBonus");
            SpeedBonus bonus = speedBonus.AddComponent<SpeedBonus>();
            bonus.boostValueText = Child(speedBonus, "SpeedBonusValue").AddComponent<GUIText>();
            bonus.boostLabelText = Child(speedBonus, "SpeedBonusLabel").AddComponent<GUIText>();
            bonus.boostLabelText.text = "SPEED BONUS";
            bonus.effectiveAfter = 10;
            speedBonus.SetActive(true);

            GameObject popup = MainScene.Inactive("ScorePopup");
            popup.AddComponent<UIPanel>();
            popup.AddComponent<MultiplierController>();
            MultiplierDisplay display = popup.AddComponent<MultiplierDisplay>();
            display.scoreValue = Child(popup, "ScorePopupScore").AddComponent<UILabel>();
            display.cubeValue = Child(popup, "ScorePopupPerCube").AddComponent<UILabel>();
            display.backing = Child(popup, "ScorePopupBacking").AddComponent<UISprite>();
            display.backing.transform.localScale = new Vector3(200, 80, 1);
            display.updateColours = new UIWidget[] { display.backing };
            display.durationCurve = AnimationCurve.Linear(0, 1, 1, 1);
            display.sizeCurve = AnimationCurve.Linear(0, 1, 1, 1);
            display.easeForScaleUp = iTween.EaseType.easeOutBack;
            display.easeForScaleDown = iTween.EaseType.easeInCubic;
            popup.SetActive(true);

            GameObject growth = MainScene.Inactive("GrowthLabels");
            GrowthStepFeedbackManager growthManager = growth.AddComponent<GrowthStepFeedbackManager>();
            growthManager.stepSizes = new[] { 3, 5, 8 };
            growthManager.defaultStepFeedbackPrefab = GrowthLabelPrefab();
            growth.SetActive(true);

            GameObject sparkles = MainScene.Inactive("Sparkles");
            CreateSparkles create = sparkles.AddComponent<CreateSparkles>();
            create.sparkleTemplate = SparklePrefab();
            create.potentialSparklePositions = new Transform[6];
            for (int i = 0; i < create.potentialSparklePositions.Length; i++) {
                create.potentialSparklePositions[i] = Child(sparkles, "SparklePosition" + i).transform;
                create.potentialSparklePositions[i].localPosition = new Vector3(i * 40 - 100, 200, 0);
            }
            create.numSparklesCurve = new AnimationCurve(new Keyframe(2, 1), new Keyframe(12, 6));
            create.maxDelay = 0.5f;
            create.minSparkleTime = 0.5f;
            create.maxSparkleTime = 1f;
            sparkles.SetActive(true);
        }

        static ParticleManager.ParticleData Particles(string name, bool onlyWholeGroup, int min, int max)
        {
            GameObject go = new GameObject(name);
            go.AddComponent<ParticleSystem>();
            go.AddComponent<ParticlesForClearCubes>();
            return new ParticleManager.ParticleData {
                particleSystem = go.GetComponent<ParticleSystem>(),
                takeGroupColour = true,
                minParticlesPerCube = min,
                maxParticlesPerCube = max,
                onlyWholeGroup = onlyWholeGroup
            };
        }

        static GrowthStepFeedback GrowthLabelPrefab()
        {
            GameObject prefab = EngineHost.NewPrefab("GrowthLabel");
            GrowthStepFeedback feedback = prefab.AddComponent<GrowthStepFeedback>();
            feedback.sizeLabel = Child(prefab, "GrowthLabelText").AddComponent<TextMesh>();
            feedback.doScale = true;
            feedback.doTranslate = true;
            feedback.offset = new Vector3(0, 5, 0);
            return feedback;
        }

        static UISprite SparklePrefab()
        {
            GameObject prefab = EngineHost.NewPrefab("Sparkle");
            UISprite sprite = prefab.AddComponent<UISprite>();
            sprite.spriteName = "sparkle";
            return sprite;
        }

        public static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.parent = parent.transform;
            return child;
        }
    }
}
