/*
 * Picks a random character sprite sheet for each instance and, every frame, replaces the
 * Animator's sprite with the same-named frame from that sheet. Update reads the yaw between this
 * object and camera 0 to set a "front" Animator flag and a facing side. LateUpdate mirrors the
 * child sprite when the side changes and then swaps the frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterSprites : MonoBehaviour
{

    public Transform cameraManager, childSprite;
    private CameraManager cMan;


    private bool facingLeft, wasFacingLeft;

    private string spriteSheetName;
    //which sprite sheet to pull sprites from (corresponds to a number on sprites on non-generic frames)

    private Sprite[] frames = new Sprite[0];
    private int charID;
    private Animator anim;

    void Start()
    {
		do
		{
			// An int Range excludes its upper bound, so the sheet number runs from 100 to 117 and
			// is padded to three digits, as in "char_105".
			charID = Random.Range(100, 118);
		} while (charID == 30 || charID == 34);
		spriteSheetName = "char_" + charID.ToString("000");
		childSprite = transform.GetChild(0);
		cMan = cameraManager.GetComponent<CameraManager>();
        frames = Resources.LoadAll<Sprite>("Characters/" + spriteSheetName);


        anim = GetComponentInChildren<Animator>();

        anim.SetBool("walk", false);


    }
    // Update is called once per frame
    void Update()
    {
        // DeltaAngle gives the signed yaw difference, and beyond ±90 degrees the camera sees the
        // front.
        float angle = Mathf.DeltaAngle(transform.rotation.eulerAngles.y, cMan.cameras[0].rotation.eulerAngles.y);
        
        if(angle > 0)
        {
            facingLeft = true;
        }
        else
        {
            facingLeft = false;
        }

        if (angle > 90f || angle < -90f)
        {
            anim.SetBool("front", true);

        }
        else
        {

            anim.SetBool("front", false);

        }
    }

    void LateUpdate()
    {
        CheckFlip();


        SpriteRenderer spriteRen = GetComponentInChildren<SpriteRenderer>();
        string frameName = spriteRen.sprite.name;
        
        // The first eight characters of the current frame name are dropped and the sheet name is
        // added as a prefix. If nothing matches, Find returns null and the Animator's sprite is
        // kept.
        Sprite sprite = System.Array.Find<Sprite>(frames,
            item => item.name == spriteSheetName + frameName.Remove(0, 8)
        );
        if (sprite)
        {
            //replace with whichever sprite on sprite sheet has the right name
            spriteRen.sprite = sprite;
        }
    }

    void CheckFlip()
    {

        if(facingLeft != wasFacingLeft)
        {
            wasFacingLeft = facingLeft;
            // Negating the x scale mirrors the sprite, and it happens only on a change of side.
            childSprite.transform.localScale = new Vector3(-childSprite.transform.localScale.x, childSprite.transform.localScale.y, childSprite.transform.localScale.z);

        }
    }
}
