/*
 * Buying or selling through this dialogue unlocks entry 24 of SteamScript's achievements array,
 * ACH_SHIFTY, whenever GameManager holds a Steam script.
 */
using UnityEngine;

public class ShiftySallamot : ScriptableDialogue {

	public override void BuyAction(int num) {
		if(GameManager.Instance.steamSc != null) {
			GameManager.Instance.steamSc.UnlockAchievement(GameManager.Instance.steamSc.achievements[24]);
		}
	}
	
	public override void SellAction() {
		if(GameManager.Instance.steamSc != null) {
			GameManager.Instance.steamSc.UnlockAchievement(GameManager.Instance.steamSc.achievements[24]);
		}
	}
}
