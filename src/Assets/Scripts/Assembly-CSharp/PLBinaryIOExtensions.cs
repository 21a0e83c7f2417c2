/*
 * Writes a Vector3 as three consecutive floats x, y, z, and reads them back in the same order. Any
 * stream written with Write must be read with ReadVector3 at the same position, or later fields
 * shift.
 */
using System.IO;
using UnityEngine;

public static class PLBinaryIOExtensions
{
	public static void Write(this BinaryWriter writer, Vector3 value)
	{
		writer.Write(value.x);
		writer.Write(value.y);
		writer.Write(value.z);
	}

	public static Vector3 ReadVector3(this BinaryReader reader)
	{
		return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
	}
}
