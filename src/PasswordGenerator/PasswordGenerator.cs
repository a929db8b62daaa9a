/*
 * Builds random passwords from a cryptographic random source. Options live in a Config, set
 * directly or through the chained Builder, whose Generate hands its Config to the static Generate.
 * That method clamps the length and draws the minimum numbers, lowercase, uppercase and optional
 * special characters. It then fills the rest from all active sets combined and reorders everything
 * by random keys, with all draws coming from one RandomNumberGenerator per call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace Shared.PasswordGenerator
{
	public static class PasswordGenerator
	{
		public const int MinimumPasswordLength = 8;
		public const int MaximumPasswordLength = 256;

		private const string Numbers = "0123456789";
		private const string LowerAlphabet = "abcdefghijklmnopqrstuvwxyz";
		/// <summary>
		/// The customer-safe sets leave out the vowels a, e, i, o and u, and CustomerFacing
		/// defaults to true.
		/// </summary>
		private const string LowerCustomerSafe = "bcdfghjklmnpqrstvwxyz";
		private const string UpperAlphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		private const string UpperCustomerSafe = "BCDFGHJKLMNPQRSTVWXYZ";
		private const string SpecialCharacters = "@#$%^&*-_!+=[]{}|\\:',.?/`~\"();<>";

		public static Builder Build()
		{
			return new Builder();
		}

		public static string GenerateSQLPassword(int length)
		{
			// Only special characters are switched off, so the customer-safe letters still apply
			// and the length is clamped as usual.
			return Build().MinLength(length).UseSpecialCharacters(false).Generate();
		}

		public static string Generate(Config config = null)
		{
			config = config ?? new Config();

			var minLength = config.MinLength;

			// Ensure the minimum length not exceed the maximum or fall below the constant.
			minLength = Math.Min(minLength, MaximumPasswordLength);
			// Clamped into 8..256, so MinLength 4 yields 8 characters and 1000 yields 256.
			minLength = Math.Max(minLength, MinimumPasswordLength);

			var characters = new List<char>();

			string lowerCase = config.CustomerFacing ? LowerCustomerSafe : LowerAlphabet;
			string upperCase = config.CustomerFacing ? UpperCustomerSafe : UpperAlphabet;

			using (var rng = RandomNumberGenerator.Create())
			{
				// Ensure that all minimum requirements are met.
				characters.AddRange(GetRandomChars(Numbers, rng, config.MinNumbers));
				characters.AddRange(GetRandomChars(lowerCase, rng, config.MinLowercase));
				characters.AddRange(GetRandomChars(upperCase, rng, config.MinUppercase));
				if (config.UseSpecialCharacters)
				{
					characters.AddRange(GetRandomChars(SpecialCharacters, rng, config.MinSpecialCharacters));
				}

				// Fill remainder characters from all sets combined.
				var combinedCharSet = String.Join("", Numbers, lowerCase, upperCase, config.UseSpecialCharacters ? SpecialCharacters : String.Empty);

				// With defaults this is 10 - 4 = 6; if the minimums add up past minLength it goes
				// negative, the fill yields nothing and the password is longer than minLength.
				int remainderLength = minLength - characters.Count;

				// The shuffle that follows mixes these with the minimum-category characters, so
				// those no longer sit at the front.
				characters.AddRange(GetRandomChars(combinedCharSet, rng, remainderLength));

				// Shuffle all the characters.
				return String.Join("", characters.OrderBy(c => GetNextUInt32(rng)));
			}
		}

		//has to return IEnumerable<char> not string as we do weird stuff in Generate() with the result :|
		private static IEnumerable<char> GetRandomChars(string charset, RandomNumberGenerator rng, int count)
		{
			for (int i = 0; i < count; i++)
			{
				yield return GetRandomChar(charset, rng);
			}
		}

		private static char GetRandomChar(string charSet, RandomNumberGenerator rng)
		{
			// Draws above scale are redrawn before reducing modulo the set length; for the 10
			// digits uint.MaxValue % 10 is 5, so only the top five values are rejected.
			uint scale = uint.MaxValue - (uint)(uint.MaxValue % charSet.Length);
			uint num = uint.MaxValue;
			while (num > scale)
			{
				num = GetNextUInt32(rng);
			}

			return charSet[(int)(num % charSet.Length)];
		}

		private static uint GetNextUInt32(RandomNumberGenerator rng)
		{
			byte[] buffer = new byte[4];
			rng.GetBytes(buffer);
			return BitConverter.ToUInt32(buffer, 0);
		}

		public class Config
		{
			public bool CustomerFacing { get; set; } = true;
			public bool UseSpecialCharacters { get; set; } = true;
			public int MinLength { get; set; } = 10;
			public int MinLowercase { get; set; } = 1;
			public int MinNumbers { get; set; } = 1;
			public int MinSpecialCharacters { get; set; } = 1;
			public int MinUppercase { get; set; } = 1;
		}

		/// <summary>
		/// A builder for password generation. This is how it should always be accessed.
		/// </summary>
		public class Builder
		{
			/// <summary>
			/// Setters change this one Config in place and return the same Builder, so repeated
			/// Generate calls reuse the settings and give new passwords.
			/// </summary>
			private Config _config = new Config();

			/// <summary>
			/// Sets the minimum password length.
			/// </summary>
			/// <param name="length">The minimum password length.</param>
			public Builder MinLength(int length)
			{
				_config.MinLength = length;
				return this;
			}

			public Builder CustomerFacing(bool value)
			{
				_config.CustomerFacing = value;
				return this;
			}

			public Builder UseSpecialCharacters(bool value)
			{
				_config.UseSpecialCharacters = value;
				return this;
			}

			public Builder MinSpecialCharacters(int value)
			{
				_config.MinSpecialCharacters = value;
				return this;
			}

			public Builder MinUppercase(int value)
			{
				_config.MinUppercase = value;
				return this;
			}

			public Builder MinLowercase(int value)
			{
				_config.MinLowercase = value;
				return this;
			}

			public Builder MinNumbers(int value)
			{
				_config.MinNumbers = value;
				return this;
			}

			/// <summary>
			/// Generate a random password.
			/// </summary>
			/// <returns>A random password that meets the configured specifications</returns>
			public string Generate()
			{
				return PasswordGenerator.Generate(_config);
			}
		}
	}
}
