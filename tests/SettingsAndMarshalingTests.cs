/*
 * Checks that settings load from the JSON asset and that text from the native side turns into C#
 * values, flag masks and marshaling objects shared by name.
 */
using System;
using System.IO;
using UnityEngine;
using VALVATOR;
using VALVATOR.DORTADEX;
using VALVATOR.Examples;
using Xunit;

// The engine's objects and the native side are one per process, as on a device.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VALVATOR.Tests
{
    public class SettingsAndMarshalingTests
    {
        [Fact]
        public void SettingsTakeTheRcBuild()
        {
            // Loads Resources/VALVATORSettings.json from the test output folder, which must
            // describe an RC build with logging on.
            var settings = VALVATORSettings.GetSettings();

            Assert.Equal(VALVATORSettings.BuildType.RC, settings.build.buildType);
            Assert.True(settings.build.logging);
            Assert.True(settings.ValvaTorEnabled);
        }

        [Fact]
        public void MissingSettingsAssetThrows()
        {
            var asset = Path.Combine(AppContext.BaseDirectory, "Resources", "VALVATORSettings.json");
            // The asset is renamed rather than deleted, and the finally block restores it even
            // when the assert fails, so later tests can still load settings.
            File.Move(asset, asset + ".away");
            try
            {
                Assert.Throws<InvalidOperationException>(() => VALVATORSettings.GetSettings());
            }
            finally
            {
                File.Move(asset + ".away", asset);
            }
        }

        [Fact]
        public void ToBooleanAndToIntReadNativeText()
        {
            Assert.True(VALVATORTypesMarshaling.ToBoolean("true"));
            Assert.True(VALVATORTypesMarshaling.ToBoolean("True"));
            Assert.False(VALVATORTypesMarshaling.ToBoolean("false"));
            // Both true and True read as true, but "1" does not, and null gives false.
            Assert.False(VALVATORTypesMarshaling.ToBoolean("1"));
            Assert.False(VALVATORTypesMarshaling.ToBoolean(null));

            Assert.Equal(42, VALVATORTypesMarshaling.ToInt("42"));
            Assert.Equal(-1, VALVATORTypesMarshaling.ToInt("-1"));
            Assert.Equal(0, VALVATORTypesMarshaling.ToInt(null));
            // Text that is not a whole number, or that does not fit in an int (99999999999 is
            // above 2147483647), gives 0 instead of throwing.
            Assert.Equal(0, VALVATORTypesMarshaling.ToInt("4.5"));
            Assert.Equal(0, VALVATORTypesMarshaling.ToInt("99999999999"));
        }

        [Fact]
        public void ToListReadsTopLevelArrays()
        {
            Assert.Equal(new[] { "SI", "US" }, VALVATORTypesMarshaling.ToList<string>("[\"SI\",\"US\"]"));
            Assert.Empty(VALVATORTypesMarshaling.ToList<string>(VALVATORTypesMarshaling.EMPTY_JSON_ARRAY));

            var packs = VALVATORTypesMarshaling.ToList<VALVATORExamples.IapPacks>(
                "[{\"id\":\"a.pouch\",\"price\":499,\"items\":[{\"name\":\"diamonds\",\"amount\":50}]}]");
            var pack = Assert.Single(packs);
            Assert.Equal("a.pouch", pack.id);
            Assert.Equal(499, pack.price);
            Assert.Equal("diamonds", pack.items[0].name);
            Assert.Equal(50, pack.items[0].amount);
        }

        [Fact]
        public void ToStringOrNullAndToNullableFlags()
        {
            Assert.Null(((double?)null).ToStringOrNull());
            Assert.Equal("2.5", ((double?)2.5).ToStringOrNull());

            // Each pN that is true sets bit N, while false and null leave it clear: p0 and p3 give
            // 1 + 8 = 9.
            Assert.Equal(9UL, VALVATORTypesMarshaling.ToNullableFlags(p0: true, p1: false, p2: null, p3: true));
            // p15 alone sets bit 15, which is 32768; with no arguments the mask is 0.
            Assert.Equal(32768UL, VALVATORTypesMarshaling.ToNullableFlags(p15: true));
            Assert.Equal(0UL, VALVATORTypesMarshaling.ToNullableFlags());
        }

        [Fact]
        public void OneMarshalingObjectPerName()
        {
            // Asking again with the same name returns the existing component, while a new name
            // gets its own object, which can be found by that name and is hidden in the hierarchy.
            var first = VALVATORTypesMarshaling.GetMarshalingComponent<O7ADHandler>("[MarshalingTest]");
            var second = VALVATORTypesMarshaling.GetMarshalingComponent<O7ADHandler>("[MarshalingTest]");
            var other = VALVATORTypesMarshaling.GetMarshalingComponent<O7ADHandler>("[MarshalingTestOther]");

            Assert.Same(first, second);
            Assert.NotSame(first, other);
            Assert.Same(first.gameObject, GameObject.Find("[MarshalingTest]"));
            Assert.Equal(HideFlags.HideInHierarchy, first.gameObject.hideFlags);
        }
    }
}
