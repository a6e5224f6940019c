/*
 * Encrypts and decrypts strings with AES using a key and IV from the injected options, returning
 * Base64 ciphertext, and hashes strings with SHA-256 (Base64) or SHA-1 (uppercase hex). When the
 * options lack a key or IV, encryption generates both and writes them back into the options
 * object, so later calls sharing those options use that pair. Decryption needs a key and IV set
 * beforehand, by configuration or by an earlier encryption.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Extensions.Options;
using Serilog;
using GARVAZA.Shared.Interfaces;
using GARVAZA.Shared.Options;

namespace GARVAZA.Shared.Services
{
    public class CryptoService : ICryptoService
    {
        private readonly CryptoServiceOptions options;

        public CryptoService(IOptions<CryptoServiceOptions> options)
        {
            this.options = options.Value;
        }

        public string EncryptWithAes(string plainText)
        {
            // Discards the out values, so a generated key and IV are reachable afterwards only
            // through the options.
            return EncryptWithAes(plainText, out var aesKey, out var aesIv);
        }

        public string EncryptWithAes(string plainText, out string aesKey, out string aesIv)
        {
            using var aes = Aes.Create();
            // One blank value is enough to replace both, including a configured one.
            if (string.IsNullOrWhiteSpace(options.AesIv) || string.IsNullOrWhiteSpace(options.AesKey))
            {
                options.AesKey = Convert.ToBase64String(aes.Key);
                options.AesIv = Convert.ToBase64String(aes.IV);
                aesKey = options.AesKey;
                aesIv = options.AesIv;
                Log.Warning("CryptoServiceOptions not set or empty. Using new AesKey and AesIv.");
            }
            else
            {
                aes.Key = Convert.FromBase64String(options.AesKey);
                aes.IV = Convert.FromBase64String(options.AesIv);
                // Out values are null when configured values are used; callers receive them only
                // on generation.
                aesKey = null;
                aesIv = null;
            }

            var encryptor = aes.CreateEncryptor();
            using var ms = new MemoryStream();
            using var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write);
            // Disposing the writer flushes and closes the crypto stream, writing the final padded
            // block; MemoryStream.ToArray still works after closing.
            using (var sw = new StreamWriter(cs))
            {
                sw.Write(plainText);
            }
            return Convert.ToBase64String(ms.ToArray());
        }

        public string DecryptWithAes(string cipherText)
        {
            // Unlike encryption, decryption never generates values and fails when none are set.
            if (string.IsNullOrWhiteSpace(options.AesKey))
            {
                throw new InvalidOperationException("AesKey is empty");
            }

            if (string.IsNullOrWhiteSpace(options.AesIv))
            {
                throw new InvalidOperationException("AesIv is null");
            }

            using var aes = Aes.Create();
            aes.Key = Convert.FromBase64String(options.AesKey);
            aes.IV = Convert.FromBase64String(options.AesIv);

            var decryptor = aes.CreateDecryptor();
            using var ms = new MemoryStream(Convert.FromBase64String(cipherText));
            using var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read);
            using var sr = new StreamReader(cs);
            return sr.ReadToEnd();
        }

        public static string ToSha256(string plainText)
        {
            using var sha256Hash = SHA256.Create();
            // The 32-byte digest of the UTF-8 bytes encodes to 44 Base64 characters.
            return Convert.ToBase64String(sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(plainText)));
        }

        public static string ToSha1(string plainText)
        {
            using var sha1Hash = SHA1.Create();
            // BitConverter gives dash-separated uppercase hex pairs; removing the dashes leaves 40
            // characters.
            return BitConverter.ToString(sha1Hash.ComputeHash(Encoding.UTF8.GetBytes(plainText))).Replace("-", "");
        }
    }
}
