/*
 * Works out, at start, the straight-line distance from this node to each adjacent node, storing it
 * at that node's list index.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathNodeScript : MonoBehaviour {

	public List<Transform> adjacentNodes = new List<Transform>();
	private float[] nodeDistances;

	// Use this for initialization
	void Start () {

		nodeDistances = new float[adjacentNodes.Count];

		foreach(Transform t in adjacentNodes)
		{
			nodeDistances[adjacentNodes.IndexOf(t)] = Vector3.Distance(this.transform.position, t.position);
		}
	
	}

}
