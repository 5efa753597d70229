/*
 * Serializable settings for one load entry: a path, the objects to load, extra scene objects, and
 * a texture format and filter mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ObjectToLoad
{
	public string Path;
	public List<UnityEngine.Object> ObjectsToLoading = new List<UnityEngine.Object>();
	public List<UnityEngine.Object> AdditionalSceneObjects = new List<UnityEngine.Object>();
    public TextureFormat TextureFormat = TextureFormat.RGBA32;
    public FilterMode FilterMode = FilterMode.Bilinear;
	[HideInInspector]
	public bool IsExpandedInInspector;
}
