public interface ICrypto
{
    string Encrypt(string value, string key);
    string Decrypt(string value, string key);
}
