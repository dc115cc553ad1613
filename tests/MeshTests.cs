using System.Linq;
using UnityEngine;
using Xunit;

public class MeshTests
{
	static Mesh MeshOf(string name) { return Scene.Object(name).GetComponent<MeshFilter>().sharedMesh; }
	static int DistinctPositions(Mesh m) { return m.vertices.Select(v => v.ToString("F3")).Distinct().Count(); }

	[Fact]
	public void DynamicPipelineSweepsRingsAlongStraightAndNinetyPoints()
	{
		Scene.Start();
		DynamicPipeline line = Scene.Object("Crossover Main").GetComponent<DynamicPipeline>();
		Mesh m = MeshOf("Crossover Main");
		Assert.Equal((1 + 1 + 4 + 1) * 8, m.vertexCount);
		Assert.Equal(6 * 8 * 2, m.triangles.Length / 3);
		foreach(Vector3 v in m.vertices.Take(16))
			Assert.Equal(0.75f, new Vector2(v.x, v.z).magnitude, 3);
		Assert.Equal(new Vector3(0, 8, 0), line.PipePoints[0].position);
		Assert.Equal(new Vector3(0, 9, 1), line.PipePoints[1].position);
		Assert.Equal(new Vector3(0, 9, 17), line.PipePoints[2].position);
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
		Scene.Object("Bypass Point 2").transform.position = new Vector3(35, 4, 10);
		Host.Frame();
		m = MeshOf("Bypass Pipe");
		Assert.InRange(m.bounds.max.x, 34, 36);
	}

	[Fact]
	public void DynamicReplicationCopiesTheSectionAlongItsPointsWeldingTheSeams()
	{
		Scene.Start();
		DynamicReplication rep = Scene.Object("Gas Main").GetComponent<DynamicReplication>();
		Assert.Equal(8, rep.WeldLookup.Count);
		Assert.All(rep.WeldLookup, w => Assert.Equal(w.Key + 8, w.Value));
		Mesh m = MeshOf("Gas Main");
		Assert.Equal(-5 - 3, m.bounds.min.z, 3);
		Assert.Equal(0, m.bounds.max.z, 3);
		Assert.Equal(8 * (8 + 1), DistinctPositions(m));
		Assert.Equal(m.vertexCount, m.uv.Length);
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
	}

	[Fact]
	public void LineMarkingLaysQuadsAlongItsPointsAndTheCorner()
	{
		Scene.Start();
		GameObject g = new GameObject("Line");
		g.AddComponent<LineMarking>().Points = new[] { new Vector3(0, 0, 0), new Vector3(0, 0, 10), new Vector3(10, 0, 10) };
		Host.Frame();
		Mesh m = g.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(3 * 2, m.triangles.Length / 3);
		Assert.Equal(-0.1f, m.bounds.min.x, 3);
		Assert.Equal(10, m.bounds.max.x, 1);
		Assert.Equal(10.1f, m.bounds.max.z, 1);
	}
}
