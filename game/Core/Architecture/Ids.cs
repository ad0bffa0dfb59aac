/*
 * IDs for database elements: a 32-bit UintID, a 64-bit UlongID pairing an element ID with 32 bits
 * of params, and ReferenceID, which holds the element asset itself with its params. Both ID
 * structs compare by value and print as fixed-width upper-case hex.
 */
using System;
using UnityEngine;

namespace ElleLia.Core.Architecture.Data
{
	/// <summary>
	/// 32-bit ID of a database element.
	/// </summary>
	[Serializable]
	public struct UintID : IEquatable<UintID>
	{
		[SerializeField] private uint _value;

		public UintID(uint p_value) => _value = p_value;

		public uint Value => _value;

		/// <summary>
		/// Always eight digits, zero-padded: 101 prints as 00000065.
		/// </summary>
		public string ToHex() => _value.ToString("X8");

		/// <summary>
		/// Lets a plain uint be passed wherever a UintID is expected.
		/// </summary>
		public static implicit operator UintID(uint p_value) => new(p_value);
		public static bool operator ==(UintID a, UintID b) => a._value == b._value;
		public static bool operator !=(UintID a, UintID b) => a._value != b._value;
		public bool Equals(UintID p_other) => _value == p_other._value;
		public override bool Equals(object obj) => obj is UintID other && Equals(other);
		public override int GetHashCode() => _value.GetHashCode();
		public override string ToString() => ToHex();
	}

	/// <summary>
	/// 64-bit ID: the element's 32-bit ID, then 32 bits of params.
	/// </summary>
	[Serializable]
	public struct UlongID : IEquatable<UlongID>
	{
		[SerializeField] private uint _uint1;
		[SerializeField] private uint _uint2;

		public UlongID(uint p_uint1, uint p_uint2)
		{
			_uint1 = p_uint1;
			_uint2 = p_uint2;
		}

		/// <summary>
		/// Takes the element's ID and the reference's params; a null reference or element throws
		/// NullReferenceException.
		/// </summary>
		public UlongID(ReferenceID p_reference) : this(p_reference.Element.ElementID.Value, p_reference.Params) { }

		public uint Uint1 => _uint1;
		public uint Uint2 => _uint2;

		public UintID GetUintID() => new(_uint1);

		/// <summary>
		/// Sixteen digits, element ID first: (102, 0) prints as 0000006600000000.
		/// </summary>
		public string ToHex() => $"{_uint1:X8}{_uint2:X8}";

		public static bool operator ==(UlongID a, UlongID b) => a.Equals(b);
		public static bool operator !=(UlongID a, UlongID b) => !a.Equals(b);
		public bool Equals(UlongID p_other) => _uint1 == p_other._uint1 && _uint2 == p_other._uint2;
		public override bool Equals(object obj) => obj is UlongID other && Equals(other);
		/// <summary>
		/// Hashes both halves, matching Equals.
		/// </summary>
		public override int GetHashCode() => HashCode.Combine(_uint1, _uint2);
		public override string ToString() => ToHex();
	}

	/// <summary>
	/// A reference to a database element together with the params of the instance it describes.
	/// </summary>
	[Serializable]
	public class ReferenceID
	{
		[SerializeField] private DatabaseElementSO _element;
		[SerializeField] private uint _params;

		public ReferenceID(DatabaseElementSO p_element, uint p_params = 0)
		{
			_element = p_element;
			_params = p_params;
		}

		public DatabaseElementSO Element => _element;
		public uint Params => _params;
	}
}
