/*
 * Builds one mesh by stacking copies of MeshToReplicate end to end along the source's own Y axis,
 * one run per ReplicationPoint, and writes it into this object's MeshFilter shared mesh. Init
 * pairs vertices on the source's bottom Y boundary with top-boundary vertices at the same X and Z,
 * or at a constant Z shift found by AngledMatching, and stores the pairs in WeldLookup. Create
 * then emits whole copies placed by a running matrix Mat, pointing each copy's bottom seam at the
 * previous copy's top vertices. It ends each point with a partial copy cut at a height, splitting
 * triangles that cross the cut with TrimLine. Create reads ItemLength, Offset and WeldLookup from
 * Init, so Init has to run first; Start runs them in that order and Rebuild reruns only Init.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class DynamicReplication : MonoBehaviour
{
	/// <summary>
	/// Pairs a source vertex index A on the bottom boundary with the index B of the top-boundary
	/// vertex it is joined to across a seam.
	/// </summary>
	class Weld
	{
		public int A;
		public int B;

		public Weld(int a, int b)
		{
			A = a;
			B = b;
		}
	}
	
	//----- Since we're replicating the base mesh several times, each iteration may run on a different submesh internally, so we need multiple lists to contain the replica.
	class SubMesh
	{
		public List<int> Triangles = new List<int>();
	}
	
	//--------------
	public enum MeshOrientation
	{
		x,
		y,
		z
	};
	//--------------
	
	private Matrix4x4 Mat;
	private Mesh Base;
	public Mesh MeshToReplicate;
	/// <summary>
	/// When true, seam pairing compares only positions; otherwise the two vertices' normals must
	/// also agree within the same tolerance.
	/// </summary>
	public bool IgnoreNormals;
	private bool UseOriginalNormals = false;
	
	/// <summary>
	/// Each entry's size is a length to fill with copies; Create fills the entries in order and
	/// writes each one's end position back into it.
	/// </summary>
	public ReplicationPoint[] RepPoint = null;
	
	/// <summary>
	/// Step between copies along Y, set by Init to the source's bounds height; Create divides each
	/// point's size by it.
	/// </summary>
	float ItemLength;
	private MeshOrientation Orientation = MeshOrientation.y;
	int[] Tris;
		
	/// <summary>
	/// Source arrays cached by Init and refreshed by Create; the indices stored in Welds and
	/// WeldLookup point into these.
	/// </summary>
	Vector3[] SVertices;
	Vector2[] SUVs;
	Vector3[] SNormals;
	
	//--------------
	List<Weld> Welds = new List<Weld>();
	/// <summary>
	/// Maps a bottom-seam source index to the top-seam source index it welds to; Create checks it
	/// for every triangle corner it emits.
	/// </summary>
	public Dictionary<int, int> WeldLookup = new Dictionary<int, int>();
	
	//Automatically created if there is no seams available.
	float Offset;
	//--------------
	
	//---------------
	public float EdgeEnvelope = 4f;
	//---------------

	void Start()
	{
		// Both components are added if absent so the generated mesh can render; Create repeats the
		// MeshFilter check because it can also be called on its own.
		MeshFilter MF = gameObject.GetComponent<MeshFilter>();
		if (MF == null)
		{
			MF = gameObject.AddComponent<MeshFilter>();
		}
		
		MeshRenderer MR = gameObject.GetComponent<MeshRenderer>();
		if (MR == null)
		{
			MR = gameObject.AddComponent<MeshRenderer>();
		}
		
		
		//---------------
		Init();
		Create();
	}
	
	bool VectorMatch(Vector3 A, Vector3 B)
	{
		return true;
	}
	
	/// <summary>
	/// True when both coordinate pairs agree within EdgeEnvelope * 0.0001, inclusive; with the
	/// default 4 the tolerance is 0.0004, so 1.0 and 1.0003 match but 1.0 and 1.0005 do not.
	/// </summary>
	bool CloseEnough(float X1, float Y1, float X2, float Y2)
	{
		float tolerance = EdgeEnvelope * 0.0001f;
		if ((X1 - tolerance <= X2) && (X1 + tolerance >= X2))
		{
			if ((Y1 - tolerance <= Y2) && (Y1 + tolerance >= Y2))
			{
				return true;
			}
		}
			
		return false;
	}
	
	/// <summary>
	/// Three-coordinate form of the same inclusive test, used by the seam searches to compare
	/// normals.
	/// </summary>
	bool CloseEnough(float X1, float Y1, float Z1, float X2, float Y2, float Z2)
	{
		float tolerance = EdgeEnvelope * 0.0001f;
		
		if ((X1 - tolerance <= X2) && (X1 + tolerance >= X2))
		{
			if ((Y1 - tolerance <= Y2) && (Y1 + tolerance >= Y2))
			{
				if ((Z1 - tolerance <= Z2) && (Z1 + tolerance >= Z2))
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	
	/*From Vertex.Y minimum
	 * For vertices matching Vertex minimum
	 * Search vertices matching Vertex.Y Maximum
	 * For match that has same Y, X lower or equal Z
	 * Add welding point option for first match, skip rest
	 */
	
	void Init()
	{
		// The arrays are re-read from the source on every call, so Rebuild picks up edits to
		// MeshToReplicate.
		SVertices = MeshToReplicate.vertices;
		SUVs = MeshToReplicate.uv;
		SNormals = MeshToReplicate.normals;
        Tris = MeshToReplicate.GetTriangles(0);
		
		bool Success = false;
		
		// Both collections are cleared so a rerun starts from no welds instead of adding to
		// earlier results.
		Welds.Clear();
		WeldLookup.Clear();
		
		if (IgnoreNormals)
		{
			Debug.Log("Ignoring Normals In Calculation!");
		}

		//Find all verts at the minimum Y Index
		Bounds B = MeshToReplicate.bounds;
		// Vertices within the tolerance of the lowest or highest Y count as seam vertices; with
		// bounds from 0 to 2 and the default envelope, bottom means y <= 0.0004 and top means y >=
		// 1.9996.
		float YMin = B.min.y + EdgeEnvelope * 0.0001f;
		float YMax = B.max.y - EdgeEnvelope * 0.0001f;
		
		
		for (int i = 0; i < SVertices.Length; i++)
		{
			if (SVertices[i].y <= YMin)
			{
				
				Vector3 Candidate = new Vector3(SVertices[i].x, B.max.y, SVertices[i].z);
				
				// Only the first matching top vertex is kept because of the break, so each bottom
				// vertex gets at most one weld even when several top vertices share its X and Z.
				for (int j = 0; j < SVertices.Length; j++)
				{
					if (i == j)
					{
						continue;
					}
					
					if (SVertices[j].y < YMax)
					{
						continue;
					}
					
					bool Match = false;
					
					// Only X and Z are compared, since the pair differs in Y by the full item
					// height.
					if (CloseEnough(SVertices[i].x, SVertices[i].z, SVertices[j].x, SVertices[j].z))
					{
						Match = true;
					}
					
					// A position match is dropped when the normals differ beyond the tolerance, so
					// split-normal vertices at one spot pair only with a top vertex whose normal
					// matches.
					if (IgnoreNormals == false)
					{
						if (!CloseEnough(MeshToReplicate.normals[i].x, MeshToReplicate.normals[i].y, MeshToReplicate.normals[i].z, MeshToReplicate.normals[j].x, MeshToReplicate.normals[j].y, MeshToReplicate.normals[j].z))
						{
							Match = false;
						}
					}
					
					if (Match)
					{
						Success = true;
						Welds.Add(new Weld(i, j));
						
						break;
					}
					
				}
				
				if (Success == false)
				{
					Debug.Log("No Weld Point Located For Point " + SVertices[i]);
				}
			}
			
			// ItemLength is the full bounds height; bounds from -1 to 1 give a step of 2 between
			// copies.
			ItemLength = B.size.y;
		}
	
		
		//Bad Analysis; no matching points discovered. Possibly no matching edges, or a mesh orientation problem. 
		//Try running through a flat offset based analysis-
		if (Welds.Count == 0)
		{
			// Only when straight pairing found nothing does the offset search run; it may set
			// Offset, which Create adds in Z to every step.
			AngledMatching();
			
		}
		
		for (int Ind = 0; Ind < Welds.Count; Ind++)
		{
			try
			{
				// Dictionary.Add throws on a repeated bottom index; the catch logs it and keeps
				// the first pairing.
				WeldLookup.Add(Welds[Ind].A, Welds[Ind].B);
			}
			catch
			{
				Debug.Log("WARNING: 2x Candidates Match One Weld Position");
			}
		}
		
		// An empty lookup still lets Create run; copies are then emitted without any shared seam
		// vertices.
		if (WeldLookup.Count == 0)
		{
			Debug.LogWarning("There are no welds present - mesh  '" + MeshToReplicate.name + "' may have the wrong orientation.");
		}
		else
		{
			Debug.Log(WeldLookup.Count + " Weld Points Detected");
		}
		//--------------
	}
	
	
	/// <summary>
	/// Handles sources whose top seam is the bottom seam moved along Z. It measures the Z extent of
	/// vertices strictly below YMin and strictly above YMax; if the two widths agree to three
	/// decimals, the gap between their minimum Z values becomes Offset and pairing is redone with
	/// top vertices moved back by it. Example: bottom Z from 0 to 1 and top Z from 0.5 to 1.5 give
	/// Offset 0.5, so a bottom vertex at z 0.2 pairs with a top vertex at z 0.7.
	/// </summary>
	void AngledMatching()
	{
		Debug.Log("Attempting Offset Match!");
		//Determine Slope and Set The Shift
		float LowA = 99999f;
		float HighA = -99999f;
		
		float LowB = 99999f;
		float HighB = -99999f;
		
		Bounds B = MeshToReplicate.bounds;
		
		float YMin = B.min.y + EdgeEnvelope * 0.0001f;
		float YMax = B.max.y - EdgeEnvelope * 0.0001f;
		
		for (int index = 0; index < SVertices.Length; index++)
		{
			if (SVertices[index].y < YMin)
			{
				if (SVertices[index].z > HighA) { HighA = SVertices[index].z; }
				if (SVertices[index].z < LowA) { LowA = SVertices[index].z; }
			}
			
			if (SVertices[index].y > YMax)
			{
				if (SVertices[index].z > HighB) { HighB = SVertices[index].z; }
				if (SVertices[index].z < LowB) { LowB = SVertices[index].z; }
			}
		}
		
		Debug.Log("A Side: " + (HighA - LowA) + " / B Side: " + (HighB - LowB));
		Debug.Log("Min: " + LowA + " / " + LowB);
		Debug.Log("Max: " + HighA + " / " + HighB);
		
		// If the widths differ, no welds are added and Offset is left as it was.
		if (Math.Round(HighA - LowA, 3) == Math.Round(HighB - LowB, 3))
		{
			Offset = LowB - LowA;
			Debug.Log("Weld Offset: " + Offset);
			
			for (int i = 0; i < SVertices.Length; i++)
			{
				if (SVertices[i].y <= YMin)
				{
					Vector3 Candidate = new Vector3(SVertices[i].x, B.max.y, SVertices[i].z);
					
					for (int j = 0; j < SVertices.Length; j++)
					{
						if (i == j)
						{
							continue;
						}
						
						if (SVertices[j].y < YMax)
						{
							continue;
						}
						
						bool Match = false;
						
						// The top vertex's z less the offset meets the bottom one, as Create shifts
						// each following copy by +Offset in Z.
						if (CloseEnough(SVertices[i].x, SVertices[i].z, SVertices[j].x, (SVertices[j].z - Offset)))
						{
							Match = true;
						}
						
						if (IgnoreNormals == false)
						{
							if (!CloseEnough(MeshToReplicate.normals[i].x, MeshToReplicate.normals[i].y, MeshToReplicate.normals[i].z, MeshToReplicate.normals[j].x, MeshToReplicate.normals[j].y, MeshToReplicate.normals[j].z))
							{
								Match = false;
							}
						}
						
						if (Match)
						{
							Welds.Add(new Weld(i, j));
							
							break;
						}
						
					}
				}
				
				ItemLength = B.size.y;
			}
		}
	}
	
	
	public void Rebuild()
	{
		Init();
	}
	
	/// <summary>
	/// Rebuilds the output from scratch on each call. For each ReplicationPoint it computes
	/// ReplicationCount = size / ItemLength, emits that many whole copies plus one partial copy for
	/// the fraction, and carries Mat forward so the next point starts where this one ended.
	/// Example: size 3 and ItemLength 1.2 give 2.5, so two whole copies and a half copy cut 0.6
	/// above the source's minimum Y. Vertices and per-submesh triangles are gathered in lists and
	/// written to the mesh only at the end.
	/// </summary>
	public void Create()
	{
		

		MeshFilter MF = gameObject.GetComponent<MeshFilter>();
		if (MF == null)
		{
			MF = gameObject.AddComponent<MeshFilter>();
		}
		
		// The existing shared mesh is reused and cleared, so repeated Create calls rewrite one
		// asset instead of making a new mesh each time; the source mesh itself is never reused.
		Mesh NewMesh = MF.sharedMesh;
		if (NewMesh == null || NewMesh == MeshToReplicate)
		{
			NewMesh = new Mesh();
			
			NewMesh.name = "Replicated Mesh";
			MF.sharedMesh = NewMesh;
		}
		
		// WeldLookup, ItemLength and Offset still come from the last Init, so the indices they
		// hold must match these freshly read arrays.
		SVertices = MeshToReplicate.vertices;
		SUVs = MeshToReplicate.uv;
		SNormals = MeshToReplicate.normals;
		
		List<Vector3> Vertices = new List<Vector3>();
		List<Vector2> UVs = new List<Vector2>();
		List<Vector2> UV2 = new List<Vector2>();
		List<int> Triangles = null;
		List<Vector3> Normals = new List<Vector3>();
		
		//----- Multiple Triangle Array Code, one list per submesh.
		SubMesh[] Meshes = new SubMesh[MeshToReplicate.subMeshCount];
		for (int index = 0; index < Meshes.Length; index++)
		{
			Meshes[index] = new SubMesh();
		}
		
		Triangles = Meshes[0].Triangles;
		//-----
		
		if (RepPoint == null)
		{
			// A missing array becomes one straight point of size 3, so Create on an unset
			// component still fills a length of 3.
			RepPoint = new ReplicationPoint[1];
			
			RepPoint[0] = new ReplicationPoint();
			RepPoint[0].size = 3f;
			RepPoint[0].rotation = Quaternion.identity;
			RepPoint[0].spin = 0f;
			RepPoint[0].segmentstyle = ReplicationPoint.Style.straight;
		}
		
		int P = 0;
		
		
		//Find total length
		float MaxLength = 0f;
		foreach (ReplicationPoint R in RepPoint)
		{
			// MaxLength, the sum of all sizes, turns curLength into a 0 to 1 fraction stored as
			// the Y of UV2 entries for partial-copy vertices.
			MaxLength += R.size;
		}
		
		ReplicationPoint Point = RepPoint[P];
		Vector3 PointDirection = new Vector3(0, 1, 0);
		
		Vector3 Scale = new Vector3(1, 1, 1);
		//Hackish code, so the matrix doesn't mess with original vertex positions for welding vs stock mesh
		Matrix4x4 StartMat = Matrix4x4.TRS(Vector3.zero, Quaternion.LookRotation(PointDirection), Scale);
		
		// Mat is the running transform: each whole copy is placed with it, then it is multiplied
		// by a local step, so steps accumulate in the start frame.
		Mat = StartMat;
		
		float curLength = 0;
		
		while (true)
		{
			// A point shorter than ItemLength gives a count below 1, hence no whole copies and
			// only a partial.
			float ReplicationCount = (Point.size / ItemLength);
			
			//Get the whole number of replications
			for (int replicationNum = 0; replicationNum < (int)ReplicationCount; replicationNum++)
			{
				curLength += ItemLength;
				
				// VertexIndex is where this copy's vertices begin in the output, so source index i
				// becomes VertexIndex + i.
				int VertexIndex = Vertices.Count;
				for (int vertIndex = 0; vertIndex < SVertices.Length; vertIndex++)
				{
					Vertices.Add(Mat.MultiplyPoint(SVertices[vertIndex]));
					
					if (SUVs != null)
					{
						if (SUVs.Length > 0)
						{
							UVs.Add(SUVs[vertIndex]);
							UV2.Add(new Vector2(SUVs[vertIndex].x, 0));
						}
					}
					
					Normals.Add(SNormals[vertIndex]);
				}
				
				//-----
				//Loop through each submesh and add its triangles to the matching 
				//triangle array, based on the MeshToReplicate triangles
				for (int subMeshIndex = 0; subMeshIndex < MeshToReplicate.subMeshCount; subMeshIndex++)
				{
					// Each submesh's triangles go to the matching output list with the same
					// offset, keeping the per-submesh split.
					Tris = MeshToReplicate.GetTriangles(subMeshIndex);
					
					Triangles = Meshes[subMeshIndex].Triangles;
					
					for (int tI = 0; tI < Tris.Length; tI++)
					{
						int NewIndex = Tris[tI] + VertexIndex;
						// From the second whole copy of a point on, a bottom-seam corner is
						// redirected to the previous copy's top vertex, whose block starts at
						// VertexIndex - SVertices.Length. Example: 10 source vertices, weld 2 to
						// 7, third copy starting at 20, so corner 2 becomes 20 - 10 + 7 = 17; the
						// copy's own vertex 22 is still appended but no triangle uses it.
						if (WeldLookup.ContainsKey(Tris[tI]))
						{
							if (replicationNum > 0)
							{
								NewIndex = VertexIndex - SVertices.Length + WeldLookup[Tris[tI]];
							}
						}					
						
						Triangles.Add(NewIndex);
					}
				}
				
				// Each step moves one item height in Y plus Offset in Z in Mat's local frame, so
				// with an offset source each copy shifts sideways by Offset.
				Matrix4x4 Translate = Matrix4x4.TRS(new Vector3(0, ItemLength, Offset), Quaternion.identity, Scale);
				
				Mat = Mat * Translate;
				
			}
			
			
			//Get any partials
			float remain = ReplicationCount - (int)ReplicationCount;
			// CutHeight is in source space: remain 0.5 with bounds from -1 to 1 cuts at y 0. When
			// size is an exact multiple of ItemLength, remain is 0 and only vertices on the bottom
			// boundary are kept.
			float CutHeight = (remain * ItemLength) + MeshToReplicate.bounds.min.y;
			
			
			
			
			//Add to the curlength, which started on boundary, by the remainder*ItemLength
			curLength += ItemLength * remain;
			
			// OriginalSize marks the end of the whole copies, so OriginalSize - SVertices.Length
			// is where the last whole copy starts; welded partial vertices point into it.
			int OriginalSize = Vertices.Count;
			// Only vertices at or below CutHeight get an entry, mapping source index to output
			// index; triangles below are classified by how many corners it holds.
			Dictionary<int, int> Conversion = new Dictionary<int, int>();
			
			
			//Add Partial
			for (int vIndex = 0; vIndex < SVertices.Length; vIndex++)
			{
				if (SVertices[vIndex].y <= CutHeight)
				{
					Vertices.Add(Mat.MultiplyPoint(SVertices[vIndex]));
					Normals.Add(SNormals[vIndex]);
					
					if (SUVs != null)
					{
						if (SUVs.Length > 0)
						{
							UVs.Add(SUVs[vIndex]);
							UV2.Add(new Vector2(SUVs[vIndex].x, (curLength / MaxLength)));
						}
					}
					
					//Is Weld Point (2)
					if (WeldLookup.ContainsKey(vIndex) && ReplicationCount >= 1)
					{
						// A kept bottom-seam vertex reuses the previous whole copy's top-seam
						// vertex; with no whole copy at this point it keeps its own.
						Conversion.Add(vIndex, OriginalSize - SVertices.Length + WeldLookup[vIndex]);
					}
					else
					{
						Conversion.Add(vIndex, Vertices.Count - 1);
					}
					
				}	//Add to Item List
			}	//End Vertices List
			
		//-----------------------------
			
			//Add Triangles For Partial
			for (int subMeshIndex = 0; subMeshIndex < MeshToReplicate.subMeshCount; subMeshIndex++)
			{
				Tris = MeshToReplicate.GetTriangles(subMeshIndex);
				
				Triangles = Meshes[subMeshIndex].Triangles;
				
				for (int tIndex = 0; tIndex < Tris.Length; tIndex += 3)
				{
					// Match counts kept corners: 0 drops the triangle, 3 copies it, 1 shrinks it
					// to the kept corner plus two cut points, and 2 turns the kept quadrilateral
					// into two triangles.
					int Match = 0;
					
					//Find out if we have half a triangle worth of data
					//	See if any of the triangle verts are in the conversion list
					
					for (int check = tIndex; check < tIndex + 3; check++)
					{
						if (Conversion.ContainsKey(Tris[check]))
							Match++;
					}
					
					//Quick check, if no matches, continue
					if (Match == 0)
					{
						continue;
					}
					
					//Add full triangle
					if (Match == 3)
					{
						int AddItem = Conversion[Tris[tIndex]];
						// Welded corners resolve to the last whole copy's top vertex, the same
						// index Conversion already holds for them.
						if (WeldLookup.ContainsKey(Tris[tIndex]) && ReplicationCount >= 1)
						{
							AddItem = OriginalSize - SVertices.Length + WeldLookup[Tris[tIndex]];
						}
						Triangles.Add(AddItem);
						
						AddItem = Conversion[Tris[tIndex + 1]];
						if (WeldLookup.ContainsKey(Tris[tIndex + 1]) && ReplicationCount >= 1)
						{
							AddItem = OriginalSize - SVertices.Length + WeldLookup[Tris[tIndex + 1]];
						}
						Triangles.Add(AddItem);
						
						AddItem = Conversion[Tris[tIndex + 2]];
						if (WeldLookup.ContainsKey(Tris[tIndex + 2]) && ReplicationCount >= 1)
						{
							AddItem = OriginalSize - SVertices.Length + WeldLookup[Tris[tIndex + 2]];
						}
						Triangles.Add(AddItem);
					}
					
					//Add Triangle with 2 intersecting lines
					
					if (Match == 1)
					{
						int A = Tris[tIndex];
						int B = Tris[tIndex + 1];
						int C = Tris[tIndex + 2];
						
						bool AF = false;
						bool BF = false;
						bool CF = false;
						
						if (Conversion.ContainsKey(A))
						{
							AF = true;
						}
						
						if (Conversion.ContainsKey(B))
						{
							BF = true;
						}
						
						if (Conversion.ContainsKey(C))
						{
							CF = true;
						}
						
						//A is good, cut to D and E
						if (AF == true)
						{
							if ((BF == false) && (CF == false))
							{
								// TrimLine gives where edges AB and AC reach CutHeight; each new
								// vertex takes the UV and normal of the dropped corner it replaces
								// rather than interpolated values, and its index replaces that
								// corner so the triangle keeps its winding.
								Vector3 AB = TrimLine(SVertices[A], SVertices[B], CutHeight);
								Vector3 AC = TrimLine(SVertices[A], SVertices[C], CutHeight);
								
								A = Conversion[A];
								
								Vertices.Add(Mat.MultiplyPoint(AB));
								if (SUVs.Length > 0)
								{
									UVs.Add(SUVs[B]);
									UV2.Add(new Vector2(SUVs[B].x, (curLength / MaxLength)));
								}
								Normals.Add(SNormals[B]);
								B = Vertices.Count - 1;
								
								Vertices.Add(Mat.MultiplyPoint(AC));
								if (SUVs.Length > 0)
								{
									UVs.Add(SUVs[C]);
									UV2.Add(new Vector2(SUVs[C].x, (curLength / MaxLength)));
								}
								Normals.Add(SNormals[C]);
								C = Vertices.Count - 1;
								
							}
							
						}
						
						//B is Good
						if (AF == false)
						{
							// Same cut with B as the kept corner; A and C are replaced in place so
							// the A, B, C order and facing are kept.
							if (BF == true)
							{
								if (CF == false)
								{	
									Vector3 BA = TrimLine(SVertices[B], SVertices[A], CutHeight);
									Vector3 BC = TrimLine(SVertices[B], SVertices[C], CutHeight);
									
									B = Conversion[B];
									
									Vertices.Add(Mat.MultiplyPoint(BA));
									if (SUVs.Length > 0)
									{
										UVs.Add(SUVs[A]);
										UV2.Add(new Vector2(SUVs[A].x, (curLength / MaxLength)));
									}
									Normals.Add(SNormals[A]);
									A = Vertices.Count - 1;
									
									Vertices.Add(Mat.MultiplyPoint(BC));
									if (SUVs.Length > 0)
									{
										UVs.Add(SUVs[C]);
										UV2.Add(new Vector2(SUVs[C].x, (curLength / MaxLength)));
									}
									Normals.Add(SNormals[C]);
									C = Vertices.Count - 1;
								}
							}
						}
						
						//C is Good
						if (AF == false)
						{
							// Same cut with C as the kept corner; A and B are replaced in place.
							if (BF == false)
							{
								if (CF == true)
								{	
									Vector3 CA = TrimLine(SVertices[C], SVertices[A], CutHeight);
									Vector3 CB = TrimLine(SVertices[C], SVertices[B], CutHeight);
									
									C = Conversion[C];
									
									Vertices.Add(Mat.MultiplyPoint(CA));
									if (SUVs.Length > 0)
									{
										UVs.Add(SUVs[A]);
										UV2.Add(new Vector2(SUVs[A].x, (curLength / MaxLength)));
									}
									Normals.Add(SNormals[A]);
									A = Vertices.Count - 1;
									
									Vertices.Add(Mat.MultiplyPoint(CB));
									if (SUVs.Length > 0)
									{
										UVs.Add(SUVs[B]);
										UV2.Add(new Vector2(SUVs[B].x, (curLength / MaxLength)));
									}
									Normals.Add(SNormals[B]);
									B = Vertices.Count - 1;
								}
							}
						}
						
						// With Match 1 exactly one branch above runs, so A, B and C are now all
						// output indices.
						Triangles.Add(A);
						Triangles.Add(B);
						Triangles.Add(C);
					}
					
					if (Match == 2) 
					{
						int A = Tris[tIndex];
						int B = Tris[tIndex + 1];
						int C = Tris[tIndex + 2];
						
						bool AF = false;
						bool BF = false;
						bool CF = false;
						
						if (Conversion.ContainsKey(A))
						{
							AF = true;
						}

						if (Conversion.ContainsKey(B))
						{
							BF = true;
						}
						
						if (Conversion.ContainsKey(C))
						{
							CF = true;
						}
						
						if (AF == true)
						{
							if (BF == true)
							{
								if (CF == false)
								{
									// With C dropped, the cut points on AC and BC plus kept A and
									// B form a quadrilateral, split into triangles (GoodD, GoodC,
									// B) and (A, B, GoodC).
									Vector3 AD = TrimLine(SVertices[A], SVertices[C], CutHeight);
									Vector3 BD = TrimLine(SVertices[B], SVertices[C], CutHeight);
									
									A = Conversion[A];
									B = Conversion[B];
									
									Vertices.Add(Mat.MultiplyPoint(AD));
									if (SUVs.Length > 0)
									{
										UVs.Add(SUVs[C]);
										UV2.Add(new Vector2(SUVs[C].x, (curLength / MaxLength)));
									}
									Normals.Add(SNormals[C]);
									int GoodC = Vertices.Count - 1;
									
									Vertices.Add(Mat.MultiplyPoint(BD));
									if (SUVs.Length > 0)
									{
										UVs.Add(SUVs[C]);
										UV2.Add(new Vector2(SUVs[C].x, (curLength / MaxLength)));
									}
									Normals.Add(SNormals[C]);
									int GoodD = Vertices.Count - 1;
									
									Triangles.Add(GoodD);
									Triangles.Add(GoodC);
									Triangles.Add(B);
									
									Triangles.Add(A);
									Triangles.Add(B);
									Triangles.Add(GoodC);
									
									
								}
							}
						}
						
						if (AF == false)
						{
						
							if (BF == true)
							{
								if (CF == true)
								{
									// With A dropped, the cut points on BA and CA plus kept B and
									// C form the quadrilateral, split along the diagonal from B to
									// the CA cut point.
									Vector3 BA = TrimLine(SVertices[B], SVertices[A], CutHeight);
									Vector3 CA = TrimLine(SVertices[C], SVertices[A], CutHeight);
			
									B = Conversion[B];
									C = Conversion[C];
									
									Vertices.Add(Mat.MultiplyPoint(BA));
									if (SUVs.Length > 0)
									{
										UVs.Add(SUVs[A]);
										UV2.Add(new Vector2(SUVs[A].x, (curLength / MaxLength)));
									}
									Normals.Add(SNormals[A]);
									int GoodA = Vertices.Count - 1;
									
									Vertices.Add(Mat.MultiplyPoint(CA));
									if (SUVs.Length > 0)
									{
										UVs.Add(SUVs[A]);
										UV2.Add(new Vector2(SUVs[A].x, (curLength / MaxLength)));
									}
									Normals.Add(SNormals[A]);
									int GoodB = Vertices.Count - 1;
									
									Triangles.Add(B);
									Triangles.Add(GoodB);
									Triangles.Add(GoodA);
									
									Triangles.Add(GoodB);
									Triangles.Add(B);
									Triangles.Add(C);
									
								}
							}
						}

						if (AF == true)
						{
							if (BF == false)
							{
								if (CF == true)
								{
									// With B dropped, the quadrilateral of A, the AB cut, the CB
									// cut and C is split along the diagonal from the AB cut to C.
									Vector3 AB = TrimLine(SVertices[A], SVertices[B], CutHeight);
									Vector3 CB = TrimLine(SVertices[C], SVertices[B], CutHeight);
									
									A = Conversion[A];
									C = Conversion[C];
									
									Vertices.Add(Mat.MultiplyPoint(AB));
									if (SUVs.Length > 0)
									{
										UVs.Add(SUVs[B]);
										UV2.Add(new Vector2(SUVs[B].x, (curLength / MaxLength)));
									}
									
									Normals.Add(SNormals[B]);
									int GoodB = Vertices.Count - 1;
									
									Vertices.Add(Mat.MultiplyPoint(CB));
									
									if (SUVs.Length > 0)
									{
										UVs.Add(SUVs[B]);
										UV2.Add(new Vector2(SUVs[B].x, (curLength / MaxLength)));
									}
									
									Normals.Add(SNormals[B]);
									int GoodD = Vertices.Count - 1;

									Triangles.Add(GoodB);
									Triangles.Add(GoodD);
									Triangles.Add(C);

									Triangles.Add(A);
									Triangles.Add(GoodB);
									Triangles.Add(C);
								}
							}
						}
					}
				} //Triangle Index
			} //Mesh Submesh Index
			//--------------
			
			//Update to the next spot
			Matrix4x4 New = Matrix4x4.TRS(new Vector3(0, remain * ItemLength, remain * Offset), Quaternion.identity, Scale);
			
			// Advancing by remain * ItemLength in Y and remain * Offset in Z makes the next
			// point's first copy start exactly at this point's cut.
			Mat = Mat * New;
			
			//----------------
			
			RepPoint[P].position = Mat.MultiplyPoint(new Vector3(0, 0, 0));
			RepPoint[P].rotation = Quaternion.identity;
			
			//Iterate to next point
			P++;
			
			// Points are processed once each, strictly in array order.
			if (P >= RepPoint.Length)
			{
				break;
			}
			
			Point = RepPoint[P];
		}
		
		
		// Clearing first drops the reused mesh's old triangles, which could otherwise index past a
		// shorter new vertex array.
		NewMesh.Clear();
		
		NewMesh.vertices = Vertices.ToArray();
		// subMeshCount is set before SetTriangles because each submesh index must already exist.
		NewMesh.subMeshCount = Meshes.Length;
		
		//-----
		for (int index = 0; index < MeshToReplicate.subMeshCount; index++)
		{
			NewMesh.SetTriangles(Meshes[index].Triangles.ToArray(), index);
		}
		
		// UseOriginalNormals is never set true here, so normals are recalculated from the built
		// triangles.
		if (UseOriginalNormals)
		{
			NewMesh.normals = Normals.ToArray();
		}
		else
		{
			NewMesh.RecalculateNormals();
		}
		
		if (SUVs != null)
		{
			// UVs are written and RecalculateTangents run only when the source has more than one
			// UV; RecalculateTangents reads mesh.uv and mesh.normals, so it must follow both
			// assignments.
			if (SUVs.Length > 1)
			{
				NewMesh.uv = UVs.ToArray();
				RecalculateTangents(ref NewMesh);
			}
		}
		NewMesh.RecalculateBounds();
		NewMesh.Optimize();

	}
	
	
	
	/// <summary>
	/// Returns the point on segment A to B where y equals Cut, interpolating X and Z over the Y
	/// rise. Example: A (0,0,0), B (2,2,4), Cut 1 gives slopes 1 and 2 and the point (1,1,2). Every
	/// caller passes one end at or below Cut and the other above it, so B.y - A.y is never zero
	/// there.
	/// </summary>
	Vector3 TrimLine(Vector3 A, Vector3 B, float Cut)
	{
		//Cutting plane is along y, at the cut distance
		float Y = B.y - A.y;
		float XS = (B.x - A.x) / Y;
		float ZS = (B.z - A.z) / Y;
		
		float SDis = Cut - A.y;
		
		return new Vector3(A.x + (XS * SDis), Cut, A.z + (ZS * SDis));
	}
	

	void Update()
	{
	    
	}
	
	
	
	/// <summary>
	/// For each triangle it solves the edge vectors against the UV deltas for the directions of
	/// increasing U (sDir) and V (tDir), and adds them to per-vertex sums in tan1 and tan2, so
	/// shared vertices gather contributions from all their triangles. When the UV determinant div
	/// is 0, r is 0 and the triangle adds zero vectors. uv needs one entry per vertex for the
	/// indexing to hold.
	/// </summary>
	public static void RecalculateTangents(ref Mesh mesh)
    {
	      
	        int[] triangles = mesh.triangles;
	        Vector3[] vertices = mesh.vertices;
	        Vector2[] uv = mesh.uv;
	        Vector3[] normals = mesh.normals;
	     
	         
	        int triangleCount = triangles.Length;
	        int vertexCount = vertices.Length;
	     
	     
	        Vector3[] tan1 = new Vector3[vertexCount];
	        Vector3[] tan2 = new Vector3[vertexCount];
	        Vector4[] newTangents = new Vector4[vertexCount];
	     
	        for (long a = 0; a < triangleCount; a += 3)    
	        {
	            long i1 = triangles[a + 0];            
	            long i2 = triangles[a + 1];            
	            long i3 = triangles[a + 2];
	     
	            Vector3 v1 = vertices[i1];            
	            Vector3 v2 = vertices[i2];            
	            Vector3 v3 = vertices[i3];
	     
	            Vector2 w1 = uv[i1];
	            Vector2 w2 = uv[i2];
	            Vector2 w3 = uv[i3];
	     
	            float x1 = v2.x - v1.x;
	            float x2 = v3.x - v1.x;
	            float y1 = v2.y - v1.y;
	            float y2 = v3.y - v1.y;
	            float z1 = v2.z - v1.z;
	            float z2 = v3.z - v1.z;
	     
	            float s1 = w2.x - w1.x;
	            float s2 = w3.x - w1.x;
	            float t1 = w2.y - w1.y;
	            float t2 = w3.y - w1.y;
	     
	            float div = s1 * t2 - s2 * t1;
	            float r = div != 0f ? 1.0f / div : 0f;
	            Vector3 sDir  = new Vector3((t2 * x1 - t1 * x2) * r, (t2 * y1 - t1 * y2) * r,  (t2 * z1 - t1 * z2) * r);
	            Vector3 tDir = new Vector3((s1 * x2 - s2 * x1) * r, (s1 * y2 - s2 * y1) * r, (s1 * z2 - s2 * z1) * r);
	     
	            tan1[i1] += sDir;            
	            tan1[i2] += sDir;            
	            tan1[i3] += sDir;
	     
	            tan2[i1] += tDir;
	            tan2[i2] += tDir;
	            tan2[i3] += tDir;
	     
	        }
	    }
	}
