/*
 * Checks the reflection helpers on Type and object: how an enum, or a class of constants with a
 * nested enum, becomes a name-keyed dictionary, which types count as numeric or integral, and how
 * property names are gathered across interface inheritance. The nested types declared here are the
 * inputs.
 */
using System;
using System.Collections.Generic;
using Shared.Extensions;
using Xunit;

namespace Shared.Tests.Extensions
{
    public class TypeExtensionsTests
    {
        public enum Colour { Red }

        public static class Constants
        {
            public const int Max = 3;
            public enum Mode { On }
        }

        public interface IBase { int Id { get; } }

        public interface IDerived : IBase { string Name { get; } }

        [Fact]
        public void AsDictionaryListsEnumValuesOrFieldsWithNestedEnums()
        {
            Assert.Equal(new Dictionary<string, object> { ["Red"] = Colour.Red }, typeof(Colour).AsDictionary());

            var constants = typeof(Constants).AsDictionary();
            Assert.Equal(3, constants["Max"]);
            // A nested enum comes back as its own dictionary under the enum's name. AsDictionary
            // is therefore expected to recurse into nested enums alongside the constant fields.
            Assert.Equal(new Dictionary<string, object> { ["On"] = Constants.Mode.On }, constants["Mode"]);
        }

        [Fact]
        public void AsEnumNamesDictionaryTakesOnlyEnums()
        {
            Assert.Equal(new Dictionary<string, string> { ["Red"] = "Red" }, typeof(Colour).AsEnumNamesDictionary());
            Assert.Throws<ArgumentException>(() => typeof(Constants).AsEnumNamesDictionary());
        }

        [Fact]
        public void NumericChecksSplitIntegralFromOtherNumbers()
        {
            Assert.Equal((true, true, false), (((object)(byte)1).IsIntegralNumericType(), typeof(ulong).IsIntegralNumericType(), typeof(double).IsIntegralNumericType()));
            // Decimal passed boxed as an object counts as numeric, but char is expected to be
            // rejected.
            Assert.Equal((true, false, false), (((object)1m).IsNumericType(), typeof(char).IsNumericType(), typeof(string).IsNumericType()));
        }

        [Fact]
        public void GetAllPropertyNamesIncludesInheritedInterfaces()
        {
            // The inheriting interface's properties come first, then those of its base.
            Assert.Equal(new[] { "Name", "Id" }, typeof(IDerived).GetAllPropertyNames());
            Assert.Equal(new[] { "Key", "Value" }, typeof(KeyValuePair<int, int>).GetAllPropertyNames());
        }
    }
}
