/*
 * Edge in the transfer graph joining two Nodes, with a Weight.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Transfer {
	public class Link : MonoBehaviour {
		public Node From;
		public Node To;
		public float Weight;

		public Node GetNeighbourNodeOf(Node pickedNode) {

			// Any node other than From, including one not on this link, gets From back.
			if (pickedNode == From)
				return To;
			return From;
		}
	}



}
