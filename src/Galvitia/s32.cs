/*
 * Wraps an int in a serializable struct that provides IOperatorFast arithmetic, ordering and
 * equality. The integer operators follow C# int rules, including truncating division. The float
 * overloads of * and / compute in float and truncate the result back to int. Equals accepts a
 * boxed s32, int or float, with float compared after the int is converted.
 */
using System;
using UnityEngine;

namespace Galvitia
{
    [Serializable]
    public struct s32 : IComparable, IComparable<s32>, GenericOperator.IOperatorFast<s32>
    {
        /// <summary>
        /// Single backing field; every operator reads and writes it directly.
        /// </summary>
        [SerializeField]
        public int m_Value;
        //--
        public s32(int value)
        {
            m_Value = value;
        }
        public s32(s32 value)
        {
            m_Value = value.value;
        }
        //--
        public int value
        {
            get
            {
                return m_Value;
            }
            set
            {
                m_Value = value;
            }
        }
        public static implicit operator s32(int v)
        {
            return new s32(v);
        }
        public static implicit operator int(s32 v)
        {
            // Implicit unwrap lets an s32 be used in int expressions and as an int argument.
            return v.value;
        }

        //IOperatorFast
        public void Add(s32 a, s32 b)
        {
            this = a + b;
        }
        public void Sub(s32 a, s32 b)
        {
            this = a - b;
        }
        public void Mul(s32 a, s32 b)
        {
            this = a * b;
        }
        public void Mul(s32 a, float b)
        {
            // Goes through operator *(s32, float), so the product is truncated: 7 with 0.5 gives
            // 3.
            this = a * b;
        }
        public void Div(s32 a, s32 b)
        {
            this = a / b;
        }

        public void Add(s32 b)
        {
            this = this + b;
        }
        public void Sub(s32 b)
        {
            this = this - b;
        }
        public void Mul(s32 b)
        {
            this = this * b;
        }
        public void Mul(float b)
        {
            // Scales in place with truncation toward zero: -7 times 0.5 is -3.5, stored as -3.
            this = this * b;
        }
        public void Div(s32 b)
        {
            this = this / b;
        }
        public void SetRowValue(object o)
        {
            // o must be a boxed int; a boxed s32, long or float throws InvalidCastException.
            this.m_Value = (int)o;
        }

        //--
        public int CompareTo(object obj)
        {
            s32? target = obj as s32?;
            if (target == null)
            {
                return 1;
            }

            return CompareTo((s32)target);
        }
        public int CompareTo(s32 target)
        {
            // Equal values return 0, a smaller target returns 1, and anything else returns -1;
            // plain int ordering, with no NaN case.
            if (target.value == this.m_Value)
            {
                return 0;
            }
            if (target.value < this.m_Value)
            {
                return 1;
            }
            return -1;
        }
        public override bool Equals(object obj)
        {
            // A boxed s32 compares by its int value.
            if (obj is s32)
            {
                return this.m_Value == ((s32)obj).m_Value;
            }
            // A boxed int is accepted directly, so s32(5).Equals((object)5) is true.
            if (obj is int)
            {
                return this.m_Value == (int)obj;
            }
            // A boxed float is the last accepted type; anything else returns false.
            float? target = obj as float?;
            if (target == null)
            {
                return false;
            }

            return Equals((float)target);
        }
        public bool Equals(float obj)
        {
            // The int converts to float first, so values above 2^24 can round: 16777217 compares
            // equal to 16777216f.
            return this.m_Value == obj;
        }
        public override int GetHashCode()
        {
            return m_Value.GetHashCode();
        }

        // OPERATOR
        public static s32 operator +(s32 v0)
        {
            return v0;
        }
        public static s32 operator +(s32 v0, s32 v1)
        {
            s32 r;
            // In the default unchecked context, int.MaxValue + 1 wraps to int.MinValue.
            r.m_Value = v0.m_Value + v1.m_Value;
            return r;
        }
        public static s32 operator -(s32 v0)
        {
            s32 r;
            // In an unchecked context, negating int.MinValue leaves int.MinValue.
            r.m_Value = - v0.m_Value;
            return r;
        }
        public static s32 operator -(s32 v0, s32 v1)
        {
            s32 r;
            r.m_Value = v0.m_Value - v1.m_Value;
            return r;
        }
        public static s32 operator *(s32 v0, s32 v1)
        {
            s32 r;
            // Integer product, wrapping on overflow when unchecked.
            r.m_Value = v0.m_Value * v1.m_Value;
            return r;
        }
        public static s32 operator *(s32 v0, float v1)
        {
            s32 r;
            // The int converts to float before multiplying, so large values lose low digits; the
            // cast then truncates toward zero, e.g. 5 * 0.3f gives 1.
            r.m_Value = (int)(v0.m_Value * v1);
            return r;
        }
        public static s32 operator /(s32 v0, s32 v1)
        {
            s32 r;
            // Truncating division: 7/2 is 3 and -7/2 is -3; a zero divisor throws
            // DivideByZeroException.
            r.m_Value = v0.m_Value / v1.m_Value;
            return r;
        }
        public static s32 operator /(s32 v0, float v1)
        {
            s32 r;
            // Float division then truncation: 7 / 2f is 3.5, stored as 3; no exception for 0f.
            r.m_Value = (int)(v0.m_Value / v1);
            return r;
        }
        public static bool operator ==(s32 v0, s32 v1)
        {
            return v0.m_Value == v1.m_Value;
        }
        public static bool operator !=(s32 v0, s32 v1)
        {
            // Defined as the negation of ==, so the two are always opposite.
            return (v0.m_Value == v1.m_Value) == false;
        }
    }
}
