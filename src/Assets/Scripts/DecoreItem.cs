/*
 * A market item that adds no members to the base Item class.
 */
using System;
using UnityEngine;

[Serializable]
public class DecoreItem : Item
{
}
