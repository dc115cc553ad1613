/*
 * DisplayModeInfo holds inspector settings for one display mode: title, logo, material, hotkey,
 * and scale overlay or texture slide options. DisplayMode, on start, saves its MeshRenderer's
 * materials into Normal and hides the renderer when it is marked alternate-only. An object without
 * a MeshRenderer is left untouched.
 */
using UnityEngine;
using LogicAPI;

[System.Serializable]
public class DisplayModeInfo 
{
	public enum OverlayMode {none,scale};
	public enum TextureSlide {none,xaxis,yaxis};

	public string Name=string.Empty;
	public string Title=string.Empty;
	public Texture2D Logo;
	public Material VariableMaterial;
	public bool ReplaceOthers=true;
	public KeyCode Hotkey = KeyCode.Alpha0;

	public Texture2D ScaleImage;
	public TextureSlide Slide;
	public float SlideScale = 0.01f;
	public OverlayMode Overlay;
}

public class DisplayMode : MonoBehaviour 
{	
	public enum Visibility {always=0,alternateonly,normalonly}

	public string Name ="Thermal";
	public Material Mat;
	public bool ShowShadows;
	public Visibility Visible;
	public MonoBehaviour[] ActiveBehaviours;
	/// <summary>
	/// Hidden from the inspector because Start fills it from the renderer.
	/// </summary>
	[HideInInspector]
	public Material[] Normal;


	// Use this for initialization
	void Start () 
	{
		MeshRenderer mr = this.GetComponent<MeshRenderer>();
		if(mr == null)
			return;

		Normal= mr.materials;

		if (Visible == Visibility.alternateonly)
		{
			mr.enabled=false;
		}
	}
}
