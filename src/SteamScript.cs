/*
 * Connects the game to Steam stats and achievements. OnEnable registers the callbacks and
 * publishes this script and the user ID on GameManager. Update keeps asking for the current stats
 * until Steam accepts the request, then waits for OnUserStatsReceived to set statsValid and load
 * the achieved flags and five counters. After that, Update unlocks the luck and curse achievements
 * from GameManager state. Any UnlockAchievement call raises storeStats, so the counters and
 * achievements are written back on the next frame and retried until StoreStats succeeds.
 */
using UnityEngine;
using Steamworks;

public class SteamScript : MonoBehaviour {

	private CGameID gameID;
	/// <summary>
	/// Set once RequestCurrentStats has returned true, so the request is not repeated.
	/// </summary>
	private bool requestedStats;
	/// <summary>
	/// Gates every check in Update until Steam has answered with a successful stats callback.
	/// </summary>
	private bool statsValid;
	/// <summary>
	/// Raised by UnlockAchievement and kept set while StoreStats fails.
	/// </summary>
	private bool storeStats;
	/// <summary>
	/// The callback handles are held in fields so they stay referenced for as long as this script
	/// lives.
	/// </summary>
	private Callback<UserStatsReceived_t> userStatsReceived;
	private Callback<UserStatsStored_t> userStatsStored;
	private Callback<UserAchievementStored_t> userAchievementStored;
	private Callback<GameOverlayActivated_t> overlayActivated;
 
	/// <summary>
	/// Values follow declaration order from 0, and the achievements array lists them in the same
	/// order, so an array index equals the enum value. ShiftySallamot relies on index 24 being
	/// ACH_SHIFTY.
	/// </summary>
	public enum Achievement : int {
		ACH_GET_CURSED,
		ACH_TEST,
		ACH_FIRST_DAY,
		ACH_FIRST_WEEK,
		ACH_VYORBA,
		ACH_RHIANDE,
		ACH_MAZE,
		ACH_ADVENTURER,
		ACH_END,
		ACH_TRADING_CARDS,
		INCINERATE_100,
		ACH_LUCK_100,
		ACH_LUCK_500,
		ACH_LUCK_666,
		ACH_LUCK_NEG100,
		ACH_LOSE_200MC,
		ACH_GAIN_200MC,
		ACH_POOR,
		ACH_VOM_BURN,
		ACH_DAILY,
		ACH_GROUND_FOOD,
		ACH_FESTIVAL,
		ACH_SELL_50MC,
		ACH_MUGGED,
		ACH_SHIFTY,
		ACH_SWATCH_COMMON,
		ACH_SWATCH_NORMAL,
		ACH_SWATCH_RARE,
		ACH_SWATCH_MYTHIC,
		ACH_WINDOWSHOP,
		ACH_DIRT_FRIEND,
		ACH_STAY_INSIDE,
		ACH_EVERY_GODDESS,
		ACH_WEED,
		ACH_BURN_MONEY,
		ACH_PARKOUR,
		ACH_POISON,
		ACH_EXPLORE,
		ACH_MERCHANT_CHEAP,
		ACH_MERCHANT_MED,
		ACH_MERCHANT_EXP,
		ACH_MERCHANT_RAND,
		ACH_MERCHANT_LOSE,
		ACH_GEMS
	};
 
	/// <summary>
	/// These names and descriptions are only defaults. OnUserStatsReceived replaces them with
	/// Steam's display strings for each achievement it can read.
	/// </summary>
	public Achievement_t[] achievements = new Achievement_t[] {
		new Achievement_t(Achievement.ACH_GET_CURSED, "Bwah!", "get cursed"),
		new Achievement_t(Achievement.ACH_TEST, "Delicious!", "buy a river weavil"),
		new Achievement_t(Achievement.ACH_FIRST_DAY, "Long Day No Pay", "complete one day"),
		new Achievement_t(Achievement.ACH_FIRST_WEEK, "9 Days a Week", "complete one week"),
		new Achievement_t(Achievement.ACH_VYORBA, "Gross", "get the first tablet piece"),
		new Achievement_t(Achievement.ACH_RHIANDE, "Devotee", "get a tablet piece from Rhiande"),
		new Achievement_t(Achievement.ACH_MAZE, "Not in the Job Description", "return to the sewerdungeon"),
		new Achievement_t(Achievement.ACH_ADVENTURER, "Strangely Quiet", "transfer the skull curse"),
		new Achievement_t(Achievement.ACH_END, "Dear Diary", "finish the game"),
        new Achievement_t(Achievement.ACH_TRADING_CARDS, "Booster Pack", "collect every trading card"),
        new Achievement_t(Achievement.INCINERATE_100, "THANK YOU FOR YOUR OBEDIENCE", "incinerate 100 items"),
        new Achievement_t(Achievement.ACH_LUCK_100, "Charmed", "get your luck index over 100"),
        new Achievement_t(Achievement.ACH_LUCK_500, "Goddess", "get your luck index over 500"),
        new Achievement_t(Achievement.ACH_LUCK_666, "Doing Something Right", "get your luck index below -666"),
        new Achievement_t(Achievement.ACH_LUCK_NEG100, "Tough Luck", "get your luck index below -100"),
		new Achievement_t(Achievement.ACH_LOSE_200MC, "Making Ends Meet", "lose 200 MC in one day"),
        new Achievement_t(Achievement.ACH_GAIN_200MC, "Rags to Riches", "gain 200 MC in one day"),
		new Achievement_t(Achievement.ACH_POOR, "Rags to Worse Rags", "start the day poor, end it poorer"),
		new Achievement_t(Achievement.ACH_VOM_BURN, "Sick Burn", "incinerate 50 pools of vomit"),
		new Achievement_t(Achievement.ACH_DAILY, "Daily Ritual", "play 10+ minutes every (real-world) day, 9 days in a row"),
		new Achievement_t(Achievement.ACH_GROUND_FOOD, "5 Second Rule", "eat an item off the ground"),
		new Achievement_t(Achievement.ACH_FESTIVAL, "Party Animal", "stay out late on Theday"),
		new Achievement_t(Achievement.ACH_SELL_50MC, "Scavenger", "sell an item for more than 50 credits"),
		new Achievement_t(Achievement.ACH_MUGGED, "Your Money, My Lunch", "get mugged 3x in one day"),
		new Achievement_t(Achievement.ACH_SHIFTY, "Black Market", "trade with Shifty Sallamot"),
		new Achievement_t(Achievement.ACH_SWATCH_COMMON, "Apprentice", "sell a common spellswatch"),
		new Achievement_t(Achievement.ACH_SWATCH_NORMAL, "Spellcrafter", "sell an uncommon spellswatch"),
		new Achievement_t(Achievement.ACH_SWATCH_RARE, "Necromancer", "sell a rare spellswatch"),
		new Achievement_t(Achievement.ACH_SWATCH_MYTHIC, "Woah, where did you find that??", "sell a mythic spellswatch"),
		new Achievement_t(Achievement.ACH_WINDOWSHOP, "Windowshopper", "peruse the market's wares"),
		new Achievement_t(Achievement.ACH_DIRT_FRIEND, "Romanceable", "feed 5 dirt to dirt girl"),
		new Achievement_t(Achievement.ACH_STAY_INSIDE, "Overachiever", "stay inside all day"),
		new Achievement_t(Achievement.ACH_EVERY_GODDESS, "Pilgrim", "worship every goddess in the same day"),
		new Achievement_t(Achievement.ACH_WEED, "Supernova", "dank...."),
		new Achievement_t(Achievement.ACH_BURN_MONEY, "Spendthrift", "incinerate one of each tier-one currency"),
		new Achievement_t(Achievement.ACH_PARKOUR, "Off Limits", "parkour out of the map"),
		new Achievement_t(Achievement.ACH_POISON, "Good Decisions", "drink poison"),
		new Achievement_t(Achievement.ACH_EXPLORE, "Every Nook & Cranny", "explore every area"),
		new Achievement_t(Achievement.ACH_MERCHANT_CHEAP, "Instant Gratification", " "),
		new Achievement_t(Achievement.ACH_MERCHANT_MED, "Cheater", " "),
		new Achievement_t(Achievement.ACH_MERCHANT_EXP, "Totally Worth It", " "),
		new Achievement_t(Achievement.ACH_MERCHANT_RAND, "Buy One Get One Free", "get a random achievement from the merchant"),
		new Achievement_t(Achievement.ACH_MERCHANT_LOSE, "Sucks to Suck", "lose all your achievements"),
		new Achievement_t(Achievement.ACH_GEMS, "Something Happened", "collect enough blue gems")
	};
	
	/// <summary>
	/// Does nothing when Steam is not initialized, so this script does not set GameManager's
	/// steamSc in that case.
	/// </summary>
	private void OnEnable() {
		if(SteamManager.Initialized) {
			overlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
			gameID = new CGameID(SteamUtils.GetAppID());
			userStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
			userStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
			userAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);
			requestedStats = false;
			statsValid = false;
			UnitySingletonPersistent<GameManager>.Instance.steamSc = this;
			UnitySingletonPersistent<GameManager>.Instance.steamUser = SteamUser.GetSteamID().m_SteamID;
		}
	}
	
	private void OnGameOverlayActivated(GameOverlayActivated_t pCallback) {
		// Opening the overlay pauses the game; closing it does not unpause.
		if(pCallback.m_bActive != 0) {
			Debug.Log("Steam Overlay has been activated");
			UnitySingletonPersistent<GameManager>.Instance.paused = true;
		} else {
			Debug.Log("Steam Overlay has been closed");
		}
	}

	void Update () {
		if(!SteamManager.Initialized) {
			return;
		}
		// A false return leaves requestedStats false, so the request is retried on the next frame.
		if(!requestedStats) {
			bool isValid = SteamUserStats.RequestCurrentStats();
			requestedStats = isValid;
		}
		if(!statsValid) {
			return;
		}
		// Only five achievements are tested here. The rest are unlocked through direct
		// UnlockAchievement calls, as ShiftySallamot does.
		foreach(Achievement_t achievement in achievements) {
			if(achievement.m_bAchieved) {
				continue;
			}
			switch(achievement.m_eAchievementID) {
				case Achievement.ACH_GET_CURSED:
					if(!UnitySingletonPersistent<GameManager>.Instance.intro) {
						UnlockAchievement(achievement);
					}
				break;
				case Achievement.ACH_LUCK_100:
					// Thresholds are strict, so a luck of exactly 100 does not unlock. A luck of
					// -700 meets both negative checks and unlocks both in the same pass.
					if(UnitySingletonPersistent<GameManager>.Instance.luck > 100) {
						UnlockAchievement(achievement);
					}
				break;
				case Achievement.ACH_LUCK_500:
					if(UnitySingletonPersistent<GameManager>.Instance.luck > 500) {
						UnlockAchievement(achievement);
					}
				break;
				case Achievement.ACH_LUCK_666:
					if(UnitySingletonPersistent<GameManager>.Instance.luck < -666) {
						UnlockAchievement(achievement);
					}
				break;
				case Achievement.ACH_LUCK_NEG100:
					if(UnitySingletonPersistent<GameManager>.Instance.luck < -100) {
						UnlockAchievement(achievement);
					}
				break;
			}
		}
		// Stats are pushed only after an unlock has set storeStats. A failed StoreStats leaves the
		// flag set, so the write is retried next frame.
		if(storeStats) {
			SteamUserStats.SetStat("TrashBurned", UnitySingletonPersistent<GameManager>.Instance.trashBurnedTotal);
			SteamUserStats.SetStat("DaysCompleted", UnitySingletonPersistent<GameManager>.Instance.daysCompleted);
			SteamUserStats.SetStat("VomBurned", UnitySingletonPersistent<GameManager>.Instance.sickBurned);
			SteamUserStats.SetStat("WindowShopTime", UnitySingletonPersistent<GameManager>.Instance.windowShopTime);
			SteamUserStats.SetStat("DirtGirl", UnitySingletonPersistent<GameManager>.Instance.dirtFriend);
			bool success = SteamUserStats.StoreStats();
			storeStats = !success;
		}
	}

	public void WipeAchievements() {
		// The true argument also resets achievements on Steam, but the local m_bAchieved flags are
		// left as they are.
		SteamUserStats.ResetAllStats(true);
	}
	
	public void UnlockAchievement(Achievement_t ach) {
		// Unlocks only when the recorded original Steam user matches the current one or none is
		// recorded (0); otherwise the call does nothing.
		if(UnitySingletonPersistent<GameManager>.Instance.origSteamUser == UnitySingletonPersistent<GameManager>.Instance.steamUser || UnitySingletonPersistent<GameManager>.Instance.origSteamUser == 0) {
			// Marking the entry first makes Update skip it on later frames.
			ach.m_bAchieved = true;
			Debug.Log(ach.m_strName);
			// The API name is the enum name, for example "ACH_SHIFTY", or "INCINERATE_100" for the
			// one entry without the ACH_ prefix.
			SteamUserStats.SetAchievement(ach.m_eAchievementID.ToString());
			storeStats = true;
		}
	}
	
	private void OnUserStatsReceived(UserStatsReceived_t pCallback) {
		if(!SteamManager.Initialized) {
			return;
		}
		// Callbacks for other app IDs are ignored.
		if((ulong)gameID == pCallback.m_nGameID) {
			if(pCallback.m_eResult == EResult.k_EResultOK) {
				Debug.Log("got stats & achievements from steam");
				statsValid = true;
				foreach(Achievement_t ach in achievements) {
					// Achievement_t is a class, so its field can be filled through out inside the
					// foreach. This overwrites any flag set before the stats arrived.
					bool ret = SteamUserStats.GetAchievement(ach.m_eAchievementID.ToString(), out ach.m_bAchieved);
					if(ret) {
						ach.m_strName = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "name");
						ach.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "desc");
					} else {
						Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + ach.m_eAchievementID + "\nIs it registered in the Steam Partner site?");
					}
				}
				// Loads the five counters straight into GameManager fields; Update writes the same
				// keys back.
				SteamUserStats.GetStat("TrashBurned", out UnitySingletonPersistent<GameManager>.Instance.trashBurnedTotal);
				SteamUserStats.GetStat("DaysCompleted", out UnitySingletonPersistent<GameManager>.Instance.daysCompleted);
				SteamUserStats.GetStat("VomBurned", out UnitySingletonPersistent<GameManager>.Instance.sickBurned);
				SteamUserStats.GetStat("WindowShopTime", out UnitySingletonPersistent<GameManager>.Instance.windowShopTime);
				SteamUserStats.GetStat("DirtGirl", out UnitySingletonPersistent<GameManager>.Instance.dirtFriend);
			} else {
				// On failure, statsValid stays false and requestedStats stays true, so Update
				// keeps returning early.
				Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
			}
		}
	}

	private void OnUserStatsStored(UserStatsStored_t pCallback) {
		if(((ulong)gameID == pCallback.m_nGameID) && (pCallback.m_eResult == EResult.k_EResultOK)) {
			Debug.Log("storestats successs");
		}
	}

	private void OnAchievementStored(UserAchievementStored_t pCallback) {
		if((ulong)gameID == pCallback.m_nGameID) {
			// A maximum progress of 0 marks a full unlock; otherwise Steam is reporting partial
			// progress.
			if(pCallback.m_nMaxProgress == 0) {
				Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
			} else {
				Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" +
						pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
			}
		}
	}

	/// <summary>
	/// Mutable record of one achievement's ID, display strings and achieved flag; every instance
	/// starts unachieved.
	/// </summary>
	public class Achievement_t {
		public Achievement m_eAchievementID;
		public string m_strName;
		public string m_strDescription;
		public bool m_bAchieved;

		public Achievement_t(Achievement achievementID, string name, string desc) {
			m_eAchievementID = achievementID;
			m_strName = name;
			m_strDescription = desc;
			m_bAchieved = false;
		}
	}
}
