using System;
using System.Text;

namespace Cryptography
{
    /// <summary>
    /// XORs UTF-8 bytes with a repeating key, then Base64-encodes them. Decoding runs the same two
    /// steps in reverse order.
    /// </summary>
    public class B64X : ICrypto
    {
        /// <summary>
        /// A random key is made per instance, so Encode output only round-trips through Decode on
        /// that same instance.
        /// </summary>
        public byte[] Key = Guid.NewGuid().ToByteArray();

        public string Encode(string value)
        {// encode to base64 after applying xor: F( Base64 ) -> XORED Data
            return Convert.ToBase64String(Encode(Encoding.UTF8.GetBytes(value), Key));
        }

        public string Decode(string value)
        {// decode from xor after restoring base64: F'( XORED Data ) -> Base64
            return Encoding.UTF8.GetString(Encode(Convert.FromBase64String(value), Key));
        }

        public string Encrypt(string value, string key)
        {// encode to base64 after applying xor: F( Base64 ) -> XORED Data
            return Convert.ToBase64String(Encode(Encoding.UTF8.GetBytes(value), Encoding.UTF8.GetBytes(key)));
        }

        public string Decrypt(string value, string key)
        {// decode from xor after restoring base64: F'( XORED Data ) -> Base64
            return Encoding.UTF8.GetString(Encode(Convert.FromBase64String(value), Encoding.UTF8.GetBytes(key)));
        }

        /// <summary>
        /// Changes the passed array in place and returns it. The key index wraps, e.g. a 3-byte key
        /// XORs bytes 0,1,2,0,1. Applying it twice gives the input back.
        /// </summary>
        private byte[] Encode(byte[] bytes, byte[] key)
        {// XOR operator will encrpyt any 'plain text' into 'cypher text' with the value of the Key, 
         // and if apply XOR against cypher text with the same Key, we get the original plain text.
            for (int i = 0, j = 0; i < bytes.Length; i++)
            {
                bytes[i] ^= key[j];
                if (++j == key.Length) j = 0;
            }
            return bytes;
        }
    }
}
