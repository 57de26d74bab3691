/*
 * Describes a stackable prop: its prefab name, footprint, random tilt limit and how many fit per
 * row and column. Two presets are shared statically.
 */
using UnityEngine;

public class StackElement
{
	public string Name;
	public float Width;
	public float Height;
	public float MaxRotationAngle;
	public int MaxRowSize;
	public int MaxColumnSize;
	public StackElement (string name, float width, float height, float maxRotationAngle, int maxStackWidth, int maxStackHeight) {
		Name = name;
		Width = width;
		Height = height;
		MaxRotationAngle = maxRotationAngle;
		MaxRowSize = maxStackWidth;
		MaxColumnSize = maxStackHeight;
	}
	
	/// <summary>
	/// Box: 0.35 square, up to 15 degrees tilt, stacks 2 wide and 2 high.
	/// </summary>
	public static StackElement Box = new StackElement("Box_Wooden", 0.35f, 0.35f, 15, 2, 2);
	/// <summary>
	/// Barrel: 0.3 wide by 0.4 high, up to 30 degrees, stacks 3 wide and 2 high.
	/// </summary>
	public static StackElement Barrel = new StackElement("Barrel_Wooden", 0.3f, 0.4f, 30, 3, 2);
}
