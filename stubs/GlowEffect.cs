// Stand-in for Unity's Standard Assets GlowEffect image effect: the renderer is not rebuilt, so it is a plain behaviour that can be switched on and off.
using UnityEngine;

public class GlowEffect : MonoBehaviour
{
	public float glowIntensity = 1.5f;
}
