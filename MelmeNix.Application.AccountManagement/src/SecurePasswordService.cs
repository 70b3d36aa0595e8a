/*
 * Hashes and checks passwords with PBKDF2 (Rfc2898DeriveBytes over SHA-256 with 1000 iterations),
 * passing hash and salt around as Base64 strings. HashPassword draws a fresh random 16-byte salt
 * on each call and returns both encodings. ValidPassword decodes a stored pair, derives a hash
 * from the candidate with the same salt and settings, and compares the bytes. It reuses the class
 * constants rather than reading them from stored data, so those constants must stay fixed for
 * stored hashes to keep validating.
 */
using System;
using System.Security.Cryptography;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.AccountManagement.Services
{
    [System.ComponentModel.Composition.Export(typeof(ISecurePasswordService))]
    public class SecurePasswordService : ISecurePasswordService
    {
        public string HashPassword(string password, out string salt)
        {
            byte[] saltBytes = CreateSalt();
            // Sixteen salt bytes encode to a 24-character Base64 string, and the 20-byte hash
            // encodes to 28 characters.
            salt = Convert.ToBase64String(saltBytes);
            byte[] hashedPasswordBytes = HashPassword(password, saltBytes, OperationIterations);
            return Convert.ToBase64String(hashedPasswordBytes);
        }

        public bool ValidPassword(string passwordToValidate, string hashedPassword, string salt)
        {
            // Throws FormatException if either stored string is not valid Base64.
            byte[] saltBytes = Convert.FromBase64String(salt);
            byte[] hashedPasswordBytes = Convert.FromBase64String(hashedPassword);
            // Validation works only because the same salt, iteration count, algorithm and output
            // length reproduce the same bytes for the same password.
            byte[] passwordToValidateHashBytes = HashPassword(passwordToValidate, saltBytes, OperationIterations);
            return AreEqual(hashedPasswordBytes, passwordToValidateHashBytes);
        }

        private static byte[] CreateSalt()
        {
            byte[] salt = new byte[SaltByteSize];
            using (var rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(salt);
            }
            return salt;
        }

        private static byte[] HashPassword(string password, byte[] salt, int iterations)
        {
            using (var rfc2989 = new Rfc2898DeriveBytes(password, salt, iterations, HashAlgorithmName.SHA256))
            {
                return rfc2989.GetBytes(HashByteSize);
            }
        }

        /// <summary>
        /// Equality is decided in this order: two nulls are equal, a single null is not, and
        /// differing lengths are not. Otherwise the arrays are scanned in order, and the first
        /// mismatching byte returns false.
        /// </summary>
        private static bool AreEqual(byte[] value1, byte[] value2)
        {
            if (value1 == null)
            {
                return value2 == null;
            }
            else
            {
                if (value2 == null)
                {
                    return false;
                }
            }

            if (value1.Length != value2.Length)
            {
                return false;
            }

            for (int i = 0; i < value1.Length; i++)
            {
                if (value1[i] != value2[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Changing any of these values alters every derived hash, so passwords stored under the
        /// old values would no longer validate.
        /// </summary>
        private const int OperationIterations = 1000;
        private const int SaltByteSize = 16;
        private const int HashByteSize = 20;
    }
}
