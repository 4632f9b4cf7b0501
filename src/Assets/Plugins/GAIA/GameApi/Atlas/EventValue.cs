/*
 * Holds one typed event parameter. Each constructor writes a single member of an overlapping union
 * and records which kind it wrote. GetValueType then tells a reader which member of the struct
 * returned by GetValue is meaningful, and toString formats that member as text.
 */
using System;
using System.Runtime.InteropServices;

namespace atlas.Glot
{
public class EventValue  {
	/// <summary>
	/// Tags which ParameterData member is live. V_ENUM_SIZE is the count of the real kinds, and no
	/// constructor sets it.
	/// </summary>
	public enum ValueType
	{
		V_FLOAT = 0,
		V_DOUBLE,
		V_INT32,
		V_UINT32,
		V_INT64,
		V_UINT64,
		V_BOOL,
		V_STR,
		V_ENUM_SIZE
	};

	/// <summary>
	/// The numeric members and bValue all start at byte 0, so writing one overwrites the bytes of
	/// the others; after the int constructor stores 1, reading dValue does not give 1.0. strValue
	/// sits at byte 8, past the widest 8-byte member, so the reference never overlaps numeric bits.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct ParameterData
	{
		[FieldOffset(0)]
		public float fValue;
		[FieldOffset(0)]
		public double dValue;
		[FieldOffset(0)]
		public int iValue;
		[FieldOffset(0)]
		public uint uiValue;
		[FieldOffset(0)]
		public  long nnValue;
		[FieldOffset(0)]
		public  ulong unnValue;
		[FieldOffset(0)]
		public bool bValue;

		[FieldOffset(8)]
		public string strValue;
	};

	private ParameterData value;
	private ValueType type;

	public EventValue(float newValue)
	{
		value.fValue = newValue;
		type = ValueType.V_FLOAT;
	}

	public EventValue(double newValue)
	{
		value.dValue = newValue;
		type = ValueType.V_DOUBLE;
	}

	public EventValue(int newValue)
	{
		value.iValue = newValue;
		type = ValueType.V_INT32;
	}

	public EventValue(uint newValue)
	{
		value.uiValue = newValue;
		type = ValueType.V_UINT32;
	}

	public EventValue(long newValue)
	{
		value.nnValue = newValue;
		type = ValueType.V_INT64;
	}

	public EventValue(ulong newValue)
	{
		value.unnValue = newValue;
		type = ValueType.V_UINT64;
	}

	public EventValue(bool newValue)
	{
		value.bValue = newValue;
		type = ValueType.V_BOOL;
	}

	public EventValue(string newValue)
	{
		value.strValue = newValue;
		type = ValueType.V_STR;
	}

	public ValueType GetValueType()
	{
		return type;
	}

	/// <summary>
	/// Returns a copy of the struct, since it is a value type. Check GetValueType first to know
	/// which member to read.
	/// </summary>
	public ParameterData GetValue()
	{
		return value;
	}

	public string toString()
	{
		switch ( type )
		{
		// Numeric ToString uses the current culture, so 1.5f may format as "1,5" on some locales.
		case ValueType.V_FLOAT:     return value.fValue.ToString();
		case ValueType.V_DOUBLE:    return value.dValue.ToString();
		case ValueType.V_INT32:     return value.iValue.ToString();
		case ValueType.V_UINT32:    return value.uiValue.ToString();
		case ValueType.V_INT64:     return value.nnValue.ToString();
		case ValueType.V_UINT64:    return value.unnValue.ToString();
		case ValueType.V_BOOL:      return value.bValue.ToString();
		// A null string formats as empty instead of throwing.
		case ValueType.V_STR:     return value.strValue ?? "";
		// Reached only for V_ENUM_SIZE or a cast value outside the enum, since every constructor
		// sets one of the listed kinds.
		default: return "0";
		}
	}
}
}
