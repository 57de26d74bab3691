/*
 * MonoBehaviour whose Start and Update bodies are empty.
 */
using UnityEngine;

public class DragNDropInputAggregator : MonoBehaviour 
{
	void Start () 
	{
		
	}
	
	void Update () 
	{
		
	}
}
