/*
 * Checks two vendor pieces. Binary formatters for integer vectors write to a stream and read the
 * same values back. Relation attributes on a private node type can be found again through
 * reflection.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using RelationsInspector.Backend.AutoBackend;
using Sirenix.Serialization;
using UnityEngine;
using Xunit;

namespace VALVATOR.Tests
{
    public class VendorTests
    {
        [AutoBackend]
        private class Node
        {
            [Relating] public Node Parent;
            [Related] public List<Node> Children { get; set; }
            public string Name;
        }

        [Fact]
        public void FormattersWriteAndReadBackVectors()
        {
            var stream = new MemoryStream();
            var writer = new BinaryDataWriter(stream);
            new Vector2IntFormatter().Serialize(new Vector2Int(3, -4), writer);
            new Vector3IntFormatter().Serialize(new Vector3Int(5, 6, -7), writer);

            // Rewinds so the reader starts at the first value written, and values must be read in
            // the order they were written.
            stream.Position = 0;
            var reader = new BinaryDataReader(stream);
            Assert.Equal(new Vector2Int(3, -4), new Vector2IntFormatter().Deserialize(reader));
            Assert.Equal(new Vector3Int(5, 6, -7), new Vector3IntFormatter().Deserialize(reader));
        }

        [Fact]
        public void RelationAttributesAreReadBack()
        {
            Assert.NotNull(typeof(Node).GetCustomAttribute<AutoBackendAttribute>());
            Assert.NotNull(typeof(Node).GetField("Parent").GetCustomAttribute<RelatingAttribute>());
            Assert.NotNull(typeof(Node).GetProperty("Children").GetCustomAttribute<RelatedAttribute>());
            // Name carries no relation attribute, so the lookup returns null.
            Assert.Null(typeof(Node).GetField("Name").GetCustomAttribute<RelatingAttribute>());
        }
    }
}
