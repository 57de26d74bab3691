/*
 * Provides the node, link and path types used by Graph. A Link joins two nodes and sits in both
 * nodes' lists, so it can be walked from either end. A Path is an ordered list of nodes plus the
 * links it has used. Its weight comes from finding, for each consecutive pair of nodes, a link in
 * the earlier node's list that touches the later node.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WeightedGraph
{
    public class Link
    {
        public Node From;
        public Node To;
        public float Weight;

        public Link(Node from, Node to, float weight)
        {
            From = from;
            To = to;
            Weight = weight;
        }

        /// <summary>
        /// Returns the other endpoint. Any node that is not From gets From back, even one that is
        /// not on this link.
        /// </summary>
        public Node GetNeighbourNodeOf(Node pickedNode)
        {
            if (pickedNode == From)
            {
                return To;
            }
            else
            {
                return From;
            }
        }
    }

    public class Node
    {
        public int Index;
        public List<Link> Links;

        public Node(int index)
        {
            Links = new List<Link>();
            Index = index;
        }

        public void Add(Link link)
        {
            Links.Add(link);
        }
    }

    public class Path
    {
        public LinkedList<Node> Nodes;
        public Node StartNode;
        public Node EndNode;
        public List<Link> TracedLinks;

        public Path(Node startNode)
        {
            StartNode = startNode;
            Nodes = new LinkedList<Node>();
            TracedLinks = new List<Link>();

            Nodes.AddFirst(startNode);
        }

        /// <summary>
        /// Copies the node sequence and the used-link list into new collections, so extending the
        /// copy leaves the original unchanged. The Node and Link objects themselves are shared.
        /// </summary>
        public Path(Path original)
        {
            Nodes = new LinkedList<Node>(original.Nodes);
            StartNode = Nodes.First.Value;
            TracedLinks = new List<Link>(original.TracedLinks);
        }

        /// <summary>
        /// Recomputed on every read. For example, nodes [0,1,2] over links weighing 1 and 1 give 2,
        /// and a single-node path weighs 0.
        /// </summary>
        public float Weight
        {
            get
            {
                float weight = 0;

                for (var node = Nodes.First; node != null; node = node.Next)
                {
                    if (GetFrontLinkBy(node) != null)
                    {
                        weight = weight + GetFrontLinkBy(node).Weight;
                    }
                }

                return weight;
            }
        }

        /// <summary>
        /// Returns null for the last node. Otherwise it picks the first link in this node's list
        /// whose either end has the next node's index, and throws if no link matches.
        /// </summary>
        public Link GetFrontLinkBy(LinkedListNode<Node> listNode)
        {
            var node = listNode.Value;
            if (listNode == Nodes.Last)
            {
                return null;
            }
            else
            {
                var frontNode = listNode.Next.Value;

                int frontNodeIndex = frontNode.Index;

                for (int u = 0; u < node.Links.Count; u++)
                {
                    if (node.Links[u].From.Index == frontNodeIndex)
                    {
                        return node.Links[u];
                    }
                    else if (node.Links[u].To.Index == frontNodeIndex)
                    {
                        return node.Links[u];
                    }
                }
            }
            throw new Exception("Link not found Exception for this node " + node.Index);
        }

        public Node CurrentNode
        {
            get
            {
                return Nodes.Last.Value;
            }
        }

        public void AddNode(Node node)
        {
            Nodes.AddLast(node);
        }

        public bool Contains(Node node)
        {
            if (Nodes.Contains(node))
            {
                return true;
            }
            return false;
        }
    }
}
