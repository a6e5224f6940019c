/*
 * Contract for AES text encryption and decryption; one overload also returns the key and IV.
 */
namespace GARVAZA.Shared.Interfaces
{
    public interface ICryptoService
    {
        string EncryptWithAes(string plainText);

        string EncryptWithAes(string plainText, out string aesKey, out string aesIv);

        string DecryptWithAes(string cipherText);
    }
}
