// Stand-in for the MsgPack plug-in's MsgPack.ObjectPacker: packs objects field by field (public and private) with the NuGet package MessagePack.
using MessagePack;
using MessagePack.Resolvers;

namespace MsgPack
{
	public class ObjectPacker
	{
		private static readonly MessagePackSerializerOptions s_Options =
			MessagePackSerializerOptions.Standard.WithResolver(ContractlessStandardResolverAllowPrivate.Instance);

		public byte[] Pack<T>(T o)
		{
			return MessagePackSerializer.Serialize(o, s_Options);
		}

		public T Unpack<T>(byte[] buf)
		{
			return MessagePackSerializer.Deserialize<T>(buf, s_Options);
		}
	}
}
