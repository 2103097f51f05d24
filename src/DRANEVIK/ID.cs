using System;

namespace DRANEVIK.Serialize
{
	/// <summary>
	/// The key of a DatabaseTable entry; two IDs with the same value are equal.
	/// </summary>
	public struct ID : IEquatable<ID>
	{
		public readonly string value;

		public ID(string value)
		{
			this.value = value;
		}

		public bool Equals(ID other)
		{
			return string.Equals(value, other.value);
		}

		public override bool Equals(object obj)
		{
			return obj is ID && Equals((ID)obj);
		}

		public override int GetHashCode()
		{
			return value == null ? 0 : value.GetHashCode();
		}

		public override string ToString()
		{
			return value;
		}
	}
}
