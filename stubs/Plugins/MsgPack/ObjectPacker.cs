// Stands in for the MsgPack plug-in (ObjectPacker, BoxingPacker): the packing is handed on to the MessagePack package.
using System.Buffers;
using MessagePack;
using MessagePack.Resolvers;

namespace MsgPack
{
	/// <summary>
	/// Packs an object as a map of its public fields and properties by name.
	/// </summary>
	public class ObjectPacker
	{
		private static readonly MessagePackSerializerOptions Options =
			MessagePackSerializerOptions.Standard.WithResolver(ContractlessStandardResolver.Instance);

		public byte[] Pack(object o)
		{
			return MessagePackSerializer.Serialize(o == null ? typeof(object) : o.GetType(), o, Options);
		}

		public T Unpack<T>(byte[] buf)
		{
			return MessagePackSerializer.Deserialize<T>(buf, Options);
		}
	}

	/// <summary>
	/// Packs a boxed primitive so that it unboxes to the same type: numbers keep their full width.
	/// </summary>
	public class BoxingPacker
	{
		public byte[] Pack(object o)
		{
			var buffer = new ArrayBufferWriter<byte>();
			var writer = new MessagePackWriter(buffer);
			switch (o)
			{
				case null: writer.WriteNil(); break;
				case bool v: writer.Write(v); break;
				case sbyte v: writer.WriteInt8(v); break;
				case byte v: writer.WriteUInt8(v); break;
				case short v: writer.WriteInt16(v); break;
				case ushort v: writer.WriteUInt16(v); break;
				case int v: writer.WriteInt32(v); break;
				case uint v: writer.WriteUInt32(v); break;
				case long v: writer.WriteInt64(v); break;
				case ulong v: writer.WriteUInt64(v); break;
				case float v: writer.Write(v); break;
				case double v: writer.Write(v); break;
				default:
					writer.Flush();
					return MessagePackSerializer.Serialize(o.GetType(), o);
			}
			writer.Flush();
			return buffer.WrittenSpan.ToArray();
		}

		public object Unpack(byte[] buf)
		{
			return MessagePackSerializer.Deserialize<object>(buf);
		}
	}
}
