using UnityEngine;

public class FuckinSylaroWantsAGoddamnJumpButton : MonoBehaviour
{
    Vector3 startPos;
    bool jumping;
    // Start is called before the first frame update
    void Start()
    {
        // The object rests and lands where it was placed under its parent.
        startPos = transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.ia.Jump.WasPressed && GameManager.Instance.curState == GameManager.GameState.walking)
        {
            jumping = true;
        }

        if (jumping)
        {
            // Rise toward 0.1 above rest; the jump ends once within 0.03, because lerping alone
            // never quite arrives.
            transform.localPosition = Vector3.Lerp(transform.localPosition, startPos + new Vector3(0,0.1f,0),Time.deltaTime * 10f);
            if (Vector3.Distance(transform.localPosition, startPos + new Vector3(0, 0.1f, 0)) < 0.03f)
            {
                jumping = false;
            }
        }
        else
        {
            // Falling back uses a faster factor than rising, so the landing is quicker than the
            // lift.
            transform.localPosition = Vector3.Lerp(transform.localPosition, startPos, Time.deltaTime * 15f);
        }

        
    }
}
