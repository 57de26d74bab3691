/// <summary>
/// Static front for string encryption: Encrypt and Decrypt forward to whichever ICrypto module is
/// current, always with the same key, which is set on first read and then reused.
/// </summary>
public static class CryptographyService
{
	static CryptographyService()
	{
		module = new Cryptography.B64X();
	}

	private static ICrypto module
	{
		get
		{
			return _module;
		}
		set
		{
			_module = value;
		}
	}

	private static string key
	{
		get
		{
			if (_key == null)
			{
				_key = "CRYPTO_KEY_PLACEHOLDER";
			}
			return _key;
		}
	}

	public static void SetPassthrough(bool value)
	{
		isPassthroughEnabled = value;
		// Swapping modules changes how stored text is read, since text encrypted by B64X and then
		// decrypted after enabling passthrough comes back still encoded.
		if (value)
		{
			module = new Passthrough();
		}
		else
		{
			module = new Cryptography.B64X();
		}
	}

	public static string Encrypt(string value)
	{
		return module.Encrypt(value, key);
	}

	public static string Decrypt(string value)
	{
		return module.Decrypt(value, key);
	}

	private static bool isPassthroughEnabled;

	private static ICrypto _module;

	private static string _key;
}
