/*
 * Wraps a uint in a serializable struct that provides IOperatorFast arithmetic, ordering and
 * equality. Sums, differences and products wrap modulo 2^32 in the default unchecked context, and
 * negation yields the two's-complement value. The float overloads of * and / compute in float and
 * truncate back to uint. Only a boxed u32 or float can compare equal through Equals(object).
 */
using System;
using UnityEngine;

namespace Galvitia
{
    [Serializable]
    public struct u32 : IComparable, IComparable<u32>, GenericOperator.IOperatorFast<u32>
    {
        [SerializeField]
        public uint m_Value;
        //--
        public u32(uint value)
        {
            // Stores the raw unsigned value; every operator works on this field.
            m_Value = value;
        }
        public u32(u32 value)
        {
            m_Value = value.value;
        }
        //--
        public uint value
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
        public static implicit operator u32(uint v)
        {
            return new u32(v);
        }
        public static implicit operator uint(u32 v)
        {
            // Implicit unwrap lets a u32 be passed where a uint is expected.
            return v.value;
        }

        //IOperatorFast
        public void Add(u32 a, u32 b)
        {
            this = a + b;
        }
        public void Sub(u32 a, u32 b)
        {
            // Wraps below zero: 2 minus 5 stores 4294967293.
            this = a - b;
        }
        public void Mul(u32 a, u32 b)
        {
            this = a * b;
        }
        public void Mul(u32 a, float b)
        {
            // Uses operator *(u32, float), so the product is truncated back to uint: 10 with 0.25
            // gives 2.
            this = a * b;
        }
        public void Div(u32 a, u32 b)
        {
            this = a / b;
        }

        public void Add(u32 b)
        {
            this = this + b;
        }
        public void Sub(u32 b)
        {
            this = this - b;
        }
        public void Mul(u32 b)
        {
            this = this * b;
        }
        public void Mul(float b)
        {
            this = this * b;
        }
        public void Div(u32 b)
        {
            this = this / b;
        }
        public void SetRowValue(object o)
        {
            // o must be a boxed uint; a boxed int or u32 fails the unboxing cast with
            // InvalidCastException.
            this.m_Value = (uint)o;
        }

        //--
        public int CompareTo(object obj)
        {
            // Null or a non-u32 object becomes null, and 1 is returned.
            u32? target = obj as u32?;
            if (target == null)
            {
                return 1;
            }

            return CompareTo((u32)target);
        }
        public int CompareTo(u32 target)
        {
            if (target.value == this.m_Value)
            {
                return 0;
            }
            // Unsigned ordering, so 0 sorts below 4294967295; returns 1 when this is larger and -1
            // when smaller.
            if (target.value < this.m_Value)
            {
                return 1;
            }
            return -1;
        }
        public override bool Equals(object obj)
        {
            // Boxed u32 values compare by their raw uint.
            if (obj is u32)
            {
                return this.m_Value == ((u32)obj).m_Value;
            }
            // A boxed float is checked next; every other type returns false.
            float? target = obj as float?;
            if (target == null)
            {
                return false;
            }

            return Equals((float)target);
        }
        public bool Equals(float obj)
        {
            // The uint converts to float before comparing, so u32(4294967295) equals 4294967296f.
            return this.m_Value == obj;
        }
        public override int GetHashCode()
        {
            return m_Value.GetHashCode();
        }

        // OPERATOR
        public static u32 operator +(u32 v0)
        {
            return v0;
        }
        public static u32 operator +(u32 v0, u32 v1)
        {
            u32 r;
            // Unsigned addition wraps past 4294967295 back toward 0 when unchecked.
            r.m_Value = v0.m_Value + v1.m_Value;
            return r;
        }
        public static u32 operator -(u32 v0)
        {
            u32 r;
            // Example: 1 becomes -1 as a long, then 4294967295 as a uint; 0 stays 0.
            r.m_Value = (uint)(-(long)v0.m_Value);  // 否则为Max-? 无法独立指定符号位 导致-(int)（int.MinValue）溢出
            return r;
        }
        public static u32 operator -(u32 v0, u32 v1)
        {
            u32 r;
            r.m_Value = v0.m_Value - v1.m_Value;
            return r;
        }
        public static u32 operator *(u32 v0, u32 v1)
        {
            u32 r;
            // Unsigned product, truncated to the low 32 bits when unchecked.
            r.m_Value = v0.m_Value * v1.m_Value;
            return r;
        }
        public static u32 operator *(u32 v0, float v1)
        {
            u32 r;
            // Computes in float, so the product is rounded to float precision and then truncated.
            r.m_Value = (uint)(v0.m_Value * v1);
            return r;
        }
        public static u32 operator /(u32 v0, u32 v1)
        {
            u32 r;
            // Integer division rounds down: 7/2 is 3; a zero divisor throws DivideByZeroException.
            r.m_Value = v0.m_Value / v1.m_Value;
            return r;
        }
        public static u32 operator /(u32 v0, float v1)
        {
            u32 r;
            // Float division then truncation: 7 / 2f is 3.5, stored as 3.
            r.m_Value = (uint)(v0.m_Value / v1);
            return r;
        }
        public static bool operator ==(u32 v0, u32 v1)
        {
            return v0.m_Value == v1.m_Value;
        }
        public static bool operator !=(u32 v0, u32 v1)
        {
            return (v0.m_Value == v1.m_Value) == false;
        }
    }
}
