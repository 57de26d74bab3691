/*
 * Component holding a list of Tag values set per object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ComponentTag : MonoBehaviour
{
    public List<Tag> Tags;
}
