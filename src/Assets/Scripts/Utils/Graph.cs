/*
 * Builds an undirected weighted graph and finds the lightest route between two nodes by exhaustive
 * branching. GetShortestPath keeps a working set of partial paths. In each pass, IteratePath
 * extends a path over every link that path has not used yet, forking copies for the extra links.
 * It files new, finished and dead branches into shared lists, which the loop merges after the
 * pass. When no partial path is left, the path with the lowest summed weight is returned.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using WeightedGraph;

public class Graph
{
    public WeightedGraph.Node[] Nodes;
    private List<Path> uncompletedBranches;
    private List<Path> successfulBranches;
    private List<Path> insertBranches;
    private List<Path> EmptyBranches;
    private Node startNode;
    private Node endNode;

    /// <summary>
    /// Each links row is {from, to, weight} as boxed int, int and float. Unboxing needs those exact
    /// types, so a weight stored as a double throws InvalidCastException.
    /// </summary>
    public Graph(int nodesCount, object[,] links)
    {
        uncompletedBranches = new List<Path>();
        successfulBranches = new List<Path>();
        insertBranches = new List<Path>();
        EmptyBranches = new List<Path>();

        Nodes = new Node[nodesCount];

        for (int i = 0; i < nodesCount; i++)
        {
            Nodes[i] = new Node(i);
        }

        for (int i = 0; i < links.GetLength(0); i++)
        {
            addLink((int)links[i, 0], (int)links[i, 1], (float)links[i, 2]);
        }
    }
    /// <summary>
    /// Out-of-range indices are logged and the link is skipped. The same Link goes to both
    /// endpoints, so it can be walked either way.
    /// </summary>
    private void addLink(int fromIndex, int toIndex, float weight)
    {
        if (fromIndex < 0 || toIndex < 0 || fromIndex >= Nodes.Length || toIndex >= Nodes.Length)
        {
            Debug.LogException(new Exception("Out of range exception"));
            return;
        }

        Node fromNode = null;
        Node toNode = null;

        bool isFromNodeSearched = false;
        bool isToNodeSearched = false;

        // Nodes are matched by Index, which the constructor sets to each node's array position.
        for (int i = 0; i < Nodes.Length; i++)
        {
            if (!isFromNodeSearched && Nodes[i].Index == fromIndex)
            {
                fromNode = Nodes[i];
                isFromNodeSearched = true;
            }

            if (!isToNodeSearched && Nodes[i].Index == toIndex)
            {
                toNode = Nodes[i];
                isToNodeSearched = true;
            }
        }

        var link = new Link(fromNode, toNode, weight);

        fromNode.Add(link);
        toNode.Add(link);
    }

    /// <summary>
    /// Example with links 0-1 (1), 1-2 (1) and 0-2 (5), from 0 to 2. Pass one extends [0] to [0,1]
    /// and forks [0,2], which is finished. Pass two extends [0,1] to [0,1,2]. Weights 5 and 2 make
    /// [0,1,2] the result. Returns null if the end is never reached.
    /// </summary>
    public Path GetShortestPath(int startIndex, int endIndex)
    {
        startNode = Nodes[startIndex];
        endNode = Nodes[endIndex];
        successfulBranches.Clear();

        var firstPath = new Path(startNode);
        uncompletedBranches.Add(firstPath);

        int debugCounter = 0;
        int debugCounterForArray = 0;

        while (uncompletedBranches.Count > 0)
        {
            debugCounter++;
            debugCounterForArray = 0;
            Debug.Log("debugCounter is " + debugCounter);

            for (int j = 0; j < uncompletedBranches.Count; j++)
            {
                debugCounterForArray++;
                var path = uncompletedBranches[j];
               
                IteratePath(ref path);

                // At most eleven branches are advanced per pass; the rest stay in the list.
                if (debugCounterForArray > 10)
                {
                    break;
                }
            }

            Debug.Log("uncompletedBranches.Count is " + uncompletedBranches.Count);

            // Forks join the working set only after the pass, so they are first advanced in the
            // next pass.
            uncompletedBranches.AddRange(insertBranches);
            insertBranches.Clear();

            Debug.Log("uncompletedBranches.Count is " + uncompletedBranches.Count);

            EmptyBranches.ForEach(p => uncompletedBranches.Remove(p));
            EmptyBranches.Clear();

            Debug.Log("uncompletedBranches.Count is " + uncompletedBranches.Count);

            successfulBranches.ForEach(p => uncompletedBranches.Remove(p));

            Debug.Log("uncompletedBranches.Count is " + uncompletedBranches.Count);
        }


        float minWeight = float.MaxValue;

        foreach (var brunch in successfulBranches)
        {
            if (brunch.Weight < minWeight)
            {
                minWeight = brunch.Weight;
            }
        }

        // Among equal-weight results, the first one found is returned.
        return successfulBranches.Find(p => p.Weight == minWeight);
    }

    /// <summary>
    /// Advances one branch by one step. A path never reuses a link in its TracedLinks, though it
    /// may revisit a node through another link; this limit on links is what lets the search end.
    /// </summary>
    private void IteratePath(ref Path path)
    {
        var currentNode = path.CurrentNode;

        Debug.Log(currentNode.Index);

        Node nextNode = null;

        Path currentPath = null;


        if (currentNode.Links.Count == 1)
        {

            currentPath = path;

            if (!path.TracedLinks.Contains(currentNode.Links[0]))
            {
                Debug.Log("!path.TracedLinks.Contains(currentNode.Links[0])");
                nextNode = currentNode.Links[0].GetNeighbourNodeOf(currentNode);

                Debug.Log("nextNode is " + nextNode.Index);

                path.AddNode(nextNode);

                //check if it is destined node
                if (currentPath.CurrentNode == endNode)
                {
                    Debug.Log("Brunch Succed");
                    successfulBranches.Add(currentPath);
                }

                path.TracedLinks.Add(currentNode.Links[0]);
            }
            else
            {
                Debug.Log("EmptyBranches.Add(path)");
                EmptyBranches.Add(path);
            }
        }
        else
        {
            // The snapshot is taken before any change, so each fork starts from the path as it was
            // at this node.
            var original = new Path(path);
            for (int i = 0; i < currentNode.Links.Count; i++)
            {
                if (!path.TracedLinks.Contains(currentNode.Links[i]))
                {
                    Debug.Log("currentNode.Links.Count is " + currentNode.Links.Count);
                    Debug.Log("currentNode is " + currentNode.Index);

                    nextNode = currentNode.Links[i].GetNeighbourNodeOf(currentNode);

                    Debug.Log("nextNode is " + nextNode.Index);

                    // The first usable link extends the path in place; each further link gets its
                    // own copy of the snapshot.
                    if (currentPath == null)
                    {
                        currentPath = path;
                        currentPath.AddNode(nextNode);
                        if (currentPath.CurrentNode == endNode)
                        {
                            successfulBranches.Add(currentPath);
                        }
                    }
                    else
                    {
                        currentPath = new Path(original);
                        currentPath.AddNode(nextNode);
                        setPathState(currentPath);
                    }
                    currentPath.TracedLinks.Add(currentNode.Links[i]);
                }
            }
            // The branch had no usable link, so it is dead and is removed after the pass.
            if (currentPath == null)
            {
                Debug.Log("EmptyBranches.Add(path)");
                EmptyBranches.Add(path);
            }
        }
    }

    private void setPathState(Path currentPath)
    {
        if (currentPath.CurrentNode == endNode)
        {
            Debug.Log("Brunch Succed");
            successfulBranches.Add(currentPath);
        }
        else
        {
            Debug.Log("insert the Branche");
            insertBranches.Add(currentPath);
        }
    }

    private enum result
    {
        emptyBranch,
        completedBranch,
        uncompletedBranch,
    }
}
