/*
 * Wraps a Unity Vector4 in a serializable struct with the four-component arithmetic, ordering and
 * equality that GenericOperator.IOperatorFast asks for. The static operators do the per-component
 * math on x, y, z and w. The IOperatorFast instance methods route through those operators and
 * store the result in this, either from two inputs or from this and one input. Implicit
 * conversions keep it interchangeable with Vector4. CompareTo orders by exact component values in
 * x, y, z, w order, and == uses Vector4's own comparison.
 */
using System;
using UnityEngine;

namespace Galvitia
{
    [Serializable]
    public struct Float4 : IComparable, IComparable<Float4>, GenericOperator.IOperatorFast<Float4>
    {
        /// <summary>
        /// Sole state of the struct; the named properties and the indexer are views onto it.
        /// </summary>
        [SerializeField]
        public Vector4 m_Value;
        //--
        public Float4(Float4 value)
        {
            m_Value = value.m_Value;
        }
        public Float4(Vector4 value)
        {
            m_Value = value;
        }
        public Float4(float x, float y, float z, float w)
        {
            // Assigning every component definitely assigns m_Value, which the struct constructor
            // requires.
            m_Value.x = x;
            m_Value.y = y;
            m_Value.z = z;
            m_Value.w = w;
        }
        //--
        public Vector4 value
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
        public float x
        {
            get
            {
                return m_Value.x;
            }
            set
            {
                m_Value.x = value;
            }
        }
        public float y
        {
            get
            {
                return m_Value.y;
            }
            set
            {
                m_Value.y = value;
            }
        }
        public float z
        {
            get
            {
                return m_Value.z;
            }
            set
            {
                m_Value.z = value;
            }
        }
        public float w
        {
            get
            {
                return m_Value.w;
            }
            set
            {
                m_Value.w = value;
            }
        }
        //--
        public float this[int idx]
        {
            get
            {
                // Vector4's indexer covers 0 to 3 as x, y, z, w and rejects other indices.
                return m_Value[idx];
            }
            set
            {
                m_Value[idx] = value;
            }
        }

        public static implicit operator Float4(Vector4 v)
        {
            return new Float4(v);
        }
        public static implicit operator Vector4(Float4 v)
        {
            // Returns a copy; writing to it does not change this Float4.
            return v.value;
        }

        //IOperatorFast
        public void Add(Float4 a, Float4 b)
        {
            // Reassigns the entire struct, so the result only lands if this is a variable or array
            // element rather than a copy.
            this = a + b;
        }
        public void Sub(Float4 a, Float4 b)
        {
            this = a - b;
        }
        public void Mul(Float4 a, Float4 b)
        {
            this = a * b;
        }
        public void Mul(Float4 a, float b)
        {
            // Multiplies all four components by b, e.g. (1,2,3,4) with 0.5 gives (0.5,1,1.5,2).
            this = a * b;
        }
        public void Div(Float4 a, Float4 b)
        {
            this = a / b;
        }

        public void Add(Float4 b)
        {
            // In-place form: this becomes this plus b.
            this = this + b;
        }
        public void Sub(Float4 b)
        {
            // Order matters: the result is this minus b, not b minus this.
            this = this - b;
        }
        public void Mul(Float4 b)
        {
            this = this * b;
        }
        public void Mul(float b)
        {
            this = this * b;
        }
        public void Div(Float4 b)
        {
            this = this / b;
        }
        public void SetRowValue(object o)
        {
            // Unboxes o as Vector4; a boxed Float4 or any other type throws InvalidCastException,
            // and null throws NullReferenceException.
            this.m_Value = (Vector4)o;
        }
        public void SetRowValue(float o, int componentIdx)
        {
            // Sets one component by index, using the same 0 to 3 range as this[].
            this.m_Value[componentIdx] = o;
        }

        //--
        public int CompareTo(object obj)
        {
            // Null or a non-Float4 object turns into null here, and 1 puts this after it.
            Float4? target = obj as Float4?;
            if (target == null)
            {
                return 1;
            }

            return CompareTo((Float4)target);
        }
        public int CompareTo(Float4 target)
        {
            // Exact equality on all four components returns 0 at once.
            if (target.m_Value.x == x && target.m_Value.y == y && target.m_Value.z == z && target.m_Value.w == w)
            {
                return 0;
            }
            // Components are compared in order x, y, z, w and the first difference decides.
            // (0,0,0,1) against (0,0,0,-1) ties three times, then 1 versus -1 is positive.
            int c = x.CompareTo(target.m_Value.x);
            if (c != 0)
            {
                return c;
            }
            c = y.CompareTo(target.m_Value.y);
            if (c != 0)
            {
                return c;
            }
            c = z.CompareTo(target.m_Value.z);
            if (c != 0)
            {
                return c;
            }
            // NaN components fall to float.CompareTo, which places NaN below all numbers.
            return w.CompareTo(target.m_Value.w);
        }
        public override bool Equals(object obj)
        {
            // A boxed Vector4 does not match Float4? and returns false.
            Float4? target = obj as Float4?;
            if (target == null)
            {
                return false;
            }

            return Equals((Float4)target);
        }
        public bool Equals(Float4 obj)
        {
            // Same test as operator ==, so both forms give one answer.
            return this == obj;
        }
        public override int GetHashCode()
        {
            // Hash comes from the wrapped Vector4.
            return m_Value.GetHashCode();
        }

        // OPERATOR
        public static Float4 operator +(Float4 v0)
        {
            // Unary plus returns the operand unchanged.
            return v0;
        }
        public static Float4 operator +(Float4 v0, Float4 v1)
        {
            Float4 r;
            r = new Float4();
            r.m_Value.x = v0.m_Value.x + v1.m_Value.x;
            r.m_Value.y = v0.m_Value.y + v1.m_Value.y;
            r.m_Value.z = v0.m_Value.z + v1.m_Value.z;
            r.m_Value.w = v0.m_Value.w + v1.m_Value.w;
            return r;
        }
        public static Float4 operator -(Float4 v0)
        {
            Float4 r;
            r = new Float4();
            // Flips the sign of each component.
            r.m_Value.x = -v0.m_Value.x;
            r.m_Value.y = -v0.m_Value.y;
            r.m_Value.z = -v0.m_Value.z;
            r.m_Value.w = -v0.m_Value.w;
            return r;
        }
        public static Float4 operator -(Float4 v0, Float4 v1)
        {
            Float4 r;
            r = new Float4();
            r.m_Value.x = v0.m_Value.x - v1.m_Value.x;
            r.m_Value.y = v0.m_Value.y - v1.m_Value.y;
            r.m_Value.z = v0.m_Value.z - v1.m_Value.z;
            r.m_Value.w = v0.m_Value.w - v1.m_Value.w;
            return r;
        }
        public static Float4 operator *(Float4 v0, Float4 v1)
        {
            Float4 r;
            r = new Float4();
            // Componentwise product: (1,2,3,4)*(2,2,2,2) gives (2,4,6,8).
            r.m_Value.x = v0.m_Value.x * v1.m_Value.x;
            r.m_Value.y = v0.m_Value.y * v1.m_Value.y;
            r.m_Value.z = v0.m_Value.z * v1.m_Value.z;
            r.m_Value.w = v0.m_Value.w * v1.m_Value.w;
            return r;
        }
        public static Float4 operator *(Float4 v0, float v1)
        {
            Float4 r;
            r = new Float4();
            // Each component is multiplied by the scalar.
            r.m_Value.x = v0.m_Value.x * v1;
            r.m_Value.y = v0.m_Value.y * v1;
            r.m_Value.z = v0.m_Value.z * v1;
            r.m_Value.w = v0.m_Value.w * v1;
            return r;
        }
        public static Float4 operator /(Float4 v0, Float4 v1)
        {
            Float4 r;
            r = new Float4();
            // Per-component float division; zero components in v1 produce infinity or NaN there.
            r.m_Value.x = v0.m_Value.x / v1.m_Value.x;
            r.m_Value.y = v0.m_Value.y / v1.m_Value.y;
            r.m_Value.z = v0.m_Value.z / v1.m_Value.z;
            r.m_Value.w = v0.m_Value.w / v1.m_Value.w;
            return r;
        }
        public static Float4 operator /(Float4 v0, float v1)
        {
            Float4 r;
            r = new Float4();
            // Dividing by 0f makes every component infinite or NaN.
            r.m_Value.x = v0.m_Value.x / v1;
            r.m_Value.y = v0.m_Value.y / v1;
            r.m_Value.z = v0.m_Value.z / v1;
            r.m_Value.w = v0.m_Value.w / v1;
            return r;
        }
        public static bool operator ==(Float4 v0, Float4 v1)
        {
            // Vector4 == counts vectors within a small tolerance as equal.
            return v0.value == v1.value;
        }
        public static bool operator !=(Float4 v0, Float4 v1)
        {
            // True exactly when Vector4's tolerance comparison says not equal.
            return v0.value != v1.value;
        }
    }
}
