/*
 * Checks the generated world: four terrain chunks in a 2 by 2 grid whose edges meet, chunk 0's
 * props on the ground outside the safe zones, a nav mesh on the terrain, and the ring line at
 * radius 10.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class WorldTests
{
    [Fact]
    public void BuildsCentredChunksWeightedPropsNavMeshAndRings()
    {
        Game.Load();
        var world = World.Instance;
        Assert.Equal(4, world.groundGroup.childCount);
        var chunks = Enumerable.Range(0, 4).Select(i => GameObject.Find("Ground_0" + i)).ToArray();
        // Chunk 0 sits at (-8, 0, -8) and chunk 3 at the origin, so the chunks are 8 units apart
        // and meet at the centre.
        Assert.Equal(new Vector3(-8, 0, -8), chunks[0].transform.position);
        Assert.Equal(new Vector3(0, 0, 0), chunks[3].transform.position);
        var low = chunks[0].GetComponent<MeshFilter>().mesh.vertices;
        var high = chunks[1].GetComponent<MeshFilter>().mesh.vertices;
        Assert.Equal(81, low.Length);
        // Each chunk has 9 by 9 vertices. Index 8 * 9 + x is the last row of chunk 0, and its
        // heights must match the first row of chunk 1 so the seam has no step.
        for (int x = 0; x <= 8; x++)
            Assert.Equal(low[8 * 9 + x].y, high[x].y);

        var props = chunks[0].transform.Cast();
        Assert.Equal(8, props.Length);
        Assert.DoesNotContain(props, p => p.name.StartsWith("Stone"));
        foreach (var p in props)
        {
            float distance = new Vector2(p.position.x, p.position.z).magnitude;
            // Trees may stand from safeZoneRadius outward; other props only from
            // trueSafeZoneRadius.
            Assert.True(distance >= (p.name.StartsWith("Tree") ? world.safeZoneRadius : world.trueSafeZoneRadius));
            Assert.Equal(Game.Ground(p.position), p.position.y);
        }

        Assert.True(NavMesh.SamplePosition(new Vector3(1, 3, -2), out NavMeshHit hit, 5, -1));
        Assert.Equal(Game.Ground(hit.position), hit.position.y, 2);

        var ring = Game.Get<LineRenderer>("Ring");
        // The ring has one point per 2 units of a circle of radius 10: (int)(2π · 10 / 2) =
        // (int)31.4 = 31.
        Assert.Equal((int)(Mathf.PI * 2 * 10 / 2), ring.positionCount);
        var point = ring.GetPosition(5);
        Assert.Equal(10, new Vector2(point.x, point.z).magnitude, 3);
        Assert.Equal(Game.Ground(point) + world.lineYOffset, point.y, 4);
        world.SetLineRenderersVisibility(false);
        Assert.False(ring.enabled);
        world.SetLineRenderersVisibility(true);
        Assert.True(ring.enabled);
    }
}

static class TransformChildren
{
    /// <summary>
    /// Lists a transform's direct children in index order.
    /// </summary>
    public static Transform[] Cast(this Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild).ToArray();
}
