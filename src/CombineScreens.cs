/*
 * At start, merges the meshes under two parent groups into one mesh per group. The pink result
 * goes to this object's filter and the yellow result to another object's filter.
 */
using UnityEngine;

public class CombineScreens : MonoBehaviour
{
    public Transform pinkMeshes;
    public Transform yellowMeshes;
    public Transform yellowTransform;
    // Start is called before the first frame update
    void Start()
    {
        MeshFilter[] filters = pinkMeshes.GetComponentsInChildren<MeshFilter>();
        CombineInstance[] combine = new CombineInstance[filters.Length];
        int i = 0;
        while (i < filters.Length)
        {
            combine[i].mesh = filters[i].sharedMesh;
            // Bakes each child's world placement into its vertices, so any non-identity transform
            // on the receiving object is applied on top of it.
            combine[i].transform = filters[i].transform.localToWorldMatrix;
            // Hides the source object so it doesn't render alongside its combined copy.
            filters[i].gameObject.SetActive(false);
            i++;
        }
        // Assigns a fresh empty mesh as the combine target, so the filter's existing mesh data
        // isn't reused.
        transform.GetComponent<MeshFilter>().mesh = new Mesh();
        transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);

        filters = yellowMeshes.GetComponentsInChildren<MeshFilter>();
        combine = new CombineInstance[filters.Length];
        i = 0;
        while (i < filters.Length)
        {
            combine[i].mesh = filters[i].sharedMesh;
            combine[i].transform = filters[i].transform.localToWorldMatrix;
            filters[i].gameObject.SetActive(false);
            i++;
        }
        yellowTransform.GetComponent<MeshFilter>().mesh = new Mesh();
        yellowTransform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
    }
}
