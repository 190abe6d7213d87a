/*
 * Builds random strings of ASCII letters and digits from a cryptographic random number generator,
 * using four random bytes per character.
 */
using System;
using System.Security.Cryptography;

namespace DRAVOLIA.Util {
	public class StringGenerator {
		const string LOWER = "abcdefghijklmnopqrstuvwxyz";
		const string UPPER = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		const string NUMBERS = "0123456789";

		private readonly RandomNumberGenerator random = RandomNumberGenerator.Create();

		public string GenerateRandomString(int length) {
			var availableChars = $"{LOWER}{UPPER}{NUMBERS}";
			var chars = new char[length];
			var buffer = new byte[4];

			for ( int i = 0; i < length; i++ ) {
				random.GetBytes( buffer );
				// The 32-bit value is reduced modulo the 62 available characters: 100 % 62 = 38
				// picks 'M', since index 26 is 'A'.
				chars[i] = availableChars[(int) ( BitConverter.ToUInt32( buffer, 0 ) % (uint) availableChars.Length )];
			}

			return new string( chars );
		}
	}
}
