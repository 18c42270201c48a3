/*
 * Derives a Base64 password hash with PBKDF2 from a random 16-byte salt. The salt is not part of
 * the output, so callers must store it and hash again with it to compare.
 */
using Microsoft.AspNetCore.Cryptography.KeyDerivation;
using System;
using System.Security.Cryptography;

namespace ShareLibrary
{
    public static class PasswordHelper
    {
        public static byte[] GenerateSalt()
        {
            byte[] salt = new byte[16];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
            }
            return salt;
        }

        public static string HashPassword(string password, byte[] salt)
        {
            // Uses HMAC-SHA256 with 10000 iterations and 32 bytes, which gives 44 Base64
            // characters.
            byte[] hash = KeyDerivation.Pbkdf2(
                password: password,
                salt: salt,
                prf: KeyDerivationPrf.HMACSHA256,
                iterationCount: 10000,
                numBytesRequested: 32
            );

            return Convert.ToBase64String(hash);
        }
    }
}
