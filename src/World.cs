/*
 * Builds the terrain at Awake as a mapSize by mapSize grid of mesh chunks centred on the origin,
 * each with its own collider and NavMeshSurface, with heights from summed Perlin noise. It then
 * scatters weighted random props, parents them under the first chunk and bakes every surface, so
 * the NavMeshes are built after the props exist. GetHeightAtPosition is the single height
 * function: chunk vertices, prop placement, the test transform and the animated boundary rings all
 * sample it, which keeps them on one surface. Every frame the rings are redrawn, and with
 * autoUpdate on the chunks are destroyed and rebuilt.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class World : Singleton<World>
{
    [SerializeField] public int   chunkSize        = 32;
    [SerializeField] public int   mapSize          = 4;
    [SerializeField] public int   worldLimits      = 128;
    [SerializeField] public float noiseScale       = 1;
    [SerializeField] public float noiseHeight      = 1;
    [SerializeField] public int   noisePasses      = 4;
    [SerializeField] public Transform groundGroup;
    private List<NavMeshSurface> navMeshes = new List<NavMeshSurface>();
    [SerializeField] public Transform testTransform;
    [SerializeField] public Material   groundMaterial;
    [SerializeField] public LayerMask  charactersLayerMask;

    [SerializeField] public int safeZoneRadius     = 8;
    [SerializeField] public int trueSafeZoneRadius = 2;

    [SerializeField] public float      lineVertexSpacing = 4;
    [SerializeField] public float      lineSpeed         = 2;
    [SerializeField] public float      lineYOffset       = 1;
    [SerializeField] public LineRenderer[] lineRenderers;

    [Space(10)]
    [SerializeField] public int vegetationCount = 0;
    [SerializeField] public WorldProp[] vegetation;

    
    [SerializeField] public bool autoUpdate = false;

    /// <summary>
    /// Half the total grid width; with chunkSize 32 and mapSize 4 this is 64, so the grid spans -64
    /// to 64 on x and z.
    /// </summary>
    private float mapRadius => chunkSize * mapSize / 2.0f;
    private void Awake()
    {
        Generate();
        GenerateVegetation();
    }

    private void Update()
    {
        SetLineRenderers();
        
        if (autoUpdate)
        {
            // Destroy is deferred to the end of the frame, so old and new chunks coexist until
            // then.
            CleanChunks();
            Generate();
        }

        if (testTransform)
        {
            testTransform.position = new Vector3(testTransform.position.x, GetHeightAtPosition(testTransform.position), testTransform.position.z);
        }
    }

    private void Generate()
    {
        groundGroup.position = Vector3.zero;
        navMeshes = new List<NavMeshSurface>();

        int index = 0;

        for (int x = 0; x < mapSize; x++)
        {
            for (int z = 0; z < mapSize; z++)
            {
                Transform t = new GameObject().transform;
                // Chunk origins step by chunkSize from -mapRadius; for the 32 and 4 defaults they
                // are -64, -32, 0 and 32 on each axis.
                t.position                   = new Vector3(x, 0, z) * chunkSize - new Vector3(mapRadius, 0, mapRadius);
                t.gameObject.layer = LayerMask.NameToLayer("Environment");
                // The 0# format pads to at least two digits, giving Ground_00 to Ground_15 for a 4
                // by 4 map.
                string name = "Ground_" + index.ToString("0#");
                t.name                       = name;
                t.SetParent(groundGroup);
                MeshFilter filter   = t.gameObject.AddComponent<MeshFilter>();
                MeshRenderer renderer = t.gameObject.AddComponent<MeshRenderer>();

                Mesh mesh = filter.mesh = new Mesh();
                mesh.name   = name + "_Mesh";
                // Each side has chunkSize + 1 vertices so a chunk's edge reaches the next chunk:
                // 33 by 33 = 1089 for size 32. With the default 16-bit index format a chunk must
                // stay within 65535 vertices.
                Vector3[] verts = new Vector3[(chunkSize +1) * (chunkSize +1)];
                Vector2[] uvs = new Vector2[verts.Length];
                Vector4[] tangents = new Vector4[verts.Length];

                Vector4 tangent = new Vector4(1, 0, 0, -1);
                for (int i = 0, z2 = 0; z2 <= chunkSize; z2++)
                {
                    for (int x2 = 0; x2 <= chunkSize; x2++)
                    {
                        // Heights are sampled at world positions, so vertices on shared chunk
                        // edges get identical heights and the seams close.
                        verts[i] = new Vector3(x2, GetHeightAtPosition(t.position + new Vector3(x2, 0, z2)), z2);
                        uvs[i] = new Vector2(x2 / (float)chunkSize, z2 / (float)chunkSize);
                        tangents[i] = tangent;
                        i++;
                    }
                }
                mesh.vertices = verts;
                mesh.uv = uvs;
                mesh.tangents = tangents;

                // Two triangles of three indices per quad: 32 * 32 * 6 = 6144 entries for size 32.
                int[] tris = new int[chunkSize * chunkSize * 6];

                // The outer vi++ skips the last vertex of each row, which has no quad to its
                // right.
                for (int ti = 0, vi = 0, z2 = 0; z2 < chunkSize; z2++, vi++)
                {
                    for (int x2 = 0; x2 < chunkSize; x2++, ti += 6, vi++)
                    {
                        // The quad's triangles are (vi, vi+row, vi+1) and (vi+1, vi+row, vi+row+1)
                        // with row = chunkSize + 1, wound clockwise seen from above so they face
                        // up.
                        tris[ti] = vi;

                        tris[ti + 2] = tris[ti + 3] = vi + 1;
                        tris[ti + 4] = tris[ti + 1] = vi + chunkSize + 1;
                        tris[ti + 5] = vi + chunkSize + 2;
                    }
                }

                mesh.triangles = tris;

                mesh.RecalculateNormals();
                mesh.RecalculateBounds();
                
                renderer.sharedMaterial = groundMaterial;
                t.gameObject.AddComponent<MeshCollider>();

                NavMeshSurface navMeshSurface = t.gameObject.AddComponent<NavMeshSurface>();
                // Each surface bakes from the physics colliders of its chunk and that chunk's
                // children, which is why props are parented under the first chunk.
                navMeshSurface.useGeometry = NavMeshCollectGeometry.PhysicsColliders;
                navMeshSurface.collectObjects = CollectObjects.Children;
                navMeshSurface.layerMask = charactersLayerMask;
                navMeshes.Add(navMeshSurface);

                index++;
            }
        }
    }

    void CleanChunks()
    {
        for (int i = groundGroup.childCount - 1; i >= 0; i--)
        {
            Destroy(groundGroup.GetChild(i).GetComponent<MeshFilter>().mesh);
            Destroy(groundGroup.GetChild(i).gameObject);
        }
    }

    public float GetHeightAtPosition(Vector3 position)
    {
        // Every pass samples at the same scale, shifted by i times fixed offsets, and adds roughly
        // -0.5 to 0.5 times noiseHeight, so 4 passes at height 1 give about -2 to 2.
        position /= noiseScale;
        float height = 0;
        float offsetX = 0.3791600f;
        for (int i = 0; i < noisePasses; i++)
        {
            height += (Mathf.PerlinNoise(position.x + i * offsetX, position.z + i * 0.714f) - 0.5f) * noiseHeight;
        }

        return height;
    }

    public void SetHeightedPosition(Transform t)
    {
        t.position = new Vector3(t.position.x, GetHeightAtPosition(t.position), t.position.z);
    }
    
    private void GenerateVegetation()
    {
        int weightCount = 0;
        for (int i = 0; i < vegetation.Length; i++)
        {
            // The weights sum to the roll range; weights 100 and 50 give a total of 150.
            weightCount += vegetation[i].weight;
        }

        for (int i = 0; i < vegetationCount; i++)
        {
            int index = -1;
            // The roll lies in [0, weightCount); entries with zero total weight would leave index
            // at -1.
            int roll = Random.Range(0, weightCount);
            for (int v = 0; v < vegetation.Length; v++)
            {
                // Subtracts each weight until the roll falls inside one: roll 120 passes the first
                // entry (120 - 100 = 20) and lands on the second, since 20 < 50.
                if (roll >= vegetation[v].weight)
                {
                    roll -= vegetation[v].weight;
                }
                else
                {
                    index = v;
                    break;
                }
            }

            Transform t = Instantiate(vegetation[index].prop, transform);
            // Parenting under the first chunk puts every prop into that surface's child collection
            // for the bake below.
            t.SetParent(navMeshes[0].transform);

            // Props allowed outside the limits spread over mapRadius; the others spread over
            // worldLimits.
            float radius = vegetation[index].canSpawnOutsideWorldLimits ? mapRadius : worldLimits;
            Vector2 pos = Random.insideUnitCircle * radius;
            if (!vegetation[index].canSpawnInSafeZone)
            {
                if (pos.magnitude < safeZoneRadius)
                {
                    // A point inside the safe zone keeps its direction and moves to a random
                    // distance between safeZoneRadius and the spawn radius.
                    pos = pos.normalized * Random.Range(safeZoneRadius, radius);
                }
            }

            // The inner zone applies to every prop, including those allowed in the safe zone.
            if (pos.magnitude < trueSafeZoneRadius)
            {
                pos = pos.normalized * Random.Range(trueSafeZoneRadius, radius);
            }
            
            t.position = new Vector3(pos.x, 0, pos.y);
            t.rotation = Quaternion.Euler(0, Random.Range(0, 360f), 0);
            // The curve maps a uniform 0 to 1 roll to a scale; the default curve gives 0.9 to 1.1.
            t.localScale = Vector3.one * vegetation[index].scaleRandomnessCurve.Evaluate(Random.Range(0, 1.0f));
            SetHeightedPosition(t);
        }

        // Baking runs once, after all props are placed, so the placed props are included in the
        // bake.
        foreach (var navMesh in navMeshes)
        {
            navMesh.BuildNavMesh();
        }
    }
    
    void SetLineRenderers()
    {

        for (int i = 0; i < lineRenderers.Length; i++)
        {
            // Each ring sits 0.25 further out than the one before it.
            float radius = worldLimits + i * 0.25f;

            float circumference = Mathf.PI * 2 * radius;
            // The vertex count follows the circumference: worldLimits 128 and spacing 4 give about
            // 804 / 4 = 201 vertices, about 1.79 degrees apart.
            int vertCount = (int)(circumference / lineVertexSpacing);
            float angleStep = 360f/vertCount;
            // Used as degrees in the rotation below, so the ring turns by lineSpeed /
            // circumference degrees per second.
            float offset = Time.time * lineSpeed / circumference;
            
            LineRenderer line = lineRenderers[i];
            line.positionCount = vertCount;

            for (int ii = 0; ii < vertCount; ii++)
            {
                Vector3 currentPos = Quaternion.Euler(0, offset + ii * angleStep, 0) * Vector3.forward * radius;
                // Each vertex follows the terrain height plus lineYOffset.
                Vector3 newPos = new Vector3(currentPos.x, GetHeightAtPosition(currentPos) + lineYOffset, currentPos.z);
                line.SetPosition(ii, newPos);
            }
        }
    }

    public void SetLineRenderersVisibility(bool visibility)
    {
        foreach (var line in lineRenderers)
        {
            line.enabled = visibility;
        }
    }

    [System.Serializable]
    public class WorldProp
    {
        public Transform      prop;
        /// <summary>
        /// A relative chance among the vegetation entries, not a percentage.
        /// </summary>
        public int            weight = 100;
        public AnimationCurve scaleRandomnessCurve = AnimationCurve.Linear(0, 0.9f, 1, 1.1f);
        public bool           canSpawnInSafeZone = true;
        public bool           canSpawnOutsideWorldLimits = true;
    }
}
