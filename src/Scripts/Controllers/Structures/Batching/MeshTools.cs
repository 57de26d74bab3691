using System.Collections.Generic;
using UnityEngine;

public static class MeshTools
{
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
            foreach (var filter in groups[i])
            {
                var meshVertices = filter.mesh.vertices;
                if (vertices.Count > 0 && vertices.Count + meshVertices.Length > MaxVerticesInChunk)
                {
                    chunks.Add(createChunk(batchContainer, materials[i], vertices));
                    vertices = new List<Vector3>();
                }
                addVertices(vertices, meshVertices, filter.transform, batchContainer.transform);
            }
            if (vertices.Count > 0)
                chunks.Add(createChunk(batchContainer, materials[i], vertices));
        }

        return chunks.ToArray();
    }

    public static GameObject BatchOld(GameObject root, bool hideSources)
    {
        var vertices = new List<Vector3>();
        Material material = null;
        foreach (var filter in root.GetComponentsInChildren<MeshFilter>())
        {
            if (filter.mesh == null) continue;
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
        rootFilter.mesh = new Mesh { name = root.name, vertices = vertices.ToArray() };
        rootRenderer.sharedMaterial = material;
        rootRenderer.enabled = true;
        return root;
    }

    private static GameObject createChunk(GameObject batchContainer, Material material, List<Vector3> vertices)
    {
        var chunk = new GameObject("Chunk");
        chunk.transform.SetParent(batchContainer.transform, false);
        chunk.AddComponent<MeshFilter>().mesh = new Mesh { name = chunk.name, vertices = vertices.ToArray() };
        chunk.AddComponent<MeshRenderer>().sharedMaterial = material;
        return chunk;
    }

    private static void addVertices(List<Vector3> result, Vector3[] vertices, Transform from, Transform to)
    {
        foreach (var vertex in vertices)
            result.Add(to.InverseTransformPoint(from.TransformPoint(vertex)));
    }
}
