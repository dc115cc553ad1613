/*
 * Scrolls the main texture vertically at Speed repeats per second, wrapping at one.
 */
using UnityEngine;

public class YTextureSlide : MonoBehaviour {
	private float f=0;
	public float Speed=1;

	void Update () {
		f+=Time.deltaTime*Speed;
		f%=1;
		renderer.material.SetTextureOffset("_MainTex",new Vector2(0,-f));
	}
}
