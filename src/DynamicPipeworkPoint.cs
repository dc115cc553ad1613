/*
 * Watches its own transform in the editor as well as at runtime; when the position, local scale or
 * rotation differs from the cached copy, it asks Parent to rebuild with Create and caches the
 * transform again, handling one change per frame.
 */
using UnityEngine;
using System.IO;


 
using System.Runtime.CompilerServices;



[ExecuteInEditMode]
public class DynamicPipeworkPoint : MonoBehaviour
{
	public DynamicPipeline2 Parent;

	private Vector3 Pos;
	private Vector3 Scale;
	private Vector3 Rot;

	public float Strength = 1.0f;

	// Use this for initialization
	void Start () 
	{
		StoreTransform();
		}

	void StoreTransform()
	{
		Pos = this.transform.position;
		Scale = this.transform.localScale;
		Rot = this.transform.rotation.eulerAngles;
		}

	void Update () 
	{

		if(Pos != this.transform.position)
		{
			if(Parent != null)
			{
				Parent.Create();
				}
			StoreTransform();
			return;
			}
		if(Scale != this.transform.localScale)
		{
			if(Parent != null)
			{
				Parent.Create();
				}
			StoreTransform();
			return;
			}

		if(Rot != this.transform.rotation.eulerAngles)
		{
			if(Parent != null)
			{
				Parent.Create();
				}
			StoreTransform();
			return;
			}

		}


		


	void OnDrawGizmos()
	{

		Gizmos.DrawSphere(this.transform.position,0.2f);
		Gizmos.color = Color.yellow;

		// The yellow line runs one unit along local +X, the axis the pipeline uses as this point's
		// tangent.
		Matrix4x4 Mat = Matrix4x4.TRS(this.transform.position, this.transform.rotation, new Vector3(1,1,1)); 
		Vector3 A = new Vector3(1,0,0);
		A = Mat.MultiplyPoint(A);

		Gizmos.DrawLine(this.transform.position , A);


		
		}

	}
