/*
 * Holds the skin and textures that the runner's OnGUI reads from the main camera.
 */
using UnityEngine;

public class ScriptSystemUI : MonoBehaviour
{
	public GUISkin Skin;
	public Texture2D Black;
	public Texture2D NextImage;
}
