/*
 * Hashes the UTF-8 bytes of a string with SHA1 and returns the 20-byte digest as a 40-character
 * hex string.
 */
using Windows.Storage.Streams;
using Windows.Security.Cryptography.Core;
using Windows.Security.Cryptography;

namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    static class HashGenerator
    {
        public static string Generate(string value)
        {
            IBuffer buffer = CryptographicBuffer.ConvertStringToBinary(value, BinaryStringEncoding.Utf8);
            HashAlgorithmProvider algorithmProvider = HashAlgorithmProvider.OpenAlgorithm("SHA1");
            IBuffer hashed = algorithmProvider.HashData(buffer);
            return CryptographicBuffer.EncodeToHexString(hashed);
        }
    }
}
