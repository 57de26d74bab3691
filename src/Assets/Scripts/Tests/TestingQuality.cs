/*
 * UI handlers that change Unity's global shadow QualitySettings at runtime. Each integer is
 * converted to the matching enum value, and shadow distance can be raised in steps or set to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TestingQuality : MonoBehaviour {
	public Text ShadowDistField;

	void Start () {

	}

	public void SetShadowQuality(int shadowQuality)
	{
		// Enum.ToObject does not check the range, so any int is accepted.
		QualitySettings.shadows = (ShadowQuality)Enum.ToObject(typeof(ShadowQuality), shadowQuality);
	}
	public void SetShadowResolution(int shadowResolution)
	{
		QualitySettings.shadowResolution = (ShadowResolution)Enum.ToObject(typeof(ShadowResolution), shadowResolution);
	}
	public void SetFit(int fit)
	{
		QualitySettings.shadowProjection = (ShadowProjection)Enum.ToObject(typeof(ShadowProjection), fit);
	}

	public void IncreaseShadowDistance(int value)
	{
		QualitySettings.shadowDistance += value;
	}

	public void ResetShadowDistance()
	{
		QualitySettings.shadowDistance = 0;
	}
}
