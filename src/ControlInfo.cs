/*
 * Serializable record pairing a control's name and key with an image and an Android flag.
 */
using UnityEngine;

[System.Serializable]
public class ControlInfo
{
	public string Name;
	public string Key;
	public Texture2D Image;
	public bool AndroidOption;
}
