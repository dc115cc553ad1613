/*
 * Watches its own transform each frame, in edit mode too, and calls Parent.Create when position,
 * scale or Euler rotation differs from the stored values; it also draws a sphere gizmo with a
 * yellow line along its local X axis.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DynamicReplicationPoint : MonoBehaviour 
{
	void Start()
	{
		StoreTransform();
	}
	
	
	//Store/Track any Changes
	void StoreTransform()
	{
		Pos = transform.position;
		Scale = transform.localScale;
		Rot = transform.rotation.eulerAngles;
	}
	
	private Vector3 Pos;
	
	private Vector3 Scale;
	
	private Vector3 Rot;

	public DynamicSplineReplication Parent;
	
	public float Strength = 1f;


	void Update()
	{
		if (Pos != transform.position)
		{
			if (Parent != null)
			{
				Parent.Create();
			}
			
			// Storing after the rebuild and returning means at most one Create runs per frame,
			// even when several values changed together.
			StoreTransform();
			return;
			
		}
		
		if (Scale != transform.localScale)
		{
			if (Parent != null)
			{
				Parent.Create();
			}
			
			StoreTransform();
			return;
		}
		
		if (Rot != transform.rotation.eulerAngles)
		{
			if (Parent != null)
			{
				Parent.Create();
			}
			
			StoreTransform();
			return;
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawSphere(transform.position, 0.2f);
		
		Gizmos.color = Color.yellow;
		
		Matrix4x4 Mat = Matrix4x4.TRS(transform.position, transform.rotation, new Vector3(1, 1, 1));
		
		Vector3 DrawPoint = new Vector3(1, 0, 0);
		
		DrawPoint = Mat.MultiplyPoint(DrawPoint);
		
		Gizmos.DrawLine(transform.position, DrawPoint);
	}
	

}
