/*
 * MonoBehaviour whose Start and Update bodies are empty.
 */
using UnityEngine;

public class OnScreenMessageView : MonoBehaviour
{
	void Start () 
	{
		
	}
	void Update () 
	{
		
	}
}
