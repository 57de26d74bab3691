/// <summary>
/// ICrypto that returns its input unchanged from both calls and ignores the key.
/// </summary>
public class Passthrough : ICrypto
{
	public string Decrypt(string value, string key)
	{
		return value;
	}

	public string Encrypt(string value, string key)
	{
		return value;
	}
}
