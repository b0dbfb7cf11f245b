/*
 * Adapts many static game events to one parameterless callback. StartListening picks the event
 * from the enum and subscribes a handler that drops the event's argument and calls the stored
 * callback. It also records the enum so StopListening can remove that same handler later. Each
 * instance holds one callback and one event at a time, so the owner calls StopListening before
 * subscribing again. IMMEDIATELY subscribes to nothing and calls back at once instead.
 */
using UnityEngine;

public class NotifyMeOnEvent
	{
		/// <summary>
		/// Unity saves enum fields by integer value, so explicit numbers keep saved choices stable.
		/// Implicit members count on from the last explicit one: ABOUT_TO_CLEAR_CUBES = 7 makes
		/// ON_CUBES_CLEARED 8, and TUTORIALS_BEGINNING = 13 makes IMMEDIATELY 15. Adding a member
		/// without a value can shift the ones after it and change what saved components listen for.
		/// Values must also stay distinct, since the switches below cannot hold two cases with the
		/// same value.
		/// </summary>
		public enum EventName
        {
			BEFORE_START_GAME, ON_START_GAME, ON_RESTART_GAME, ON_TIME_RUNS_OUT, ON_PRE_GAME_OVER, ON_GAME_OVER, ON_AFTER_GAME_KILL_CUBES, ON_GAME_QUIT = 60
            , ABOUT_TO_CLEAR_CUBES = 7, ON_CUBES_CLEARED
            , ITEM_PURCHASED, CANT_AFFORD_ITEM
			, TUTESTEP_BEGIN, TUTESTEP_COMPLETED, TUTESTEP_ON_ABOUT_TO_COMPLETE = 120, TUTORIALS_BEGINNING = 13, TUTORIALS_COMPLETE
			, IMMEDIATELY
			, ON_GAME_DID_BECOME_PAUSED = 17, ON_GAME_DID_RESUME_FROM_PAUSED
			, ON_CURRENCY_PURCHASED
			, ON_TOUCH_BEGAN, ON_TOUCH_RELEASED
    	}
		

		/// <summary>
		/// Every listener must have this signature; no event data is passed on.
		/// </summary>
		public delegate void Notify();
		/// <summary>
		/// Only the latest callback is kept; a second StartListening replaces it.
		/// </summary>
		Notify callback;
		/// <summary>
		/// Records which event StartListening subscribed to, so StopListening knows which handler
		/// to remove. Until set, it holds the enum's zero value, BEFORE_START_GAME.
		/// </summary>
		EventName eventNameToCancel;

		public NotifyMeOnEvent()
		{

		}
		/// <summary>
		/// Stores the callback and event name before subscribing, which IMMEDIATELY needs because
		/// it calls back right away. Pair each call with StopListening: a second call overwrites
		/// the stored name, so only the newer subscription can then be removed.
		/// </summary>
		public void StartListening( EventName eventName, Notify functionToNotify )
        {
			callback = functionToNotify;
			eventNameToCancel = eventName;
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
			case EventName.ON_GAME_QUIT:
				TimeManager.OnGameQuit += HandleVoidFunc;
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
			case EventName.TUTESTEP_ON_ABOUT_TO_COMPLETE:
				TutorialStep.OnAboutToComplete += HandleTutorialStepFunc;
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
			// Nothing is subscribed, so the callback runs during this call. For the components
			// here, that means every time they are enabled.
			case EventName.IMMEDIATELY:
				callback();
				break;
			case EventName.ON_GAME_DID_BECOME_PAUSED:
				PauseMenuManager.OnGameDidBecomePaused += HandleVoidFunc;
                break;
			case EventName.ON_GAME_DID_RESUME_FROM_PAUSED:
				PauseMenuManager.OnGameDidResumeFromPause += HandleVoidFunc;
                break;
			case EventName.ON_CURRENCY_PURCHASED:
				PurchaseCurrencyIAP.OnCurrencyPurchased += HandleVirtualCurrency;
				break;
			case EventName.ON_TOUCH_BEGAN:
				TouchInput.OnTouchBegan += HandleCubeInteraction;
				break;
			case EventName.ON_TOUCH_RELEASED:
				TouchInput.OnTouchReleased += HandleCubeInteraction;
				break;
            // Values without a case subscribe nothing, and the callback never fires.
            default:
                break;
            }
		}

	/// <summary>
	/// Each Handle method matches one event's signature and discards its argument, so every event
	/// source reaches the same parameterless callback.
	/// </summary>
	void HandleVirtualCurrency (PurchasableItem obj)
	{
		callback ();
	}

	void HandleOnAllTutorialsComplete (TutorialSystem system)
	{
		callback();
	}

        /// <summary>
        /// Shared by every argument-less event here. One instance uses it for a single event, so
        /// the stored callback is never ambiguous.
        /// </summary>
        void HandleVoidFunc()
        {
      
          callback();
        }

        void HandleCubesClearedFunc(CubesCleared cleared)
        {
            callback();
        }

        void HandleShopItemFunc(ShopItem item)
        {
			
          callback();
        }

        void HandleTutorialStepFunc(TutorialStep step)
        {
          callback();
        }

		void HandleCubeInteraction(CubeInteraction interaction)
		{
			callback();
		}

        /// <summary>
        /// Removes the handler for the event recorded by the last StartListening. Using -= with a
        /// method group matches both this instance and the method, so other instances'
        /// subscriptions to the same static event stay intact.
        /// </summary>
        public void StopListening()
        {


            // IMMEDIATELY falls to default here because it never subscribed to anything.
            switch (eventNameToCancel)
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
				case EventName.ON_GAME_QUIT:
					TimeManager.OnGameQuit -= HandleVoidFunc;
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
				case EventName.TUTESTEP_ON_ABOUT_TO_COMPLETE:
					TutorialStep.OnAboutToComplete -= HandleTutorialStepFunc;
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
				case EventName.ON_GAME_DID_BECOME_PAUSED:
					PauseMenuManager.OnGameDidBecomePaused -= HandleVoidFunc;
                	break;
				case EventName.ON_GAME_DID_RESUME_FROM_PAUSED:
					PauseMenuManager.OnGameDidResumeFromPause -= HandleVoidFunc;
                	break;
				case EventName.ON_CURRENCY_PURCHASED:
					PurchaseCurrencyIAP.OnCurrencyPurchased -= HandleVirtualCurrency;
					break;
				case EventName.ON_TOUCH_BEGAN:
					TouchInput.OnTouchBegan -= HandleCubeInteraction;
					break;
				case EventName.ON_TOUCH_RELEASED:
					TouchInput.OnTouchReleased -= HandleCubeInteraction;
					break;
                default:
                    break;
            }
        }

	}
