/*
 * Exercises the password generator through both its fluent builder and its static Generate(Config)
 * entry point, checking length, character classes, vowel exclusion and the SQL variant. Each test
 * inspects only the returned string, so no state is shared between tests.
 */
using System.Linq;
using Xunit;
using Generator = Shared.PasswordGenerator.PasswordGenerator;

namespace Shared.Tests.PasswordGenerator
{
    public class PasswordGeneratorTests
    {
        /// <summary>
        /// Both cases are listed because generated passwords mix upper and lower letters.
        /// </summary>
        private const string Vowels = "aeiouAEIOU";

        [Fact]
        public void DefaultPasswordHasEveryKind()
        {
            var password = Generator.Build().Generate();

            // An unconfigured builder is expected to give ten characters, and each of the four
            // classes must appear at least once.
            Assert.Equal(10, password.Length);
            Assert.True(password.Any(char.IsDigit) && password.Any(char.IsLower) && password.Any(char.IsUpper) && password.Any(c => !char.IsLetterOrDigit(c)));
        }

        /// <summary>
        /// A MinLength of 4 comes back as 8 and 300 comes back as 256, so asked lengths are clamped
        /// into 8..256.
        /// </summary>
        [Theory]
        [InlineData(4, 8)]
        [InlineData(300, 256)]
        public void LengthIsClamped(int asked, int expected)
        {
            Assert.Equal(expected, Generator.Generate(new Generator.Config { MinLength = asked }).Length);
        }

        [Fact]
        public void MinimumsCanPassTheLength()
        {
            var password = Generator.Build().MinNumbers(12).MinUppercase(3).MinLowercase(0).MinSpecialCharacters(0).Generate();

            // Twelve digits plus three uppercase need 15 characters, more than the default 10, and
            // the expected length of 15 shows the minimums win over the length.
            Assert.Equal((15, 12, 3), (password.Length, password.Count(char.IsDigit), password.Count(char.IsUpper)));
        }

        [Fact]
        public void CustomerFacingLeavesOutVowels()
        {
            // At 256 characters, the clamp maximum, there are enough draws for a vowel to turn up
            // when vowels are allowed, so none at all shows customer-facing mode is on by default
            // and drops them.
            Assert.DoesNotContain(Generator.Build().MinLength(256).Generate(), Vowels.Contains);
            Assert.Contains(Generator.Build().MinLength(256).CustomerFacing(false).Generate(), Vowels.Contains);
        }

        [Fact]
        public void SqlPasswordHasNoSpecials()
        {
            // The SQL variant is expected to keep the given length of 99 exactly and use only
            // letters and digits with no vowels.
            var password = Generator.GenerateSQLPassword(99);

            Assert.Equal(99, password.Length);
            Assert.All(password, c => Assert.True(char.IsLetterOrDigit(c) && !Vowels.Contains(c)));
        }
    }
}
