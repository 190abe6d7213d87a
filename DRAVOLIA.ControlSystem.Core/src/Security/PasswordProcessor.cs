/*
 * Hashes passwords with PBKDF2 and checks entered passwords against stored ones. The stored form
 * is Base64 of one leading byte of value 1, a 16-byte random salt and a 20-byte derived key.
 * Verify recomputes the key from the stored salt and compares the two.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.Core.Security
{
    [Export(typeof(IPasswordProcessor))]
    public class PasswordProcessor : IPasswordProcessor
    {
        private const int SALT_BYTES = 16;
        private const int PASS_HASH_BYTES = 20;

        private byte[] GeneratePasswordHash(byte[] salt, string password)
        {
            // This Rfc2898DeriveBytes constructor uses HMAC-SHA1 with an iteration count of 666.
            // Salt and count must be the same when hashing and when verifying, or no password
            // matches.
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, salt, 666))
            {
                return pbkdf2.GetBytes(PASS_HASH_BYTES);
            }
        }

        public string GeneratePassword(string password)
        {
            var salt = new byte[SALT_BYTES];
            using (var rng = new RNGCryptoServiceProvider())
                rng.GetBytes(salt);

            var hash = GeneratePasswordHash(salt, password);

            // 1 + 16 + 20 = 37 bytes, which Base64 encodes as 52 characters.
            return Convert.ToBase64String(new byte[] {1}.Concat(salt).Concat(hash).ToArray());
        }

        public bool Verify(string savedPassword, string enteredPassword)
        {
            try
            {
                return VerifyInternal(savedPassword, enteredPassword);
            }
            catch (Exception ex)
            {
                LoggingUtils.Log(
                    new LogEntry(Severity.Error, LogSource.Application(),
                    "Error during verifying password. The password string is probably corrupted.",
                    exception: ex
                    )
                    );
                // Invalid Base64 or a null argument throws inside VerifyInternal and ends here as
                // a logged error and false.
                return false;
            }
        }

        private bool VerifyInternal(string savedPassword, string enteredPassword)
        {
            var decoded = Convert.FromBase64String(savedPassword);
            var hash = GeneratePasswordHash(
                decoded.SubArray(1, SALT_BYTES),
                enteredPassword);

            return hash.SequenceEqual(decoded.Skip(1 + SALT_BYTES));
        }
    }
}
