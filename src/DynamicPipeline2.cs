/*
 * Sweeps a ring of Pieces vertices along a cubic Hermite curve through the DynamicPipeworkPoint
 * transforms in PipePoints. Create samples up to Grain+1 spots per segment into the parallel
 * Positions, Scales and Rotations lists and drops the middle samples of straight runs. It then
 * emits one ring per sample and joins consecutive rings with triangles. The gizmo code draws the
 * curve and the samples left in those lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq ;


 
using System.Runtime.CompilerServices;


[ExecuteInEditMode]
public class DynamicPipeline2 : MonoBehaviour
{
	Vector3[] Base;
	Matrix4x4 Mat;
	public Mesh BaseModel;

	public int Pieces = 6;
	public int Grain = 10;
	public float Radius = 1f;
	public float MinimumAnglePieces;
	public float StraightFactor=0.1f;
	public Material ChosenMaterial;

	public DynamicPipeworkPoint[] PipePoints;
	List<Quaternion> Rotations;
	List<Vector3> Scales;
	List<Vector3> Positions;


	void PrepareBase()
	{
		int Corrected = Pieces;
		if(Pieces==1)
		{
			Corrected = 2;
			}
		Base = new Vector3[ Corrected ];
		float Angle = Mathf.PI*2.0f / Corrected;
		for(int i = 0 ; i < Pieces ; i++)
		{
			float MyAngle = Angle * i;
			float X = Radius * Mathf.Cos(MyAngle);
			float Y = Radius * Mathf.Sin(MyAngle);
			Base[i] = new Vector3(X,Y,0.0f);
		}


		}

	// Use this for initialization
	void Start () 
	{
		MeshFilter MyMesh = this.gameObject.GetComponent<MeshFilter>();
		if(MyMesh==null) 
		{
			MyMesh = this.gameObject.AddComponent<MeshFilter>();
			}

		MeshRenderer MyRenderer = this.gameObject.GetComponent<MeshRenderer>();
		if(MyRenderer==null) 
		{
			MyRenderer = this.gameObject.AddComponent<MeshRenderer>();
			}

		if(ChosenMaterial!=null) 
		{
			MyRenderer.material = ChosenMaterial;
			}

		Create();
		}


	/// <summary>
	/// Hermite blend of the two positions, with tangents along each transform's local +X scaled by
	/// AS and BS; s 0 gives A.position and s 1 gives B.position.
	/// </summary>
	Vector3 SplineSolver(Transform A, float AS, Transform B, float BS, float s)
	{
		// ignore the scale, result can drift and shrink too fast

		float h1 = 2.0f * (s*s*s) - 3.0f * (s*s) + 1.0f ;
		float h2 = -2.0f * (s*s*s) + 3.0f * (s*s) ;
		float h3 = s*s*s - 2.0f * (s*s) + s ;
		float h4 = s*s*s - s*s ;


		Vector3 P0 = A.position;
		Vector3 P1 = B.position;
 
 		Vector3 T0 = Matrix4x4.TRS(new Vector3(0,0,0), A.rotation, new Vector3(1,1,1)).MultiplyPoint(new Vector3(1,0,0)) * AS;
		Vector3 T1 = Matrix4x4.TRS(new Vector3(0,0,0), B.rotation, new Vector3(1,1,1)).MultiplyPoint(new Vector3(1,0,0)) * BS;


		Vector3 Result = h1 * P0 + h2*P1 + h3*T0 + h4*T1;


		return Result;
		}

	public void Create () 
	{
		PrepareBase();

		Rotations = new List<Quaternion>();
		Scales = new List<Vector3>();
		Positions = new List<Vector3>();

		// Fewer than two points returns before the mesh is touched, leaving the old mesh in place
		// but the lists empty.
		if(PipePoints==null || PipePoints.Length < 2) return;

		MeshFilter MyMesh = this.gameObject.GetComponent<MeshFilter>();
		if(MyMesh==null) 
		{
			MyMesh = this.gameObject.AddComponent<MeshFilter>();
			}

		Mesh TargetMesh = MyMesh.sharedMesh;
		// A sharedMesh that is not named after this object is replaced by a new mesh instead of
		// being rewritten.
		if(TargetMesh==null || TargetMesh.name != this.gameObject.name + " Pipeline") 
		{
			MyMesh.sharedMesh = new Mesh();
			TargetMesh = MyMesh.sharedMesh;
			TargetMesh.name = this.gameObject.name + " Pipeline";
			}

		List<Vector3> Vertexes = new List<Vector3>();
		List<Vector2> UVs = new List<Vector2>();
		List<Vector2> UVs2 = new List<Vector2>();
		List<int> Indices = new List<int>();

		Vector3 Last = SplineSolver(
         	PipePoints[0].transform,1f,
         	PipePoints[1].transform,1.0f,
         	0.01f);
		Quaternion MyRot = Quaternion.LookRotation(( Last - PipePoints[0].transform.position) , this.transform.up);
		Mat = Matrix4x4.TRS(PipePoints[0].transform.position, MyRot, new Vector3(1,1,1)); 

		List<Transform> TestPoints = new List<Transform>();

		Transform LastPoint = PipePoints[0].transform;

		float E = 0.0f;

		for(int j = 1 ; j < PipePoints.Length; j++)
		{

			float Dist = (PipePoints[j].transform.position - LastPoint.position).magnitude;
			E+= Dist;

			for(int k = 0 ; k <= Grain ; k++)
			{
				// The end sample at ratio 1 lies on point j and is kept only for the last segment.
				if(k==Grain && j!=PipePoints.Length-1  ) continue;

				float ratio = (float)k / Grain;
				// StraightFactor pulls samples toward the segment end: with Grain 10 and factor
				// 0.1, k 0 gives 0.1 and k 5 gives 0.55.
				ratio += (1.0f - ratio) * StraightFactor;

				if(ratio > 1.0f) ratio = 1.0f;

				// The end tangent is scaled by twice the point distance, while the start tangent
				// stays at 1.
				Vector3 NewPos = SplineSolver(
                	 	 LastPoint,1f,
         				PipePoints[j].transform,Dist*2.0f,
         				ratio
         				);
				Positions.Add(NewPos);
				Scales.Add(Vector3.Slerp(LastPoint.localScale,PipePoints[j].transform.localScale,ratio));

				Vector3 NextPos = SplineSolver(
                 	LastPoint,1f,
         			PipePoints[j].transform,Dist*2.0f,
         			ratio+0.05f);

				// Each ring faces the curve point 0.05 further along, with this object's up as the
				// roll reference.
				Rotations.Add(Quaternion.LookRotation(( NextPos - NewPos) , this.transform.up) );
			
				}

			LastPoint = PipePoints[j].transform;
			}

		bool Changer = false;


		// When three neighbouring rotations are equal under Quaternion ==, the middle sample is
		// removed and i steps back so the new middle is checked as well; straight runs keep only
		// their ends.
		for(int i = 2 ; i < Positions.Count ; i++)
		{
			if(Rotations[i]==Rotations[i-1] && Rotations[i]==Rotations[i-2])
			{
				Rotations.RemoveAt(i-1);
				Positions.RemoveAt(i-1);	
				Scales.RemoveAt(i-1);	
				i--;			
				}
			}

		Debug.Log("Total Expected Length: " + E);

		// cur is the arc length over the kept samples; it gives v in distance units for uv and is
		// divided by E for uv2.
		float cur = 0;
		Vector3 lastpos = Positions[0];
		for(int Z = 0 ; Z < Positions.Count ; Z++)
		{

			Vector3 To = new Vector3 ( 1.0f , 1.0f , 1.0f);

			// Each ring takes its sample's blended scale, so a point's localScale widens or
			// narrows the pipe.
			Mat = Matrix4x4.TRS(Positions[Z], Rotations[Z], Scales[Z]);
			cur+= (Positions[Z]-lastpos).magnitude;
			lastpos = Positions[Z];

			int V1 = Vertexes.Count;
			int P1 = Vertexes.Count - Base.Length;

			for(int i = 0 ; i < Base.Length ; i++)
			{
				Vertexes.Add(Mat.MultiplyPoint(Base[i]));
				UVs.Add(new Vector2((float)i / Base.Length ,cur));
				UVs2.Add(new Vector2((float)i / Base.Length , cur / E ));
				}


			if(Z > 0)
			{
				// Rings are joined from the second sample on: i3 and i4 are the previous ring's
				// matching vertices, and on the last side i2 and i4 wrap back to each ring's first
				// vertex.
				for(int k = 0 ; k < Base.Length ; k++)
				{
					int i1 = V1 + k;
					int i2 = V1 + ((k+1));
					int i3 = P1 + k;
					int i4 = P1 + k+1 ;
					if(i3 >= V1) i3-= Base.Length;
					if(i4 >= V1) i4-= Base.Length;
					if(k==Base.Length-1)
					{
						i2 = V1;
						}

					Indices.Add(i1);
					Indices.Add(i3);
					Indices.Add(i2);

					Indices.Add(i2);
					Indices.Add(i3);
					Indices.Add(i4);

					}
				}

			}

		Debug.Log("Loaded " + Vertexes.Count + " Vertexes & " + Indices.Count + " Triangles");


		TargetMesh.Clear();
		TargetMesh.vertices = Vertexes.ToArray();
		TargetMesh.triangles = Indices.ToArray();
		TargetMesh.uv = UVs.ToArray();
		TargetMesh.RecalculateBounds();
		TargetMesh.RecalculateNormals();
		TargetMesh.uv2 = UVs2.ToArray();
		}

	/// <summary>
	/// Draws 21 blue steps per segment plus yellow tangent lines, with tangents as long as the gap
	/// between points instead of Create's 1 and Dist*2, so the preview can differ from the mesh.
	/// </summary>
	void OnDrawGizmosSelected()
		{

		Gizmos.color = Color.blue;


		if(PipePoints==null) return;
		if(PipePoints.Length < 2 ) return;

		if(PipePoints==null || PipePoints.Length < 2 ) return;
		if(PipePoints[0]==null)
		{
			// A missing first point draws nothing.
			return;
			}

		Vector3 LastPos = PipePoints[0].transform.position;
		Transform A = PipePoints[0].transform;
		Transform B = null;
		float Distance = 1.0f;

		// The first pass pairs point 0 with itself at distance 0, so that segment collapses to the
		// point.
		foreach(DynamicPipeworkPoint PipePoint in PipePoints)
		{
			Distance = (PipePoint.transform.position - LastPos).magnitude;
			B = PipePoint.transform;

			for(int i = 0 ; i <=20 ; i++)
			{

				float s = i / 20.0f;
				float h1 = 2.0f * (s*s*s) - 3.0f * (s*s) + 1.0f ;
				float h2 = -2.0f * (s*s*s) + 3.0f * (s*s) ;
				float h3 = s*s*s - 2.0f * (s*s) + s ;
				float h4 = s*s*s - s*s ;


				Vector3 P0 = A.position;
				Vector3 P1 = B.position;
 
 				Vector3 T0 = P0;
 				Vector3 T1 = P1;
 				T0 = Matrix4x4.TRS(new Vector3(0,0,0), A.rotation, new Vector3(1,1,1)).MultiplyPoint(new Vector3(1,0,0)) * Distance;
				T1 = Matrix4x4.TRS(new Vector3(0,0,0), PipePoint.transform.rotation, new Vector3(1,1,1)).MultiplyPoint(new Vector3(1,0,0)) * Distance;

				Gizmos.color = Color.yellow;
				Gizmos.DrawLine(P0 , (P0 + T0));
				Gizmos.DrawLine(P1 , (P1 + T1));

				Vector3 NewPos = h1 * P0 + h2*P1 + h3*T0 + h4*T1;
				Gizmos.color = Color.blue;
				Gizmos.DrawLine(LastPos , NewPos);
					LastPos = NewPos;
 
				}

			A = PipePoint.transform;
			Distance = 1.0f;


			}



		// Magenta cubes mark the samples kept by the last Create.
		if(Positions!=null)
		{
			Gizmos.color = Color.magenta;
			for(int i = 0 ; i < Positions.Count ; i++)
			{
				Gizmos.DrawCube(Positions[i] , new Vector3(0.1f,0.1f,0.1f));
				}
			}
		}


	}
