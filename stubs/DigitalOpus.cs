// Stand-in for the mesh-baking asset (DigitalOpus.MB.Core): the skinned mesh bounds update that
// fits a renderer's local bounds around its bones.
using UnityEngine;

namespace DigitalOpus.MB.Core
{
    public class MB3_MeshCombiner
    {
        // bounds in the renderer's local space that just hold every bone position
        public static void UpdateSkinnedMeshApproximateBoundsFromBonesStatic(Transform[] bones, SkinnedMeshRenderer smr)
        {
            if (bones.Length == 0) return;
            Transform t = smr.transform;
            Bounds b = new Bounds(t.InverseTransformPoint(bones[0].position), Vector3.zero);
            for (int i = 1; i < bones.Length; i++)
            {
                b.Encapsulate(t.InverseTransformPoint(bones[i].position));
            }
            smr.localBounds = b;
        }
    }
}
