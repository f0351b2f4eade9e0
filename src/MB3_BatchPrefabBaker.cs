/*
 * Holds an inspector list pairing source prefabs with result prefabs.
 */
using System;
using UnityEngine;

using Tayx.Graphy.Utils;
using Tayx.Graphy.Utils.NumString;

public class MB3_BatchPrefabBaker : MonoBehaviour
{
    [Serializable]
    public class MB3_PrefabBakerRow
    {
        public GameObject sourcePrefab;
        public GameObject resultPrefab;
    }

    public MB3_PrefabBakerRow[] prefabRows;
}
