using System;
using LORROTECUtil;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The tutorial of the Main scene: the tutorial system with its steps and their fixed boards,
    /// the shared hand, the one-move hint of the grouping step, and the objects that change with the
    /// tutorial. A new player starts in it; `--tutorial-done` starts as a player who has done it.
    /// </summary>
    public static class TutorialScene
    {
        // Top row first; no two neighbours alike. Sliding row 1 one column right makes groups.
        static readonly string[] DragBoard = { "bgopr", "gopry", "opryb", "prybg", "rybgo", "ybgop", "rgbpo" };
        // Two unicorns that one slide of row 4 brings together.
        static readonly string[] HintBoard = { "bgopr", "gopry", "opuyb", "ugrbg", "rybgo", "ybgop", "rgbpo" };

        public static void Build(HostOptions options)
        {
            GameManager gameManager = GameManager.activeInstance;

            GameObject handPrefab = EngineHost.NewPrefab("TutorialHandPrefab");
            handPrefab.AddComponent<TutorialHand>();
            GameObject sharedHand = MainScene.Inactive("TutorialHand");
            sharedHand.AddComponent<TutorialHand>();
            // As a step is about to complete and its board clears, the hand double-taps the board.
            FudgeTutorialHandOnEvent fudge = sharedHand.AddComponent<FudgeTutorialHandOnEvent>();
            fudge.applyOnEvent = NotifyMeOnEvent.EventName.TUTESTEP_ON_ABOUT_TO_COMPLETE;
            fudge.objectToHandOver = GameManager.activeInstance.cubeContainer.gameObject;

            GameObject tutorial = MainScene.Inactive("TutorialSystem");
            TutorialSystem system = tutorial.AddComponent<TutorialSystem>();
            system.tutorialHandPrefab = handPrefab;
            system.tutorialQuipHandPrefab = handPrefab;
            gameManager.tutorialSystem = system;

            TutorialStep_HandyHint_Start drag = Step<TutorialStep_HandyHint_Start>(tutorial, "TutorialDrag", Board(DragBoard, 0, 1, 1, 1));
            drag.delayToNextTutorial = 0.5f;
            AnimateCubeContainer animate = drag.gameObject.AddComponent<AnimateCubeContainer>();
            animate.animIn = new AnimationClip { name = "BoardIn", length = 0.3f };
            animate.animOut = new AnimationClip { name = "BoardOut", length = 0.3f };
            TutorialStep_HandyHint_Grouping grouping = Step<TutorialStep_HandyHint_Grouping>(tutorial, "TutorialGrouping", Board(HintBoard, 2, 4, 0, 4));
            grouping.hintDelayInitial = 1;
            grouping.delayToNextTutorial = 0.5f;
            TutorialStep_EndRound endRound = Step<TutorialStep_EndRound>(tutorial, "TutorialEndRound", null);
            endRound.changeTimeUpText = "教程完成！";
            Step<TutorialStep_FirstPlay>(tutorial, "TutorialFirstPlay", Board(DragBoard, 0, 1, 1, 1));
            system.steps = tutorial.GetComponentsInChildren<TutorialStep>(true);
            if (options.tutorialDone) {
                // As a saved profile of a player who has done the tutorial would hold it.
                PlayerProfile profile = UserProfileManager.instance.currentUserProfile;
                profile.CompletedTutorial((int)system.tutorialType, system.steps.Length - 1);
                profile.Save();
            }

            GameObject resetBoard = MainScene.Inactive("TutorialBoardReset");
            ResetGameBoard reset = resetBoard.AddComponent<ResetGameBoard>();
            reset.resetBoardOn = ResetGameBoard.ResetBoardOn.TUTESTEP_BEGIN;
            reset.onceOnly = false;
            reset.resetGameBoardToSize = new Vector2(5, 7);

            GameObject settings = MainScene.Inactive("TutorialSettings");
            GameSettingsForTutorial forTutorial = settings.AddComponent<GameSettingsForTutorial>();
            forTutorial.tutorialSettingsToEnable = ClearFeedback.Child(settings, "TutorialOnly");
            forTutorial.normalSettingsToEnable = ClearFeedback.Child(settings, "NormalOnly");
            forTutorial.tutorialCubeWrapping = settings.AddComponent<CubeWrapper>();
            DisableDuringTutorial hideHud = settings.AddComponent<DisableDuringTutorial>();
            hideHud.listToDisable = new[] { GameObject.Find("HUD").GetComponent<UIPanel>() };
            // The HUD is off from the load, before the tutorial's first round starts.
            hideHud.disableAtLoad = true;
            // Its own object: it destroys its object once the player has dragged and cleared.
            GameObject inputFailSafe = MainScene.Inactive("InputFailSafe");
            InputFailSafe failSafe = inputFailSafe.AddComponent<InputFailSafe>();
            failSafe.tutorialHandPrefab = handPrefab.GetComponent<TutorialHand>();

            GameObject.Find("GameMode").AddComponent<TutorialGameInteraction>();
            GameObject.Find("TimeUpCaption").AddComponent<TutorialTimeUpLabel>();

            foreach (GameObject go in new[] { sharedHand, tutorial, resetBoard, settings, inputFailSafe }) {
                go.SetActive(true);
            }
        }

        /// <summary>
        /// A step as an inactive child of the tutorial system, with its fixed board when it has one.
        /// </summary>
        static T Step<T>(GameObject tutorial, string name, ScriptableBoard board) where T : TutorialStep
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            go.transform.parent = tutorial.transform;
            if (board != null) {
                TutorialFixedSpawning spawning = go.AddComponent<TutorialFixedSpawning>();
                spawning.fixedSpawning = ScriptableObject.CreateInstance<SSFixedSpawning>();
                spawning.fixedBoardDataList = new[] { board };
            }
            if (typeof(T) == typeof(TutorialStep_HandyHint_Grouping)) {
                // The step's own watcher gives the one-move hint while the step runs.
                go.tag = "TutorialAutoGrouping";
                go.AddComponent<HintWatcherHandyHint>().hintSystem = go.AddComponent<HintOneMoveGroup>();
            }
            return go.AddComponent<T>();
        }

        /// <summary>
        /// A fixed board from rows of colour letters, top row first, with the drag that solves it.
        /// </summary>
        static ScriptableBoard Board(string[] rows, int fromCol, int fromRow, int toCol, int toRow)
        {
            ScriptableBoard board = ScriptableObject.CreateInstance<ScriptableBoard>();
            board.rows = rows.Length;
            board.cols = rows[0].Length;
            board.colourArray = Array.ConvertAll(string.Concat(rows).ToCharArray(), Letter);
            board.hasKnownSolution = true;
            board.knownSolutionStart = new ColRow(fromCol, fromRow);
            board.knownSolutionEnd = new ColRow(toCol, toRow);
            return board;
        }

        static Colour Letter(char letter)
        {
            return Array.Find(ColourUtils.ALLColours, c => c.ToString()[0] == char.ToUpperInvariant(letter));
        }
    }
}
