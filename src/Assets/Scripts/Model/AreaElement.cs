/*
 * Pairs a serialized area model with the controller created for it at runtime.
 */
using System;
using UnityEngine;

[Serializable]
public class AreaElement
{
    [SerializeField]
    private AreaModel model;

    public AreaModel Model
    {
        get { return model; }
    }

    public AreaController Controller { get; set; }
}
