/*
 * Adds serialization for Unity's integer vector types. Each formatter writes every component in
 * turn as an int through one shared int serializer, then reads them back in that same order.
 */
using Sirenix.Serialization;
using UnityEngine;

namespace Sirenix.Serialization
{
	/// <summary>
	/// Formatter for Vector2Int. Adds support for serializing Vector2Int values.
	/// </summary>
	[CustomFormatter]
	public class Vector2IntFormatter : MinimalBaseFormatter<Vector2Int>
	{
		/// <summary>
		/// Cached once per formatter type, so every read and write reuses the same int serializer.
		/// </summary>
		private static readonly Serializer<int> Serializer = Sirenix.Serialization.Serializer.Get<int>();

		protected override void Read(ref Vector2Int value, IDataReader reader)
		{
			// Components are stored by position with no names, so this order must match Write: x
			// first, then y.
			value.x = Serializer.ReadValue(reader);
			value.y = Serializer.ReadValue(reader);
		}

		protected override void Write(ref Vector2Int value, IDataWriter writer)
		{
			Serializer.WriteValue(value.x, writer);
			Serializer.WriteValue(value.y, writer);
		}
	}

	/// <summary>
	/// Formatter for Vector3Int. Adds support for serializing Vector3Int values.
	/// </summary>
	[CustomFormatter]
	public class Vector3IntFormatter : MinimalBaseFormatter<Vector3Int>
	{
		private static readonly Serializer<int> Serializer = Sirenix.Serialization.Serializer.Get<int>();

		protected override void Read(ref Vector3Int value, IDataReader reader)
		{
			value.x = Serializer.ReadValue(reader);
			value.y = Serializer.ReadValue(reader);
			value.z = Serializer.ReadValue(reader);
		}

		protected override void Write(ref Vector3Int value, IDataWriter writer)
		{
			// Writing z last keeps the stream layout x, y, z that Read expects; reordering these
			// calls would misread existing data.
			Serializer.WriteValue(value.x, writer);
			Serializer.WriteValue(value.y, writer);
			Serializer.WriteValue(value.z, writer);
		}
	}
}
