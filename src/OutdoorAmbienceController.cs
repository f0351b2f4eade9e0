/*
 * Once a second, counts NPC-layer colliders within 4 units of the player, then eases crowd volume
 * each frame toward that count over ten.
 */
using UnityEngine;

public class OutdoorAmbienceController : MonoBehaviour {
    public AudioSource crowdSound;
    float tarVol;
    public Collider[] npcs;
    float crowdCheckTimer = 0.5f;
	
	void Update () {
        crowdCheckTimer += Time.deltaTime;
        if (crowdCheckTimer > 1) {
            crowdCheckTimer = 0;
            npcs = Physics.OverlapSphere(UnitySingletonPersistent<GameManager>.Instance.player.transform.position, 4, (1 << LayerMask.NameToLayer("NPC")));
            // E.g. 5 NPCs give 0.5.
            tarVol = npcs.Length / 10f;
        }
        crowdSound.volume = Mathf.Lerp(crowdSound.volume, tarVol, Time.deltaTime * 0.2f);
    }
}
