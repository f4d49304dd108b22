// Stand-in for the serializer framework (Sirenix.Serialization) that the two formatters in
// src/Sirenix build on: the formatter base, the int serializer, and a binary writer and reader
// over a Stream. Written from those formatters' calls.
using System;
using System.IO;

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Class)]
    public class CustomFormatterAttribute : Attribute
    {
    }

    public interface IDataWriter
    {
        void WriteInt32(int value);
    }

    public interface IDataReader
    {
        int ReadInt32();
    }

    public class BinaryDataWriter : IDataWriter
    {
        private readonly BinaryWriter writer;

        public BinaryDataWriter(Stream stream)
        {
            writer = new BinaryWriter(stream);
        }

        public void WriteInt32(int value)
        {
            writer.Write(value);
            writer.Flush();
        }
    }

    public class BinaryDataReader : IDataReader
    {
        private readonly BinaryReader reader;

        public BinaryDataReader(Stream stream)
        {
            reader = new BinaryReader(stream);
        }

        public int ReadInt32()
        {
            return reader.ReadInt32();
        }
    }

    public abstract class Serializer
    {
        /// <summary>
        /// The serializer of T; only int is served.
        /// </summary>
        public static Serializer<T> Get<T>()
        {
            if (typeof(T) != typeof(int))
            {
                throw new NotSupportedException("No serializer for " + typeof(T));
            }
            return (Serializer<T>)(object)new Int32Serializer();
        }
    }

    public abstract class Serializer<T> : Serializer
    {
        public abstract T ReadValue(IDataReader reader);

        public abstract void WriteValue(T value, IDataWriter writer);
    }

    public class Int32Serializer : Serializer<int>
    {
        public override int ReadValue(IDataReader reader)
        {
            return reader.ReadInt32();
        }

        public override void WriteValue(int value, IDataWriter writer)
        {
            writer.WriteInt32(value);
        }
    }

    /// <summary>
    /// Runs the formatter's own Write and Read.
    /// </summary>
    public abstract class MinimalBaseFormatter<T>
    {
        public void Serialize(T value, IDataWriter writer)
        {
            Write(ref value, writer);
        }

        public T Deserialize(IDataReader reader)
        {
            T value = default(T);
            Read(ref value, reader);
            return value;
        }

        protected abstract void Read(ref T value, IDataReader reader);

        protected abstract void Write(ref T value, IDataWriter writer);
    }
}
