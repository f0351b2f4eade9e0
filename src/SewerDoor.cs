/*
 * On leave code -5, sends the player once to levelName, handing spawnConnect to the shared
 * GameManager as the spawn point.
 */
using UnityEngine;

public class SewerDoor : ScriptableDialogue {

	public int spawnConnect;
	bool open;
	public string levelName;

	public override void LeaveAction(int num)
	{
		if(num == -5 && !open)
		{
			UnitySingletonPersistent<GameManager>.Instance.whereToSpawn = spawnConnect;
			StartCoroutine (UnitySingletonPersistent<GameManager>.Instance.ChangeLevel (levelName));
			UnitySingletonPersistent<GameManager>.Instance.curState = GameManager.GameState.walking;
			UnitySingletonPersistent<GameManager>.Instance.closestItem = null;
			// Blocks repeat triggers, so a second -5 call does nothing.
			open = true;
		}
	}
	
}
