/*
 * Pressing P within 2 units of the player buys the wares. If municipalCredits is at least curCost
 * (equal is enough), it pays, returns to walking, clears closestItem and spawns the wares item on
 * the ground under the player.
 */
using UnityEngine;

public class Stall : MonoBehaviour {

	public string wares;
	public float curCost = 30;
	
	void Update () {
		if(Vector3.Distance(GameManager.Instance.player.position, transform.position) < 2.0f && Input.GetKeyDown(KeyCode.P)) {
			Buy();
		}
	}
	
	public void Buy() {
		if(GameManager.Instance.municipalCredits >= curCost) {
			GameManager.Instance.municipalCredits -= curCost;
			GameManager.Instance.curState = GameManager.GameState.walking;
			GameManager.Instance.closestItem = null;
			GameManager.Instance.itemManager.SpawnItem(wares, GameManager.Instance.GetGroundPosition(new Vector2(GameManager.Instance.player.transform.position.x, GameManager.Instance.player.transform.position.z)), false, false, true);
		}
	}
}
