/*
 * Base type whose virtual Write and Read do nothing until overridden.
 */
using System.IO;

public class PLBinarySerializable
{
	public virtual void Write(BinaryWriter writer)
	{
	}

	public virtual void Read(BinaryReader reader)
	{
	}
}
