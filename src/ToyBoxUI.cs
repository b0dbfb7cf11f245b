/*
 * Tracks one colour's toy progression and mission button, persisted in PlayerPrefs under keys that
 * combine the stored user-id string, a prefix and the colour name. Start finds this colour's
 * ToyBox, loads the level and toy count, and sets the fill, level text and button state. After
 * normal play, OnGameOver saves standard toy progress and unlocks the mission once the requirement
 * is met. After a mission of this colour, it checks the mission requirements, grants rewards,
 * advances the level and reports through missionResult. OnPlayMission configures GameManager for a
 * timed mission, and OnToyAdded reports progress through progressUpdated.
 */
using UnityEngine;
using System;

public class ToyBoxUI : MonoBehaviour
{
	private const string LEVEL_KEY = "level_";
	private const string TOY_COUNT_KEY = "toyCount_";
	/// <summary>
	/// The mission flag key also places the level between prefix and colour, e.g. id "u1", level 2,
	/// RED gives "u1mission_2RED".
	/// </summary>
	private const string MISSION_COMPLETE_KEY = "mission_";
	
	public GameObject block;
	
	public ToyBoxManager toyBoxManager;
	public Colour toyColour;
	
	public UIButton viewToysButton;
	public UIButton missionButton;
	
	/// <summary>
	/// Arguments are colour, success, the current count and the required count.
	/// </summary>
	public static Action<Colour, bool, int, int> missionResult;
	/// <summary>
	/// Note the order: required count first, then current count.
	/// </summary>
	public static Action<int, int> progressUpdated;

    public static Action<Colour> toyMissionStart;

	/// <summary>
	/// Indexed by the level before it advances, in the same order SetRewards takes them, e.g. level
	/// 0 grants one freeze and nothing else.
	/// </summary>
	public int[] freezeRewards = new int[]{1,0,0,0,1,1,1,1,2,2};
	public int[] whistleRewards = new int[]{0,1,0,0,1,1,1,1,2,2};
	public int[] rubixRewards = new int[]{0,0,1,0,1,1,1,1,2,2};
	public int[] heartRewards = new int[]{0,0,0,1,1,1,1,1,2,2};

	public UILabel levelLabel;
	public UISprite levelFill;

	private ToyBox toyBox;

	public static ToyBoxUI tbu;
	/// <summary>
	/// Standard toys needed to unlock each level's mission; its length is the number of levels
	/// OnGameOver still acts on.
	/// </summary>
	public int[] missionUnlockRequirement;
	public int[] missionCompleteColourRequirement;
	/// <summary>
	/// A zero colour requirement means progress is counted in total mission toys instead.
	/// </summary>
	public int[] missionCompleteToyRequirement;
	public static UIButton mm;
	public string[] missionMessages;
	public UILabel missionLabel;
	private UnityEngine.Color originalLabelColour;
	/// <summary>
	/// Publishes the button and the instance to the statics before any Start reads mm.
	/// </summary>
	private void Awake()
	{
		mm = missionButton;
		tbu = this;
	}
    private void Start()
    {
        UIEventListener.Get(mm.gameObject).onClick += OnPlayMission;
		// Saved so EnableMission can restore it after DisableMission greys the label.
		originalLabelColour = mm.GetComponentInChildren<UILabel>().color;
		
		TimeManager.OnGameOver += OnGameOver;
		
		foreach(ToyBox tempBox in toyBoxManager.toyBoxes)
		{
			if(tempBox.toyColour == toyColour)
			{
				toyBox = tempBox;
				break;
			}
		}

		int currentLevel = GetLevel();

		// missionMessages needs an entry for each stored level, including the level reached after
		// the last mission succeeds.
		missionLabel.text = missionMessages[currentLevel];
		toyBox.standardColourToysCompleted = PlayerPrefs.GetInt(PlayerPrefs.GetString("TencentUserID") + TOY_COUNT_KEY + toyColour.ToString(), 0);
		UpdateFilledSprite(currentLevel);
		UpdateMissionButton(currentLevel);

		OnGameOver();		// Force the update of the level text
		
		toyBox.onToyAdded = OnToyAdded;
    }

	private void OnDestroy()
	{
		TimeManager.OnGameOver -= OnGameOver;
	}

	private int GetLevel()
	{
		return PlayerPrefs.GetInt(PlayerPrefs.GetString("TencentUserID") + LEVEL_KEY + toyColour.ToString(), 0);
	}

	private void UpdateFilledSprite(int level)
	{
		// Past the last level the last requirement stands.
		float requiredAmount = missionUnlockRequirement[Mathf.Min(level, missionUnlockRequirement.Length - 1)];
		float currentAmount = toyBox.standardColourToysCompleted;
		
		// Float division, e.g. 3 of 5 required gives a fill of 0.6.
		levelFill.fillAmount = currentAmount / requiredAmount;
		
		levelLabel.text = (level + 1).ToString();
	}
	
	private void DisableMission()
	{
		mm.isEnabled = false;
		mm.GetComponent<Pulses>().enabled = false;
		mm.GetComponentInChildren<UILabel>().color = mm.disabledColor;
	}
	
	private void EnableMission()
	{
		mm.isEnabled = true;
		mm.GetComponent<Pulses>().enabled = true;
		mm.GetComponentInChildren<UILabel>().color = originalLabelColour;
	}

	private void OnViewToybox(object obj)
	{
		ShowBlock();
		PlayerPrefs.SetString("TiShi", "tiShi");
		toyBoxManager.Show(toyColour);
	}
	
	/// <summary>
	/// Shows the block only on the first call and records a key, so every later call hides it.
	/// </summary>
	public void ShowBlock()
	{
		if(PlayerPrefs.HasKey("Block_toy"))
		{

			block.SetActive(false);
		}
		else
		{
			block.SetActive(true);
			PlayerPrefs.SetString("Block_toy", "toyBlock");
		}
	}
	
	public void OnGameOver()
	{
		var level = GetLevel();

		// Acts only outside tutorials and while levels remain; the level label is left untouched
		// otherwise.
		if(!GameManager.activeInstance.IsTutorialRunning() && !GameManager.activeInstance.IsTutorialRunningOrJustFinished() && level < missionUnlockRequirement.Length)
		{
			if(GameManager.activeInstance.missionColour == Colour.INVALID)	// This is not a mission screen. Allow the next level to be unlocked.
			{
				// Once this level's mission is unlocked, later standard play no longer changes the
				// saved count.
				if(!IsMissionEnabled(level))
				{
					if(toyBox.standardColourToysCompleted >= missionUnlockRequirement[level])
					{
						toyBox.standardColourToysCompleted = missionUnlockRequirement[level];	// Force it to be at max, as a long as the required colour was collect. This means that you can get over the threshold but still not get to enter the mission.
						PlayerPrefs.SetInt(PlayerPrefs.GetString("TencentUserID") + TOY_COUNT_KEY + toyColour.ToString(), missionUnlockRequirement[level]);
					
					    PlayerPrefs.SetInt(PlayerPrefs.GetString("TencentUserID") + MISSION_COMPLETE_KEY + level + toyColour.ToString(), 1);
					    UpdateMissionButton(level);
				    }
					else
					{
	                    PlayerPrefs.SetInt(PlayerPrefs.GetString("TencentUserID") + TOY_COUNT_KEY + toyColour.ToString(), toyBox.standardColourToysCompleted);
					}
					UpdateFilledSprite(level);
				}
			}
			else if(GameManager.activeInstance.missionColour == toyColour)
			{
				// Mission check
				int missionRequirement = missionCompleteColourRequirement[level];
				int missionCurrent = toyBox.missionColourToysCompleted;
				// Chooses which count is reported; e.g. colour requirement 0 with toy requirement
				// 8 reports total toys against 8.
				if(missionCompleteColourRequirement[level] == 0)
				{
					missionRequirement = missionCompleteToyRequirement[level];
					missionCurrent = toyBox.missionToysCompleted;
				}
				
				// Both conditions must hold, and a requirement of 0 is always met.
				if(toyBox.missionColourToysCompleted >= missionCompleteColourRequirement[level] && toyBox.missionToysCompleted >= missionCompleteToyRequirement[level])
				{
					RewardsManager.activeInstance.SetRewards(freezeRewards[level],whistleRewards[level],rubixRewards[level],heartRewards[level]);

					level++;

					PlayerPrefs.SetInt(PlayerPrefs.GetString("TencentUserID") + LEVEL_KEY + toyColour.ToString(), level);
					
					// The count starts again from zero, and the new level's unlock flag is unset,
					// so UpdateMissionButton disables the button.
					PlayerPrefs.SetInt(PlayerPrefs.GetString("TencentUserID") + TOY_COUNT_KEY + toyColour.ToString(), 0);
					
					missionLabel.text = missionMessages[level];
					
					toyBox.standardColourToysCompleted = 0;
					UpdateMissionButton(level);
					UpdateFilledSprite(level);
					
					if(missionResult != null)
					{
						missionResult(toyColour, true, missionCurrent, missionRequirement);
					}
				}
				else
				{
					if(missionResult != null)
					{
						missionResult(toyColour, false, missionCurrent, missionRequirement);
					}
				}
			}

			// Shown 1-based; after a successful mission this is already the new level.
			levelLabel.text = ( level + 1 ).ToString();
		}
	}
	
	private bool IsMissionEnabled(int level)
	{
		return PlayerPrefs.GetInt(PlayerPrefs.GetString("TencentUserID") + MISSION_COMPLETE_KEY + level + toyColour.ToString(), 0) == 1;
	}
	
	private void UpdateMissionButton(int level)
	{
		if(IsMissionEnabled(level))
		{
			EnableMission();
		}
		else
		{
			DisableMission();
		}
	}
	
	private void OnPlayMission(object obj)
	{
		// Zeroed so the mission counts only toys collected from this point on.
		toyBox.missionColourToysCompleted = 0;
		toyBox.missionToysCompleted = 0;

		MenuManager.activeInstance.ScreenComplete(Screens.ScoreScreen);
		GameManager.activeInstance.missionColour = toyColour;
		GameManager.activeInstance.timeManager.useMoves = false;
		GameManager.activeInstance.timeManager.useTimer = true;

		if (ScoreScreen.OnPlayButtonClicked != null) {
			ScoreScreen.OnPlayButtonClicked();
		}
		// missionColour now matches, so this pushes the initial progress, e.g. 0/8, to TimeBar.
		OnToyAdded();

        if (toyMissionStart != null)
        {
            var missionPlayColour = toyColour;
            // A non-zero toy requirement sends UNICORN, which TimeBar shows with its generic toys
            // text instead of a coloured head.
            if (missionCompleteToyRequirement[GetLevel()] != 0)
                missionPlayColour = Colour.UNICORN;

            toyMissionStart(missionPlayColour);
        }
	}

	private void OnToyAdded()
	{
		// Only the box whose colour matches the running mission reports progress.
		if(GameManager.activeInstance.missionColour == toyColour)
		{
			int currentLevel = GetLevel();
			
			int missionRequirement = missionCompleteColourRequirement[currentLevel];
			int missionCurrent = toyBox.missionColourToysCompleted;
			if(missionCompleteColourRequirement[currentLevel] == 0)
			{
				missionRequirement = missionCompleteToyRequirement[currentLevel];
				missionCurrent = toyBox.missionToysCompleted;
			}
			
			
			
			if(progressUpdated != null)
			{
				progressUpdated(missionRequirement, missionCurrent);
			}
		}
	}
}
