/*
 * Builds a flat ribbon mesh Width wide along Points in the object's local space, writing it into
 * the MeshFilter's shared mesh and creating the filter, renderer and mesh when absent. Generate
 * runs from Start, clears the mesh and rebuilds it; fewer than two points leave it untouched.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * Classification: World Rendering
 * 
 * Description:Build a line utilizing 2 tri in quad
 */
[ExecuteInEditMode]
public class LineMarking : MonoBehaviour {
	
	public Vector3[] Points;
	MeshFilter Flt;
	MeshRenderer MR;
	Mesh M;
	public float Width = 0.2f;
	public Vector3	EndFacing= new Vector3(1,0,0);
	LinearTimer		Tmr;
	// Use this for initialization
	void Start () {
		Flt = GetComponent<MeshFilter>();
		if (Flt == null) Flt = gameObject.AddComponent<MeshFilter>();
		MR = GetComponent<MeshRenderer>();
		if (MR == null) MR = gameObject.AddComponent<MeshRenderer>();
		M = Flt.sharedMesh;
		if(M == null) {
			M = new Mesh();
			M.name = "Generated Line Marking Mesh";
			Flt.sharedMesh = M;
		}
		Generate();
	}
	
	
	void Generate() {
		if (Points == null) return;
		if (Points.Length <= 1) return;
		float			HalfWidth;
		HalfWidth = this.Width/2;
		
   		List<Vector3> Vertices = new List<Vector3>();
   		List<Vector2> UVs = new List<Vector2>();
   		List<int> Indices = new List<int>();
		Vector3	S = Points[0];
		Vector3 Normal;
		Normal = new Vector3(0,1,0);
		
		//Generate Matrix on the Fly...
		Matrix4x4 Mtx = Matrix4x4.identity;
		float		V = 0;
		
		for (int i=1; i < Points.Length; i++) {
			Vector3 D = Points[i] - Points[i-1];
			
			
			
			//Create a quaternion on the fly for the specific direction needed...instead of componentizing
			Quaternion Q = Quaternion.identity;
			Vector3 	Dn = D;
			Dn.Normalize();
			Mtx = Matrix4x4.identity;
			// LookRotation with an up normal makes local z run along the segment and local x lie
			// horizontally across it, so ±HalfWidth on x gives the ribbon's edges at Points[i-1].
			Mtx *= Matrix4x4.TRS(Points[i-1],Quaternion.LookRotation(Dn,Normal), new Vector3(1f,1f,1f));
			Vertices.Add(Mtx.MultiplyPoint(new Vector3(-HalfWidth,0f,0f)));
			UVs.Add(new Vector2(0,V));	
			
			Vertices.Add(Mtx.MultiplyPoint(new Vector3(HalfWidth,0f,0f)));
			UVs.Add(new Vector2(1,V));
			if (i > 1)
			{
				// From the second segment on, a joining quad links the previous end pair (Count-4,
				// Count-3) to this start pair (Count-2, Count-1); at i = 2 with six vertices the
				// triangles are 3,2,5 and 4,5,2.
				Indices.Add(Vertices.Count-3);
				Indices.Add(Vertices.Count-4);
				Indices.Add(Vertices.Count-1);
				Indices.Add(Vertices.Count-2);
				Indices.Add(Vertices.Count-1);
				Indices.Add(Vertices.Count-4);
			} 
			// V advances by the segment length, so the texture's v coordinate follows distance
			// along the line.
			V+= (D.magnitude);
			// Q is identity, so this only moves the frame along local z to Points[i] for the end
			// pair.
			Mtx *= Matrix4x4.TRS(new Vector3(0f,0f,(D.magnitude)),Q, new Vector3(1f,1f,1f));
			Vertices.Add(Mtx.MultiplyPoint(new Vector3(-HalfWidth,0f,0f)));
			UVs.Add(new Vector2(0,V));	
			Vertices.Add(Mtx.MultiplyPoint(new Vector3(HalfWidth,0f,0f)));
			UVs.Add(new Vector2(1,V));
			Indices.Add(Vertices.Count-3);
			Indices.Add(Vertices.Count-4);
			Indices.Add(Vertices.Count-1);
			Indices.Add(Vertices.Count-2);
			Indices.Add(Vertices.Count-1);
			Indices.Add(Vertices.Count-4);
			
			
			
		}
		M.Clear();
		M.vertices = Vertices.ToArray();
		M.uv = UVs.ToArray();
		M.SetTriangles(Indices.ToArray(),0);
		M.RecalculateNormals();
	}
	
	// Update is called once per frame
	void Update () {

	}
}
