/*
 * Editor helper whose menu or inspector buttons run the serialized input through
 * CryptographyService and store the output in result, using the service's current module.
 */
using Kilosoft.Tools;
using UnityEngine;

public class CryptoTool : MonoBehaviour
{
	[ContextMenu("Decrypt")]
	[EditorButton("Decrypt", "")]
	public void Decrypt()
	{
		this.result = CryptographyService.Decrypt(this.input);
	}

	[ContextMenu("Encrypt")]
	[EditorButton("Encrypt", "")]
	public void Encrypt()
	{
		this.result = CryptographyService.Encrypt(this.input);
	}

	[SerializeField]
	private string input;

	[SerializeField]
	private string result;
}
