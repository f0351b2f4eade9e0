/*
 * Fades a UI image by the manager's dreamStage, showing it from inStage to outStage inclusive, and
 * drifts it toward travelPos once travelStage is reached. A fetish image instead fades out once an
 * inventory or chest item has a sprite with the same name.
 */
using UnityEngine;
using UnityEngine.UI;

public class DreamVision : MonoBehaviour
{
    public int inStage;
    public int outStage;
    public Transform travelPos;
    public int travelStage = -1;
    bool vis;
    public bool fetish;

    private void Update()
    {
        // Each fade is a per-frame colour Lerp that approaches the target alpha with no fixed
        // duration; the fetish fade runs about seven times faster.
        if (fetish && CheckItem(GetComponent<Image>().sprite.name))
            GetComponent<Image>().color = Color.Lerp(GetComponent<Image>().color, new Color(1, 1, 1, 0), Time.deltaTime * 5.8f);
        else
        {
            if (UnitySingletonPersistent<GameManager>.Instance.dreamStage > outStage || UnitySingletonPersistent<GameManager>.Instance.dreamStage < inStage)
                vis = false;
            else
                vis = true;

            if (vis)
                GetComponent<Image>().color = Color.Lerp(GetComponent<Image>().color, new Color(1, 1, 1, 1), Time.deltaTime * 0.8f);
            else
                GetComponent<Image>().color = Color.Lerp(GetComponent<Image>().color, new Color(1, 1, 1, 0), Time.deltaTime * 0.8f);

            if (travelPos != null)
            {
                // With the default travelStage of -1, the drift starts at once for any stage of -1
                // or above.
                if (UnitySingletonPersistent<GameManager>.Instance.dreamStage >= travelStage)
                    transform.position = Vector3.Lerp(transform.position, travelPos.position, Time.deltaTime * 0.6f);
            }
        }
    }

    bool CheckItem(string name)
    {
        // Matches by sprite name across both lists and skips items that have no sprite.
        bool found = false;

        foreach (var item in UnitySingletonPersistent<GameManager>.Instance.invItems)
        {
            if (item.GetComponent<ItemInfo>().sp != null && item.GetComponent<ItemInfo>().sp.name == name)
                found = true;
        }

        foreach (var item in UnitySingletonPersistent<GameManager>.Instance.chestItems)
        {
            if (item.GetComponent<ItemInfo>().sp != null && item.GetComponent<ItemInfo>().sp.name == name)
                found = true;
        }

        return found;
    }
}
