using UnityEngine;

namespace Host
{
    /// <summary>
    /// The Main scene's round HUD: the moves bar, the time-up caption, the tip, the panels shown
    /// during play and near the end, the game UI that slides and scales between rounds, the music,
    /// the bonus time per clear, and the optional limited-clears and limited-moves modes, which take
    /// the bonus time's place.
    /// </summary>
    public static class RoundScene
    {
        public static void Build(HostOptions options)
        {
            TimeManager timeManager = GameManager.activeInstance.timeManager;
            if (options.moves > 0) {
                timeManager.useTimer = false;
                timeManager.useMoves = true;
                timeManager.maxMoves = options.moves;
            }

            GameObject hud = MainScene.Inactive("HUD");
            hud.AddComponent<UIPanel>();
            hud.AddComponent<EnablePanelDuringGame>();
            hud.AddComponent<ColourController>();
            hud.AddComponent<AudioSource>();
            hud.AddComponent<AudioRestartsOnStartGame>();

            if (options.moves > 0) {
                GameObject movesBar = ClearFeedback.Child(hud, "MovesBar");
                ProgressBar bar = movesBar.AddComponent<ProgressBar>();
                bar.positive = ClearFeedback.Child(movesBar, "MovesBarFill");
                bar.negative = ClearFeedback.Child(movesBar, "MovesBarEmpty");
                bar.outline = ClearFeedback.Child(movesBar, "MovesBarOutline");
                MovesCountDown moves = movesBar.AddComponent<MovesCountDown>();
                moves.movesInWorld = ClearFeedback.Child(movesBar, "MovesLabel").AddComponent<UILabel>();
                moves.timeBarSprite = bar.positive.AddComponent<UISprite>();
            }

            GameObject timeUp = MainScene.Inactive("TimeUpCaption");
            timeUp.AddComponent<UILabel>();
            timeUp.AddComponent<TimeUpText>();

            GameObject hurry = MainScene.Inactive("HurryPanel");
            hurry.AddComponent<UIPanel>().enabled = false;
            hurry.AddComponent<EnablePanelWithTimeRemaining>();
            ClearFeedback.Child(hurry, "HurryLabel").AddComponent<UILabel>().text = "快点！";

            GameObject tip = MainScene.Inactive("Tip");
            TipText tipText = tip.AddComponent<TipText>();
            tipText.tipLabel = ClearFeedback.Child(tip, "TipLabel").AddComponent<UILabel>();
            tipText.tipLabel.text = "把同色的方块拖到一起！";

            GameObject gameUi = MainScene.Inactive("GameUI");
            gameUi.AddComponent<ScaleOnEndGame>();
            TranslateOnEndGame slide = gameUi.AddComponent<TranslateOnEndGame>();
            slide.gamePosition = Vector3.zero;
            slide.gameOverPosition = new Vector3(0, -400, 0);

            GameObject intro = MainScene.Inactive("IntroBanner");
            TranslateOnStart introSlide = intro.AddComponent<TranslateOnStart>();
            introSlide.translationDelta = new Vector3(0, 300, 0);

            GameObject scoreBanner = MainScene.Inactive("ScoreBanner");
            scoreBanner.AddComponent<AppearOnStartGame>();

            GameObject boardPanel = MainScene.Inactive("BoardPanel");
            UICubeContainerAnchor anchor = boardPanel.AddComponent<UICubeContainerAnchor>();
            anchor.cubeContainer = GameManager.activeInstance.cubeContainer;
            anchor.camera = Camera.main;

            GameObject rules = MainScene.Inactive("RoundRules");
            if (options.limitedClears == 0 && options.limitedMoves == 0) {
                BonusTimePerClear bonusTime = rules.AddComponent<BonusTimePerClear>();
                bonusTime.timeAddedPerClear = AnimationCurve.Linear(2, 0.5f, 10, 4.5f);
            }
            if (options.limitedClears > 0) {
                rules.AddComponent<LimitedClears>().limit = options.limitedClears;
            }
            if (options.limitedMoves > 0) {
                rules.AddComponent<LimitedMoves>().limit = options.limitedMoves;
            }

            foreach (GameObject go in new[] { hud, timeUp, hurry, tip, gameUi, intro, scoreBanner, boardPanel, rules }) {
                go.SetActive(true);
            }
        }
    }
}
