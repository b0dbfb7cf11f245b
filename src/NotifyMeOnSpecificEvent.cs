/*
 * An inspector-configured event adapter. eventName is chosen in the inspector, StartListening
 * subscribes to that static event, and the handlers forward to the stored callback only when the
 * event passes the optional filters. specificClearedColour, specificShopItem and
 * specificTutorialStep narrow cube-clear, shop and tutorial-step events; left at INVALID or null,
 * they let every event through. StopListening reads eventName again, so it must not change while
 * listening.
 */
using System;
using UnityEngine;
using System.Linq;

[System.Serializable]
public class NotifyMeOnSpecificEvent
	{
		/// <summary>
		/// Values are grouped in steps of ten and saved by number, so new members need unused
		/// explicit values to keep existing components on the same event. For example,
		/// ON_START_GAME follows BEFORE_START_GAME = 10 and is 11.
		/// </summary>
		public enum EventName
        {
			BEFORE_START_GAME = 10, ON_START_GAME, ON_RESTART_GAME, ON_TIME_RUNS_OUT, ON_PRE_GAME_OVER, ON_GAME_OVER, ON_AFTER_GAME_KILL_CUBES,
             ABOUT_TO_CLEAR_CUBES = 30, ON_CUBES_CLEARED,
            ITEM_PURCHASED = 40, CANT_AFFORD_ITEM,
			TUTESTEP_BEGIN = 50, TUTESTEP_COMPLETED, TUTORIALS_BEGINNING, TUTORIALS_COMPLETE,
			ON_PLAY_BUTTON_CLICKED = 70
    	}

        public delegate void Notify();
		/// <summary>
		/// A serialized choice, read by both StartListening and StopListening.
		/// </summary>
		public EventName eventName;
		Notify callback;
		public TutorialStep specificTutorialStep;
		public ShopItem specificShopItem;
		/// <summary>
		/// INVALID turns off the colour filter and is the starting value for new instances.
		/// </summary>
		public Colour specificClearedColour = Colour.INVALID;
		
		/// <summary>
		/// Overwrites any earlier callback, so one instance notifies a single listener. Values with
		/// no case subscribe nothing, and the callback never runs.
		/// </summary>
		public void StartListening( Notify functionToNotify )
        {
			callback = functionToNotify;
            switch (eventName)
            {
			case EventName.BEFORE_START_GAME:
				TimeManager.BeforeStartGame+=HandleVoidFunc;
				break;
            case EventName.ON_START_GAME:
                TimeManager.OnStartGame += HandleVoidFunc;
                break;
            case EventName.ON_RESTART_GAME:
                TimeManager.OnRestartGame += HandleVoidFunc;
                break;
            case EventName.ON_TIME_RUNS_OUT:
                TimeManager.OnTimeRunsOut += HandleVoidFunc;
                break;
			case EventName.ON_PRE_GAME_OVER:
				TimeManager.OnPreGameOver += HandleVoidFunc;
                break;
			case EventName.ON_GAME_OVER:
				TimeManager.OnGameOver += HandleVoidFunc;
                break;
			case EventName.ON_AFTER_GAME_KILL_CUBES:
				TimeManager.OnAfterGameKillCubes += HandleVoidFunc;
                break;
			case EventName.ABOUT_TO_CLEAR_CUBES:
                GroupActivationHandler.OnGroupWillBeFinalised += HandleCubesClearedFunc;
                break;
            case EventName.ON_CUBES_CLEARED:
                GroupActivationHandler.OnAfterGroupFinalised += HandleCubesClearedFunc;
                break;
			case EventName.ITEM_PURCHASED:
				ShopItem.ItemPurchased += HandleShopItemFunc;
                break;
			case EventName.CANT_AFFORD_ITEM:
				ShopItem.CantAffordItem += HandleShopItemFunc;
                break;
			case EventName.TUTESTEP_BEGIN:
				TutorialStep.OnBegin += HandleTutorialStepFunc;
                break;
			case EventName.TUTESTEP_COMPLETED:
				TutorialStep.OnComplete += HandleTutorialStepFunc;
                break;
			case EventName.TUTORIALS_BEGINNING:
				TutorialSystem.BeginningTutorials += HandleVoidFunc;
                break;
			case EventName.TUTORIALS_COMPLETE:
				TutorialSystem.OnAllTutorialsComplete += HandleOnAllTutorialsComplete;
				break;
			// ON_PLAY_BUTTON_CLICKED has no counterpart in NotifyMeOnEvent.EventName, whose
			// members and numbers differ from these.
			case EventName.ON_PLAY_BUTTON_CLICKED:
				ScoreScreen.OnPlayButtonClicked += HandleVoidFunc;
				break;
            default:
                break;
            }
		}

		void HandleOnAllTutorialsComplete (TutorialSystem system)
		{
			callback();
		}

        /// <summary>
        /// Used for every argument-less event; the callback fires without any filter.
        /// </summary>
        void HandleVoidFunc()
        {
      
          callback();
        }

        void HandleCubesClearedFunc(CubesCleared cleared)
        {
			// Passes when no colour filter is set, or when the cleared group's colour equals the
			// filter.
			if(specificClearedColour == Colour.INVALID || cleared.colour == specificClearedColour){
            	callback();
			}
        }

        void HandleShopItemFunc(ShopItem item)
        {
			// Compares with ==, so only the configured item passes; null accepts every item.
			if(specificShopItem == null || specificShopItem == item){
          		callback();
			}
        }

        void HandleTutorialStepFunc(TutorialStep step)
        {
			// Matches by name substring with string.Contains, which is ordinal and case-sensitive.
			// A filter step named "Intro" accepts steps named "Intro" and "Intro2", but not
			// "intro".
			if(specificTutorialStep == null || step.name.Contains(specificTutorialStep.name)){
          		callback();
			}
        }

        /// <summary>
        /// Removes this instance's handler for the current eventName. Because -= matches both the
        /// method and the instance, other listeners on the same static event stay subscribed.
        /// </summary>
        public void StopListening()
        {
            switch (eventName)
            {
				case EventName.BEFORE_START_GAME:
					TimeManager.BeforeStartGame-=HandleVoidFunc;
					break;
                case EventName.ON_START_GAME:
                    TimeManager.OnStartGame -= HandleVoidFunc;
                    break;
                case EventName.ON_RESTART_GAME:
                    TimeManager.OnRestartGame -= HandleVoidFunc;
                    break;
				case EventName.ON_TIME_RUNS_OUT:
					TimeManager.OnTimeRunsOut -= HandleVoidFunc;
                	break;
				case EventName.ON_PRE_GAME_OVER:
					TimeManager.OnPreGameOver -= HandleVoidFunc;
                	break;
				case EventName.ON_GAME_OVER:
					TimeManager.OnGameOver -= HandleVoidFunc;
                	break;
				case EventName.ON_AFTER_GAME_KILL_CUBES:
					TimeManager.OnAfterGameKillCubes -= HandleVoidFunc;
                	break;
				case EventName.ABOUT_TO_CLEAR_CUBES:
                    GroupActivationHandler.OnGroupWillBeFinalised -= HandleCubesClearedFunc;
                    break;
               	case EventName.ON_CUBES_CLEARED:
                    GroupActivationHandler.OnAfterGroupFinalised -= HandleCubesClearedFunc;
                    break;
				case EventName.ITEM_PURCHASED:
					ShopItem.ItemPurchased -= HandleShopItemFunc;
                	break;
				case EventName.CANT_AFFORD_ITEM:
					ShopItem.CantAffordItem -= HandleShopItemFunc;
                	break;
				case EventName.TUTESTEP_BEGIN:
					TutorialStep.OnBegin -= HandleTutorialStepFunc;
                	break;
				case EventName.TUTESTEP_COMPLETED:
					TutorialStep.OnComplete -= HandleTutorialStepFunc;
                	break;
				case EventName.TUTORIALS_BEGINNING:
					TutorialSystem.BeginningTutorials -= HandleVoidFunc;
                	break;
				case EventName.TUTORIALS_COMPLETE:
					TutorialSystem.OnAllTutorialsComplete -= HandleOnAllTutorialsComplete;
				break;
				case EventName.ON_PLAY_BUTTON_CLICKED:
					ScoreScreen.OnPlayButtonClicked -= HandleVoidFunc;
					break;
                default:
                    break;
            }
        }
	}
