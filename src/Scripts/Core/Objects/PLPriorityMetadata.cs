/*
 * Defines typed setting values that share a dirty flag, a deleted flag, a type code and a name: a
 * single float, a bounded float, a byte-to-byte map and an on/off flag. Each subclass moves its
 * value three ways: into a Photon Hashtable keyed by small bytes, back out of such a table, and to
 * or from a binary stream. Key 0 of every network table holds the type code, and
 * CreateFromHashTable switches on it to pick the subclass. CreateFromType uses the same codes to
 * build an empty instance. SetData on the float kinds raises NetDirty only when the value really
 * changes.
 */
using System.Collections.Generic;
using System.IO;
using ExitGames.Client.Photon;

public class PLPriorityMetadata : PLBinarySerializable
{
	/// <summary>
	/// Starts true, so a new instance reads as dirty until a caller clears NetDirty.
	/// </summary>
	private bool m_Dirty = true;

	private bool m_Deleted;

	/// <summary>
	/// -1 means no kind is set; every subclass constructor overwrites it with a code from 0 to 3.
	/// </summary>
	private int m_MetadataType = -1;

	private string m_Name = "";

	/// <summary>
	/// Reads the type code from key 0 and builds the matching subclass from the value keys. A cast
	/// throws if an entry is missing or holds another boxed type, and an unknown code returns null.
	/// Example: {0:1, 1:5f, 2:0f, 3:10f} gives a FloatRange with Data 5, Min 0 and Max 10. Name and
	/// StepSize are not in the table, so they keep their constructor defaults.
	/// </summary>
	public static PLPriorityMetadata CreateFromHashTable(Hashtable data)
	{
		switch ((int)data[(byte)0])
		{
		case 0:
			return new PLPriorityMetadata_Float((float)data[(byte)1]);
		case 1:
			return new PLPriorityMetadata_FloatRange((float)data[(byte)1], (float)data[(byte)2], (float)data[(byte)3]);
		case 2:
			return new PLPriorityMetadata_ProgramPriorityArray(data);
		case 3:
			return new PLPriorityMetadata_Toggle((bool)data[(byte)1]);
		default:
			return null;
		}
	}

	/// <summary>
	/// Uses the same type codes as CreateFromHashTable but returns an instance with default values;
	/// an unknown code gives null.
	/// </summary>
	public static PLPriorityMetadata CreateFromType(int type)
	{
		switch (type)
		{
		case 0:
			return new PLPriorityMetadata_Float();
		case 1:
			return new PLPriorityMetadata_FloatRange();
		case 2:
			return new PLPriorityMetadata_ProgramPriorityArray();
		case 3:
			return new PLPriorityMetadata_Toggle();
		default:
			return null;
		}
	}

	/// <summary>
	/// The base version does nothing; subclasses overwrite their value fields from a table laid out
	/// the way their NetworkData_Init writes it.
	/// </summary>
	public virtual void CopyFromHashTable(Hashtable inData)
	{
	}

	/// <summary>
	/// The base version leaves outData null; each subclass fills a table with its type code at key
	/// 0.
	/// </summary>
	public virtual void NetworkData_Init(PLServer server, out Hashtable outData)
	{
		outData = null;
	}

	public virtual void NetworkData_Change(PLServer server, out Hashtable outData)
	{
		outData = null;
	}

	public bool NetDirty
	{
		get
		{
			return m_Dirty;
		}
		set
		{
			m_Dirty = value;
		}
	}

	public bool Deleted
	{
		get
		{
			return m_Deleted;
		}
		set
		{
			m_Deleted = value;
		}
	}

	public int MetadataType
	{
		get
		{
			return m_MetadataType;
		}
		set
		{
			m_MetadataType = value;
		}
	}

	public string Name
	{
		get
		{
			return m_Name;
		}
		set
		{
			m_Name = value;
		}
	}
}
public partial class PLPriorityMetadata_Float : PLPriorityMetadata
{
	private float data;

	private float stepSize;

	/// <summary>
	/// The default instance has value 0, step 1 and an empty name.
	/// </summary>
	public PLPriorityMetadata_Float()
	{
		data = 0f;
		StepSize = 1f;
		base.MetadataType = 0;
	}

	public float Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}

	public float StepSize
	{
		get
		{
			return stepSize;
		}
		set
		{
			stepSize = value;
		}
	}

	public PLPriorityMetadata_Float(float inData, float inStepSize = 1f, string inName = "")
	{
		Data = inData;
		StepSize = inStepSize;
		base.MetadataType = 0;
		base.Name = inName;
	}

	/// <summary>
	/// Updates only Data from key 1; MetadataType, Name and StepSize keep their values.
	/// </summary>
	public override void CopyFromHashTable(Hashtable inData)
	{
		data = (float)inData[(byte)1];
	}

	/// <summary>
	/// Sets NetDirty only on a real change, so writing the same value again leaves the flag as it
	/// was.
	/// </summary>
	public void SetData(float inData)
	{
		if (Data != inData)
		{
			Data = inData;
			base.NetDirty = true;
		}
	}

	/// <summary>
	/// Sends only the type code and the value; StepSize and Name are not put in the table.
	/// </summary>
	public override void NetworkData_Init(PLServer server, out Hashtable outData)
	{
		outData = server.GetEmptyHashtableOfCapacity(3);
		outData[(byte)0] = MetadataType;
		outData[(byte)1] = Data;
	}

	/// <summary>
	/// The field order must mirror Write: type, value, name, step.
	/// </summary>
	public override void Read(BinaryReader reader)
	{
		MetadataType = reader.ReadInt32();
		data = reader.ReadSingle();
		base.Name = reader.ReadString();
		stepSize = reader.ReadSingle();
	}

	public override void Write(BinaryWriter writer)
	{
		writer.Write(MetadataType);
		writer.Write(data);
		writer.Write(base.Name);
		writer.Write(stepSize);
	}
}
public partial class PLPriorityMetadata_FloatRange : PLPriorityMetadata
{
	private float data;

	private float min;

	private float max;

	private float stepSize;

	public PLPriorityMetadata_FloatRange()
	{
		data = 0f;
		min = 0f;
		max = 0f;
		StepSize = 1f;
		base.MetadataType = 1;
	}

	public float Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}

	public float Min
	{
		get
		{
			return min;
		}
		set
		{
			min = value;
		}
	}

	public float Max
	{
		get
		{
			return max;
		}
		set
		{
			max = value;
		}
	}

	public float StepSize
	{
		get
		{
			return stepSize;
		}
		set
		{
			stepSize = value;
		}
	}

	public PLPriorityMetadata_FloatRange(float inData, float inMin, float inMax, float inStepSize = 1f)
	{
		Data = inData;
		Min = inMin;
		Max = inMax;
		StepSize = inStepSize;
		base.MetadataType = 1;
	}

	/// <summary>
	/// Copies the value and both bounds from keys 1 to 3; StepSize and Name are left untouched.
	/// </summary>
	public override void CopyFromHashTable(Hashtable inData)
	{
		data = (float)inData[(byte)1];
		min = (float)inData[(byte)2];
		max = (float)inData[(byte)3];
	}

	public void SetData(float inData)
	{
		if (Data != inData)
		{
			Data = inData;
			base.NetDirty = true;
		}
	}

	public override void NetworkData_Init(PLServer server, out Hashtable outData)
	{
		outData = server.GetEmptyHashtableOfCapacity(4);
		outData[(byte)0] = MetadataType;
		outData[(byte)1] = Data;
		outData[(byte)2] = Min;
		outData[(byte)3] = Max;
	}

	/// <summary>
	/// The order must match Write: type, value, min, max, name, step. Nothing here clamps Data into
	/// the Min..Max range.
	/// </summary>
	public override void Read(BinaryReader reader)
	{
		MetadataType = reader.ReadInt32();
		data = reader.ReadSingle();
		min = reader.ReadSingle();
		max = reader.ReadSingle();
		base.Name = reader.ReadString();
		StepSize = reader.ReadSingle();
	}

	public override void Write(BinaryWriter writer)
	{
		writer.Write(MetadataType);
		writer.Write(data);
		writer.Write(min);
		writer.Write(max);
		writer.Write(base.Name);
		writer.Write(StepSize);
	}
}
public class PLPriorityMetadata_ProgramPriorityArray : PLPriorityMetadata
{
	private Dictionary<byte, byte> data;

	public PLPriorityMetadata_ProgramPriorityArray()
	{
		base.MetadataType = 2;
		Data = new Dictionary<byte, byte>();
	}

	public Dictionary<byte, byte> Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}

	public PLPriorityMetadata_ProgramPriorityArray(Hashtable inData)
	{
		base.MetadataType = 2;
		Data = new Dictionary<byte, byte>();
		CopyFromHashTable(inData);
	}

	/// <summary>
	/// Returns the byte stored for program, inserting 2 first when the key is absent. A read can
	/// therefore grow the dictionary, and a later NetworkData_Init or Write includes the new entry.
	/// </summary>
	public byte SafeGetDataElement(byte program)
	{
		if (!Data.ContainsKey(program))
		{
			data.Add(program, 2);
		}
		return data[program];
	}

	/// <summary>
	/// Expects key 1 to hold the pair count and the pairs from key 2 onward, with each key at one
	/// index and its value at the next. Example: {1:2, 2:5, 3:1, 4:7, 5:0} gives {5→1, 7→0}. The
	/// dictionary is cleared first, so entries absent from the table are dropped.
	/// </summary>
	public override void CopyFromHashTable(Hashtable inData)
	{
		Data.Clear();
		int num = (int)inData[(byte)1];
		int num2 = 2;
		for (int i = 0; i < num; i++)
		{
			Data[(byte)inData[(byte)num2]] = (byte)inData[(byte)(num2 + 1)];
			num2 += 2;
		}
	}

	public override void NetworkData_Init(PLServer server, out Hashtable outData)
	{
		// Capacity is two header slots plus two per entry. The count goes at key 1, then each
		// key/value pair fills consecutive slots from 2, in dictionary enumeration order. This is
		// the layout CopyFromHashTable reads back.
		outData = server.GetEmptyHashtableOfCapacity(Data.Count * 2 + 2);
		outData[(byte)0] = MetadataType;
		outData[(byte)1] = Data.Count;
		int num = 2;
		foreach (byte key in Data.Keys)
		{
			outData[(byte)num] = key;
			outData[(byte)(num + 1)] = Data[key];
			num += 2;
		}
	}

	/// <summary>
	/// Reads the type, the map and the name in the order Write uses, and replaces the dictionary
	/// object instead of clearing it.
	/// </summary>
	public override void Read(BinaryReader reader)
	{
		MetadataType = reader.ReadInt32();
		data = ReadDictionaryByteByte(reader);
		base.Name = reader.ReadString();
	}

	public override void Write(BinaryWriter writer)
	{
		writer.Write(MetadataType);
		WriteDictionaryByteByte(data, writer);
		writer.Write(base.Name);
	}

	/// <summary>
	/// Writes an Int32 entry count, then one key byte and one value byte per entry.
	/// </summary>
	private static void WriteDictionaryByteByte(Dictionary<byte, byte> inDictionary, BinaryWriter inWriter)
	{
		int num = 0;
		foreach (byte key in inDictionary.Keys)
		{
			num++;
		}
		inWriter.Write(num);
		foreach (byte key2 in inDictionary.Keys)
		{
			inWriter.Write(key2);
			inWriter.Write(inDictionary[key2]);
		}
	}

	/// <summary>
	/// Reverses WriteDictionaryByteByte; Add throws if the stream repeats a key.
	/// </summary>
	private static Dictionary<byte, byte> ReadDictionaryByteByte(BinaryReader inReader)
	{
		Dictionary<byte, byte> dictionary = new Dictionary<byte, byte>();
		int num = inReader.ReadInt32();
		for (int i = 0; i < num; i++)
		{
			byte key = inReader.ReadByte();
			byte value = inReader.ReadByte();
			dictionary.Add(key, value);
		}
		return dictionary;
	}
}
public class PLPriorityMetadata_Toggle : PLPriorityMetadata
{
	private bool data;

	public PLPriorityMetadata_Toggle()
	{
		base.MetadataType = 3;
		data = false;
	}

	public PLPriorityMetadata_Toggle(bool inData)
	{
		base.MetadataType = 3;
		data = inData;
	}

	public override void NetworkData_Init(PLServer server, out Hashtable outData)
	{
		outData = server.GetEmptyHashtableOfCapacity(2);
		outData[(byte)0] = MetadataType;
		outData[(byte)1] = data;
	}

	public override void CopyFromHashTable(Hashtable inData)
	{
		data = (bool)inData[(byte)1];
	}

	public bool On
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}

	/// <summary>
	/// The stream order is type, flag, name, matching Write.
	/// </summary>
	public override void Read(BinaryReader reader)
	{
		MetadataType = reader.ReadInt32();
		data = reader.ReadBoolean();
		base.Name = reader.ReadString();
	}

	public override void Write(BinaryWriter writer)
	{
		writer.Write(MetadataType);
		writer.Write(data);
		writer.Write(base.Name);
	}
}
