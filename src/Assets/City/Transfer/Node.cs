/*
 * Vertex in the transfer graph: Index serves as the city ID for City lookups, and Links holds the
 * edges attached to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace Transfer {
	public class Node : MonoBehaviour {
		public int Index;
		public List<Link> Links;

		public void Add(Link link) {
			// Appends without checking for duplicates; Links must already be assigned.
			Links.Add( link );
		}
	}

}
