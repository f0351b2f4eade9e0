using UnityEngine;
using Tayx.Graphy;
using DigitalOpus.MB.Core;



/// <summary>
/// Sets the skinned mesh's bounds from its bones every frame.
/// </summary>
public class MB2_UpdateSkinnedMeshBoundsFromBones : MonoBehaviour 
{
    SkinnedMeshRenderer smr;
    Transform[] bones;

    void Start()
    {
        smr = GetComponent<SkinnedMeshRenderer>();
        // Without a SkinnedMeshRenderer, smr stays null and Update does nothing.
        if (smr == null)
        {
            Debug.LogError("Need to attach MB2_UpdateSkinnedMeshBoundsFromBones script to an object with a SkinnedMeshRenderer component attached.");
            return;
        }
        bones = smr.bones;
        smr.updateWhenOffscreen = true; //this will cause unity to compute the wrong bounding box so we need to set it again
        smr.updateWhenOffscreen = false; //the script will compute and set a bounding box based on the bones each frame.
    }

    void Update()
    {
        if (smr != null)
        {
            MB3_MeshCombiner.UpdateSkinnedMeshApproximateBoundsFromBonesStatic(bones, smr);
        }
    }
}
