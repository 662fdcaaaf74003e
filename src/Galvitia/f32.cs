/*
 * Wraps one float in a serializable struct so it can go through the same IOperatorFast arithmetic
 * and ordering as the vector wrappers. The static operators work on m_Value, and the IOperatorFast
 * methods assign their results back into this. Implicit conversions to and from float let an f32
 * mix with plain floats. Equality is exact float comparison, and Equals also accepts a boxed
 * float.
 */
using System;
using UnityEngine;

namespace Galvitia
{
    [Serializable]
    public struct f32 : IComparable, IComparable<f32>, GenericOperator.IOperatorFast<f32>
    {
        /// <summary>
        /// The only field, so assigning it alone fully initializes an f32.
        /// </summary>
        [SerializeField]
        public float m_Value;
        //--
        public f32(float value)
        {
            m_Value = value;
        }
        public f32(f32 value)
        {
            m_Value = value.value;
        }
        //--
        public float value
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
        /// <summary>
        /// Lets a float literal or variable be used wherever an f32 is expected.
        /// </summary>
        public static implicit operator f32(float v)
        {
            return new f32(v);
        }
        public static implicit operator float(f32 v)
        {
            return v.value;
        }

        //IOperatorFast
        public void Add(f32 a, f32 b)
        {
            // Overwrites this; a call on a copy changes only the copy.
            this = a + b;
        }
        public void Sub(f32 a, f32 b)
        {
            this = a - b;
        }
        public void Mul(f32 a, f32 b)
        {
            this = a * b;
        }
        /// <summary>
        /// Same as the f32 overload, since the float operator is applied directly.
        /// </summary>
        public void Mul(f32 a, float b)
        {
            this = a * b;
        }
        public void Div(f32 a, f32 b)
        {
            this = a / b;
        }

        public void Add(f32 b)
        {
            this = this + b;
        }
        public void Sub(f32 b)
        {
            this = this - b;
        }
        public void Mul(f32 b)
        {
            this = this * b;
        }
        public void Mul(float b)
        {
            this = this * b;
        }
        public void Div(f32 b)
        {
            this = this / b;
        }
        public void SetRowValue(object o)
        {
            // Unboxing cast: o must be a boxed float; a boxed double or int throws
            // InvalidCastException.
            this.m_Value = (float)o;
        }

        //--
        public int CompareTo(object obj)
        {
            // Null or a non-f32 object gives null, and 1 sorts this after it.
            f32? target = obj as f32?;
            if (target == null)
            {
                return 1;
            }

            return CompareTo((f32)target);
        }
        public int CompareTo(f32 target)
        {
            if (target.value == this.m_Value)
            {
                return 0;
            }
            // Returns 1 when this is larger, -1 otherwise. If either value is NaN, both tests fail
            // and the result is -1.
            if (target.value < this.m_Value)
            {
                return 1;
            }
            return -1;
        }
        public override bool Equals(object obj)
        {
            // A boxed f32 is unwrapped and compared exactly through Equals(float).
            if (obj is f32)
            {
                return Equals(((f32)obj).m_Value);
            }
            // A boxed float is also accepted; any other type, including double or int, returns
            // false.
            float? target = obj as float?;
            if (target == null)
            {
                return false;
            }

            return Equals((float)target);
        }
        public bool Equals(float obj)
        {
            // Plain float ==, so NaN never equals NaN. An f32 argument also reaches this overload
            // through the implicit conversion to float.
            return this.m_Value == obj;
        }
        public override int GetHashCode()
        {
            return m_Value.GetHashCode();
        }

        // OPERATOR
        public static f32 operator +(f32 v0)
        {
            return v0;
        }
        public static f32 operator +(f32 v0, f32 v1)
        {
            f32 r;
            // Assigning the one field is enough for r to count as assigned, so no constructor call
            // is needed.
            r.m_Value = v0.m_Value + v1.m_Value;
            return r;
        }
        public static f32 operator -(f32 v0)
        {
            f32 r;
            r.m_Value = - v0.m_Value;
            return r;
        }
        public static f32 operator -(f32 v0, f32 v1)
        {
            f32 r;
            r.m_Value = v0.m_Value - v1.m_Value;
            return r;
        }
        public static f32 operator *(f32 v0, f32 v1)
        {
            f32 r;
            r.m_Value = v0.m_Value * v1.m_Value;
            return r;
        }
        public static f32 operator *(f32 v0, float v1)
        {
            f32 r;
            r.m_Value = v0.m_Value * v1;
            return r;
        }
        public static f32 operator /(f32 v0, f32 v1)
        {
            f32 r;
            // Float division: 1/0 gives positive infinity and 0/0 gives NaN, with no exception.
            r.m_Value = v0.m_Value / v1.m_Value;
            return r;
        }
        public static f32 operator /(f32 v0, float v1)
        {
            f32 r;
            r.m_Value = v0.m_Value / v1;
            return r;
        }
        public static bool operator ==(f32 v0, f32 v1)
        {
            return v0.m_Value == v1.m_Value;
        }
        public static bool operator !=(f32 v0, f32 v1)
        {
            // Negates ==, so two NaN values count as not equal.
            return (v0.m_Value == v1.m_Value) == false;
        }
    }
}
