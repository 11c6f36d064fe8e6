// Stand-in for Oyster.Math.IntX (IntXLib, an integer of any size): only the members that the
// B+tree and key code call, handing on to System.Numerics.BigInteger.
using System;
using System.Globalization;
using System.Numerics;

namespace Oyster.Math
{
    /// <summary>
    /// Keeps an integer in a BigInteger and offers only radix parsing, conversion from int,
    /// comparison, equality, hashing and decimal text; there is no arithmetic, and Parse reads each
    /// character as one hex digit below the radix, so a sign or separator throws.
    /// </summary>
    [Serializable]
    public class IntX : IComparable<IntX>, IComparable
    {
        private readonly BigInteger m_value;

        private IntX(BigInteger p_value)
        {
            m_value = p_value;
        }

        /// <summary>
        /// Parses digits in the given radix (2 to 16); an empty string is zero.
        /// </summary>
        public static IntX Parse(string p_strValue, int p_iRadix)
        {
            BigInteger value = BigInteger.Zero;
            foreach (char c in p_strValue)
            {
                int digit = int.Parse(c.ToString(), NumberStyles.HexNumber);
                if (digit >= p_iRadix)
                    throw new FormatException("Digit " + c + " is not valid in radix " + p_iRadix);
                value = value * p_iRadix + digit;
            }
            return new IntX(value);
        }

        public static implicit operator IntX(int p_iValue)
        {
            return new IntX(p_iValue);
        }

        public static bool operator ==(IntX p_left, IntX p_right)
        {
            if (ReferenceEquals(p_left, null) || ReferenceEquals(p_right, null))
                return ReferenceEquals(p_left, p_right);
            return p_left.m_value == p_right.m_value;
        }

        public static bool operator !=(IntX p_left, IntX p_right)
        {
            return !(p_left == p_right);
        }

        public static bool operator >(IntX p_left, IntX p_right)
        {
            return p_left.m_value > p_right.m_value;
        }

        public static bool operator <(IntX p_left, IntX p_right)
        {
            return p_left.m_value < p_right.m_value;
        }

        public static bool operator >=(IntX p_left, IntX p_right)
        {
            return p_left.m_value >= p_right.m_value;
        }

        public static bool operator <=(IntX p_left, IntX p_right)
        {
            return p_left.m_value <= p_right.m_value;
        }

        public int CompareTo(IntX p_other)
        {
            return m_value.CompareTo(p_other.m_value);
        }

        public int CompareTo(object p_other)
        {
            return CompareTo((IntX)p_other);
        }

        public override bool Equals(object p_other)
        {
            IntX other = p_other as IntX;
            return !ReferenceEquals(other, null) && m_value == other.m_value;
        }

        public override int GetHashCode()
        {
            return m_value.GetHashCode();
        }

        public override string ToString()
        {
            return m_value.ToString();
        }
    }
}
