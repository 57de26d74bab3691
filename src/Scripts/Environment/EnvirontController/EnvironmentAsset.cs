/*
 * Wraps one environment object with the grid cells it occupies and its cached renderer, so it can
 * be shown or hidden.
 */
using System.Collections.Generic;
using UnityEngine;


public class EnvironmentAsset
{
    public GameObject gameObject;
    string gameObjectName;
    public List<Vector3Int> Positions;
    Renderer renderer;

    /// <summary>
    /// Leaves every field null, including Positions and the renderer that Display uses.
    /// </summary>
    public EnvironmentAsset() {

    }
    public EnvironmentAsset(GameObject gameObject) {
        Positions = new List<Vector3Int>();
        this.gameObject = gameObject;
        this.gameObjectName = gameObject.name;
        this.renderer = gameObject.GetComponent<Renderer>();
    }

    public void Display(bool value) {
        renderer.enabled = value;
    }
}
