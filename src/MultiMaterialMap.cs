using UnityEngine;
using System.Collections.Generic;
using DigitalOpus.MB.Core;
using System;
#if UNITY_EDITOR
using UnityEditor;
#endif
using Tayx.Graphy;
using UnityEngine.SceneManagement;

[System.Serializable]
public class MB_AtlasesAndRects
{
    public Texture2D[] atlases;
    public Dictionary<Material, Rect> mat2rect_map;
    public string[] texPropertyNames;
}

[System.Serializable]
public class MB_MultiMaterial
{
    public Material combinedMaterial;
    public List<Material> sourceMaterials = new List<Material>();
}
