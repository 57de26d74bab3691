/*
 * Chooses the DevToDev SDK's credentials on wake: the dev list in debug builds, otherwise the
 * release list.
 */
using DTDEditor;
using UnityEngine;

[RequireComponent(typeof(DevToDevSDK))]
public class DevtodevTarget : MonoBehaviour
{
	public DTDCredentials[] Credentials;
	public DTDCredentials[] DevCredentials;

	DevToDevSDK devToDev;
	void Awake()
	{
		devToDev = GetComponent<DevToDevSDK>();
		devToDev.Credentials = Debug.isDebugBuild ? DevCredentials : Credentials;
	}
}
