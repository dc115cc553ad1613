/*
 * Scrolls the main texture horizontally one repeat per second, wrapping offset below one.
 */
using UnityEngine;

public class XTextureSlide : MonoBehaviour {

	private float f=0;
	private float Speed=1;

	void Update () {
		f+=Time.deltaTime*Speed;
		f%=1;
		renderer.material.SetTextureOffset("_MainTex",new Vector2(-f,0));
	}
}
