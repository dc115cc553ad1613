/*
 * Checks the procedural meshes the plant scene builds: pipes swept along points, a cross-section
 * copied end to end with welded seams, a copy that follows a spline, and flat line markings. Each
 * test reads the mesh from the named object's MeshFilter and checks its counts, bounds, index
 * ranges and winding. Some tests move a point and run one frame to see the mesh rebuilt.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MeshTests
{
	static Mesh MeshOf(string name) { return Scene.Object(name).GetComponent<MeshFilter>().sharedMesh; }
	/// <summary>
	/// Counts vertices by position rounded to three decimals, so two vertices that sit at one seam
	/// point count once.
	/// </summary>
	static int DistinctPositions(Mesh m) { return m.vertices.Select(v => v.ToString("F3")).Distinct().Count(); }

	/// <summary>The pipe section twice as long, its top seam shifted 0.5 along z, each side's first triangle starting at its top corner.</summary>
	static Mesh Slanted()
	{
		Mesh slanted = PlantScene.Section(8, 0.4f);
		// Each vertex's height doubles and it moves forward by half its height, so a vertex at y =
		// 1 ends at y = 2 and z + 0.5.
		slanted.vertices = slanted.vertices.Select(v => new Vector3(v.x, v.y * 2, v.z + v.y * 0.5f)).ToArray();
		int[] t = slanted.triangles;
		// Steps six indices at a time, two triangles per side, and cyclically rotates only the
		// first triangle's three indices, so its first index changes while its winding and facing
		// stay the same.
		for(int i = 0; i < t.Length; i += 6)
			t = t.Take(i).Concat(new[] { t[i + 2], t[i], t[i + 1] }).Concat(t.Skip(i + 3)).ToArray();
		slanted.triangles = t;
		return slanted;
	}

	[Fact]
	public void DynamicPipelineSweepsRingsAlongStraightAndNinetyPoints()
	{
		Scene.Start();
		DynamicPipeline line = Scene.Object("Crossover Main").GetComponent<DynamicPipeline>();
		Mesh m = MeshOf("Crossover Main");
		Assert.Equal((1 + 1 + 4 + 1) * 8, m.vertexCount);
		// Six bands join the seven rings, and each band has eight sides of two triangles, giving
		// 96 triangles.
		Assert.Equal(6 * 8 * 2, m.triangles.Length / 3);
		// The first two rings lie 0.75 from the vertical axis through x = 0, z = 0, so the pipe
		// starts out running upward.
		foreach(Vector3 v in m.vertices.Take(16))
			Assert.Equal(0.75f, new Vector2(v.x, v.z).magnitude, 3);
		Assert.Equal(new Vector3(0, 8, 0), line.PipePoints[0].position);
		Assert.Equal(new Vector3(0, 9, 1), line.PipePoints[1].position);
		Assert.Equal(new Vector3(0, 9, 17), line.PipePoints[2].position);
		// Vertices from 48 on, the last ring, lie 0.75 from the line x = 0, y = 9 that runs along
		// z, so the pipe ends running horizontally.
		foreach(Vector3 v in m.vertices.Skip(48))
			Assert.Equal(0.75f, new Vector2(v.x, v.y - 9).magnitude, 3);
	}

	[Fact]
	public void DynamicPipeline2FollowsItsPointsAndRebuildsWhenOneMoves()
	{
		Scene.Start();
		Mesh m = MeshOf("Bypass Pipe");
		Assert.True(m.bounds.min.z < 0.5f && m.bounds.max.z > 20);
		Assert.InRange(m.bounds.max.x, 28, 28.6f);
		// Moving a point and running one frame is enough for the pipe to rebuild, and its right
		// edge follows the point to about x = 35.
		Scene.Object("Bypass Point 2").transform.position = new Vector3(35, 4, 10);
		Host.Frame();
		m = MeshOf("Bypass Pipe");
		Assert.InRange(m.bounds.max.x, 34, 36);
		GameObject copy = (GameObject)Object.Instantiate(Scene.Object("Bypass Pipe"));
		Host.Frame();
		// A copy of the pipe builds its own mesh instead of sharing the original's.
		Assert.NotSame(m, copy.GetComponent<MeshFilter>().sharedMesh);
	}

	[Fact]
	public void DynamicReplicationCopiesTheSectionAlongItsPointsWeldingTheSeams()
	{
		Scene.Start();
		DynamicReplication rep = Scene.Object("Gas Main").GetComponent<DynamicReplication>();
		Assert.Equal(8, rep.WeldLookup.Count);
		// Every welded vertex maps to the vertex eight indices higher.
		Assert.All(rep.WeldLookup, w => Assert.Equal(w.Key + 8, w.Value));
		Mesh m = MeshOf("Gas Main");
		Assert.Equal(-5 - 3, m.bounds.min.z, 3);
		Assert.Equal(0, m.bounds.max.z, 3);
		// After welding, 8 × 9 = 72 distinct positions remain, which is nine rings of eight.
		Assert.Equal(8 * (8 + 1), DistinctPositions(m));
		Assert.Equal(m.vertexCount, m.uv.Length);

		Mesh slanted = Slanted();
		GameObject g = new GameObject("Slanted Main");
		rep = g.AddComponent<DynamicReplication>();
		rep.MeshToReplicate = slanted;
		g.AddComponent<MeshFilter>().sharedMesh = slanted;
		rep.RepPoint = new[] { new ReplicationPoint { size = 1 }, new ReplicationPoint { size = 2 }, new ReplicationPoint { size = 3 } };
		Assert.DoesNotContain("Exception", Scene.Log(() => Host.Frame()));
		Assert.Equal(8, rep.WeldLookup.Count);
		m = g.GetComponent<MeshFilter>().sharedMesh;
		// The source mesh keeps its 16 vertices, so replication does not edit it.
		Assert.Equal(16, slanted.vertexCount);
		// The sizes 1 + 2 + 3 add up to 6, the depth reached along negative z.
		Assert.Equal(-6, m.bounds.min.z, 3);
		Assert.All(m.triangles, i => Assert.InRange(i, 0, m.vertexCount - 1));
		Vector3[] mv = m.vertices;
		int[] mt = m.triangles;
		// Skips near-degenerate triangles, then requires each normal to point away from the
		// sheared tube's axis, so the rotated first triangles from Slanted must keep their outward
		// winding after replication.
		for(int i = 0; i < mt.Length; i += 3)
		{
			Vector3 a = mv[mt[i]], b = mv[mt[i + 1]], c = mv[mt[i + 2]];
			Vector3 mid = (a + b + c) / 3, n = Vector3.Cross(b - a, c - a);
			Assert.True(n.magnitude < 0.001f || Vector3.Dot(n, new Vector3(mid.x, mid.y + mid.z * 0.25f, 0)) > 0, "triangle " + i / 3 + " faces inward");
		}
	}

	[Fact]
	public void DynamicSplineReplicationFollowsItsPointsAndRebuildsWhenOneMoves()
	{
		Scene.Start();
		Assert.Equal(8, Scene.Object("Combustion Air Main").GetComponent<DynamicSplineReplication>().WeldLookup.Count);
		Mesh m = MeshOf("Combustion Air Main");
		Assert.InRange(m.bounds.max.x, -25.5f, -24);
		Assert.InRange(m.bounds.max.z, 44.5f, 45.5f);
		Scene.Object("Air Point 3").transform.position = new Vector3(-15, 1, 45);
		Host.Frame();
		Assert.InRange(MeshOf("Combustion Air Main").bounds.max.x, -15.5f, -14);
		Mesh air = MeshOf("Combustion Air Main");
		Vector3[] av = air.vertices;
		int[] at = air.triangles;
		// Every triangle of the rebuilt spline copy must have nonzero area.
		for(int i = 0; i < at.Length; i += 3)
			Assert.True(Vector3.Cross(av[at[i + 1]] - av[at[i]], av[at[i + 2]] - av[at[i]]).magnitude > 0.001f, "triangle " + i / 3 + " is flat");

		DynamicSplineReplication srep = Scene.Object("Combustion Air Main").GetComponent<DynamicSplineReplication>();
		srep.MeshToReplicate = Slanted();
		srep.Rebuild();
		Assert.Equal(8, srep.WeldLookup.Count);
		// Points two and three end up only 0.5 apart, a very short segment that must still build
		// without an exception.
		Scene.Object("Air Point 2").transform.position = new Vector3(-35, 1, 30.5f);
		Scene.Object("Air Point 3").transform.position = new Vector3(-35, 1, 31);
		Assert.DoesNotContain("Exception", Scene.Log(() => Host.Frame()));
	}

	[Fact]
	public void LineMarkingLaysQuadsAlongItsPointsAndTheCorner()
	{
		Scene.Start();
		GameObject g = new GameObject("Line");
		g.AddComponent<LineMarking>().Points = new[] { new Vector3(0, 0, 0), new Vector3(0, 0, 10), new Vector3(10, 0, 10) };
		Host.Frame();
		Mesh m = g.GetComponent<MeshFilter>().sharedMesh;
		// Three quads of two triangles each: one for each segment and one at the corner.
		Assert.Equal(3 * 2, m.triangles.Length / 3);
		// The marking reaches 0.1 to either side of its points, so min x is -0.1 and max z is
		// 10.1.
		Assert.Equal(-0.1f, m.bounds.min.x, 3);
		Assert.Equal(10, m.bounds.max.x, 1);
		Assert.Equal(10.1f, m.bounds.max.z, 1);
	}
}
