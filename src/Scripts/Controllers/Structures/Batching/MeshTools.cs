/*
 * Merges the meshes of many child objects into fewer combined meshes. Batch groups the enabled
 * renderers under blocksContainer by shared material and copies each group into Chunk objects
 * under batchContainer, starting a new chunk before it would pass 65000 vertices; the source
 * objects are left untouched. BatchOld merges every mesh under root, root's own included, into one
 * mesh on root with the first material found. Both run addFaces before addVertices so triangle
 * indices are offset by the vertices already held.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MeshTools
{
    /// <summary>
    /// Keeps a chunk below 65535, the most vertices a mesh with Unity's default 16-bit index format
    /// can address.
    /// </summary>
    private const int MaxVerticesInChunk = 65000;

    public static GameObject[] Batch(GameObject blocksContainer, GameObject batchContainer)
    {
        var chunks = new List<GameObject>();
        var materials = new List<Material>();
        var groups = new List<List<MeshFilter>>();
        foreach (var filter in blocksContainer.GetComponentsInChildren<MeshFilter>())
        {
            var renderer = filter.GetComponent<MeshRenderer>();
            if (filter.mesh == null || renderer == null || !renderer.enabled) continue;
            // materials and groups run in parallel: groups[i] holds every filter whose shared
            // material is materials[i], so no chunk mixes materials.
            int index = materials.IndexOf(renderer.sharedMaterial);
            if (index < 0)
            {
                materials.Add(renderer.sharedMaterial);
                groups.Add(new List<MeshFilter>());
                index = groups.Count - 1;
            }
            groups[index].Add(filter);
        }

        for (int i = 0; i < groups.Count; i++)
        {
            var vertices = new List<Vector3>();
            var triangles = new List<int>();
            var uv = new List<Vector2>();
            foreach (var filter in groups[i])
            {
                var meshVertices = filter.mesh.vertices;
                // A chunk is closed only if it already has vertices, so one oversized mesh still
                // gets a chunk; 60000 held plus an 8000-vertex mesh makes 68000, so the 60000 are
                // flushed first.
                if (vertices.Count > 0 && vertices.Count + meshVertices.Length > MaxVerticesInChunk)
                {
                    chunks.Add(createChunk(batchContainer, materials[i], vertices, triangles, uv));
                    vertices = new List<Vector3>();
                    triangles = new List<int>();
                    uv = new List<Vector2>();
                }
                // Faces first: the offset is the count before this mesh's vertices are appended,
                // so with 300 already held, index 2 becomes 302.
                addFaces(triangles, uv, filter.mesh, vertices.Count);
                addVertices(vertices, meshVertices, filter.transform, batchContainer.transform);
            }
            if (vertices.Count > 0)
                chunks.Add(createChunk(batchContainer, materials[i], vertices, triangles, uv));
        }

        return chunks.ToArray();
    }

    public static GameObject BatchOld(GameObject root, bool hideSources)
    {
        var vertices = new List<Vector3>();
        var triangles = new List<int>();
        var uv = new List<Vector2>();
        Material material = null;
        foreach (var filter in root.GetComponentsInChildren<MeshFilter>())
        {
            if (filter.mesh == null) continue;
            addFaces(triangles, uv, filter.mesh, vertices.Count);
            addVertices(vertices, filter.mesh.vertices, filter.transform, root.transform);

            var renderer = filter.GetComponent<MeshRenderer>();
            if (renderer == null) continue;
            if (material == null) material = renderer.sharedMaterial;
            if (hideSources && filter.gameObject != root) renderer.enabled = false;
        }

        var rootFilter = root.GetComponent<MeshFilter>();
        if (rootFilter == null) rootFilter = root.AddComponent<MeshFilter>();
        var rootRenderer = root.GetComponent<MeshRenderer>();
        if (rootRenderer == null) rootRenderer = root.AddComponent<MeshRenderer>();
        rootFilter.mesh = createMesh(root.name, vertices, triangles, uv);
        rootRenderer.sharedMaterial = material;
        rootRenderer.enabled = true;
        return root;
    }

    private static GameObject createChunk(GameObject batchContainer, Material material, List<Vector3> vertices, List<int> triangles, List<Vector2> uv)
    {
        var chunk = new GameObject("Chunk");
        // worldPositionStays false gives the chunk an identity local transform, matching vertices
        // already expressed in batchContainer's space.
        chunk.transform.SetParent(batchContainer.transform, false);
        chunk.AddComponent<MeshFilter>().mesh = createMesh(chunk.name, vertices, triangles, uv);
        chunk.AddComponent<MeshRenderer>().sharedMaterial = material;
        return chunk;
    }

    private static Mesh createMesh(string name, List<Vector3> vertices, List<int> triangles, List<Vector2> uv)
    {
        // The initializer assigns vertices before triangles, so every triangle index already
        // points into the vertex array when it is set.
        var mesh = new Mesh { name = name, vertices = vertices.ToArray(), uv = uv.ToArray(), triangles = triangles.ToArray() };
        mesh.RecalculateNormals();
        return mesh;
    }

    private static void addFaces(List<int> triangles, List<Vector2> uv, Mesh mesh, int offset)
    {
        foreach (var index in mesh.triangles)
            triangles.Add(index + offset);
        var meshUv = mesh.uv;
        var count = mesh.vertices.Length;
        // Keeps uv as long as vertices: a mesh whose UV count differs, such as 24 vertices and no
        // UVs, adds 24 zero UVs instead.
        uv.AddRange(meshUv.Length == count ? meshUv : new Vector2[count]);
    }

    private static void addVertices(List<Vector3> result, Vector3[] vertices, Transform from, Transform to)
    {
        foreach (var vertex in vertices)
            result.Add(to.InverseTransformPoint(from.TransformPoint(vertex)));
    }
}
