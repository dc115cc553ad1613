/*
 * Builds a tube mesh on this object's MeshFilter by sweeping a ring of Pieces vertices through the
 * PipePoints array in order. Start adds any missing MeshFilter or MeshRenderer and applies
 * ChosenMaterial before calling Create. Create fills Base with PrepareBase and carries the running
 * transform in Mat from one segment's end to the next. Straight points add one ring, ninety points
 * add a bent run of rings, and each new ring is joined to the previous one with two triangles per
 * side.
 */
using UnityEngine;


using System.Collections.Generic;



 
using System.Runtime.CompilerServices;


[System.Serializable]
public class ReplicationPoint
{
	public Vector3 position = new Vector3(0.0f , 0.0f, 0.0f) ;
	public float size = 1.0f;
	public Quaternion rotation = Quaternion.identity;
	public float spin;
	public Style segmentstyle;
	public enum Style
	{
		straight,
		ninety,
		fourtyfive
	}
}

[ExecuteInEditMode]
public class DynamicPipeline : MonoBehaviour
{
	Vector3[] Base;
	Matrix4x4 Mat;

	public int Pieces = 6;
	public int CornerPieces = 5;
	public float Radius = 1f;
	public float MinimumAnglePieces;

	public Material ChosenMaterial;

	public PipePointInfo[] PipePoints;

	/// <summary>
	/// Places Pieces vertices evenly on a circle of Radius in the XY plane; for Pieces 6 the step
	/// is 2π/6, so the ring points sit every 60 degrees.
	/// </summary>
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

	public void Create() 
	{
		PrepareBase();

		MeshFilter MyMesh = this.gameObject.GetComponent<MeshFilter>();
		if(MyMesh==null) 
		{
			MyMesh = this.gameObject.AddComponent<MeshFilter>();
			}

		Mesh TargetMesh = MyMesh.sharedMesh;
		if(TargetMesh==null) 
		{
			MyMesh.sharedMesh = new Mesh();
			TargetMesh = MyMesh.sharedMesh;
			TargetMesh.name = this.gameObject.name + " Pipeline";
			}

		List<Vector3> Vertexes = new List<Vector3>();
		List<Vector2> UVs = new List<Vector2>();
		List<Vector2> UVs2 = new List<Vector2>();
		List<int> Indices = new List<int>();

		PipePointInfo F = new PipePointInfo();
		F.rotation = Quaternion.identity;
		F.segmentstyle = PipePointInfo.Style.straight;
		F.spin = 0.0f;
		F.size = 1.0f;
		
		if(PipePoints==null || PipePoints.Length == 0) { TargetMesh.Clear(); return; }
		
		PipePointInfo Point = PipePoints[0];
		
		Vector3 Up = new Vector3(0,1,0);
		// The first ring's local Z is turned toward world up, so the pipe starts at the origin
		// heading up with UV v at 0.
		Mat = Matrix4x4.TRS(Vector3.zero, Quaternion.LookRotation(Up) , new Vector3(1,1,1)); 

		for(int i = 0 ; i < Base.Length ; i++)
		{
			Vertexes.Add(Mat.MultiplyPoint(Base[i]));

			UVs.Add(new Vector2((float)i / Base.Length,0.0f));
			UVs2.Add(new Vector2((float)i / Base.Length,0.0f));

			}


		// Total of all sizes; uv2's v is divided by it, so it reaches 1 at the end of the last
		// segment.
		float FullLength = 0.0f;
		for(int n = 0 ; n < PipePoints.Length ; n++)
		{
			FullLength += PipePoints[n].size;			
			}


		int pos = 0;

		float pd = 0.0f;
		float CurLength = 0.0f;
		float CurTwist = 0.0f;

		do
		{
			float size = Point.size;
			if(size < 1 ) size = 1;

			float PieceFactor = 1.0f;
			
			pd = 0.0f;

			// A ninety point bends over CornerPieces rings: with 5, piece steps 0.2, 0.4 and so on
			// up to 1, each ring bent 90*piece degrees.
			if(Point.segmentstyle == PipePointInfo.Style.ninety)
			{
				pd = 90.0f;
				
				CurTwist = CurTwist + Point.spin;
				CurTwist = CurTwist % 360.0f;
				PieceFactor = 1.0f / CornerPieces;
				}
				

			Matrix4x4 Temp = Mat;

			int ShiftOn = 0;

			if(CurTwist > 0.0f )
			{
				// Twist in whole ring steps: 6 pieces and 90 degrees gives (int)1.5, so the first
				// ring pairs with previous vertices one step along.
				ShiftOn = (int)(Base.Length * ( CurTwist / 360.0f) );
				}


			float piece = 0.0f;
			while(true)
			{
				piece += PieceFactor;
				if(piece > 1.0f ) piece = 1.0f;
				
				// Every ring is built from the segment's start matrix, not from the previous ring,
				// so the pieces do not compound.
				Mat = Temp;

				Matrix4x4 A;
				Vector3 To = new Vector3 ( 1.0f , 1.0f , 1.0f);

				
				float BottomPull = CurLength + Point.size * piece;

				if(pd != 0.0f)
				{
					Matrix4x4 C = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0.0f,0.0f,Point.spin) , To); 
					Matrix4x4 B = Matrix4x4.TRS(new Vector3(0,Point.size/2.0f,0.0f), Quaternion.identity, To); 


					// Applied right to left, B lifts by size/2, D bends about X, E moves back and
					// C spins about Z, so the ring swings around a pivot size/2 below its centre.
					Matrix4x4 D = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(pd * piece,0.0f,0.0f) , To); 
					Matrix4x4 E = Matrix4x4.TRS(new Vector3(0,-(Point.size/2.0f),0.0f), Quaternion.identity, To); 

					A = Matrix4x4.identity;

					A = A * C;
					A = A * E;
					A = A * D;
					A = A * B;

				}
				else
				{
					A = Matrix4x4.TRS(new Vector3(0, 0 , Point.size * piece), Quaternion.identity , To); 
					}

				Mat = Mat * A;

				int OriginalCount = Vertexes.Count;
				int PreviousBaseStart = Vertexes.Count - Base.Length;

				for(int i = 0 ; i < Base.Length ; i++)
				{
					Vertexes.Add(Mat.MultiplyPoint(Base[i]));

					// Offset wraps at Base.Length+1: for 6 pieces and ShiftOn 1, i 5 gives u of
					// 6/6 = 1.
					float Offset = (i+ShiftOn) % (Base.Length+1);

					UVs.Add(new Vector2(Offset / Base.Length , BottomPull));
					UVs2.Add(new Vector2(Offset / Base.Length , BottomPull/FullLength));
					}


				for(int i = 0 ; i < Base.Length ; i++)
				{
					int P0 = OriginalCount + i;
					int P1 = OriginalCount + ((i+1));
					// Previous-ring partners are shifted by ShiftOn and wrapped back by
					// Base.Length once they pass the new ring's first index; on the last side P1
					// wraps to that first index.
					int PP0 = PreviousBaseStart + i + ShiftOn;
					int PP1 = PreviousBaseStart + ((i+1)) + ShiftOn;
					if(PP0 >= OriginalCount) PP0-=Base.Length;
					if(PP1 >= OriginalCount) PP1-=Base.Length;

					if(i==Base.Length-1)
					{
						P1 = OriginalCount;
						}

					Indices.Add(P0);
					Indices.Add(PP0);
					Indices.Add(P1);
	
	
					Indices.Add(P1);
					Indices.Add(PP0);
					Indices.Add(PP1);

					}

				// The twist shifts only the segment's first ring; later rings and segments start
				// unshifted.
				ShiftOn=0;

				CurTwist = 0.0f;

				if(piece >= 1f ) break;
				
				}

			CurLength += Point.size;
			
			Point.position = Mat.MultiplyPoint(Vector3.zero);


			pos++;

			if(pos >= PipePoints.Length ) 
			{
				break;
				}
			Point = PipePoints[pos];
			} while (true);

		// The mesh is cleared first and vertices are set before triangles, so no index points past
		// the vertex array; normals are computed once the triangles exist.
		TargetMesh.Clear();
		TargetMesh.vertices = Vertexes.ToArray();
		TargetMesh.triangles = Indices.ToArray();
		TargetMesh.uv = UVs.ToArray();
		TargetMesh.RecalculateBounds();
		TargetMesh.RecalculateNormals();
		TargetMesh.uv2 = UVs2.ToArray();

		TargetMesh.Optimize();
		}



	}
