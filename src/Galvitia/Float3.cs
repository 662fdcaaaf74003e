/*
 * Wraps a Unity Vector3 in a serializable struct that provides the GenericOperator.IOperatorFast
 * arithmetic, ordering and equality for three components. The static operators compute each of x,
 * y and z independently. The IOperatorFast methods reuse those operators and assign the result
 * back into this. Implicit conversions to and from Vector3 let callers pass either type. Ordering
 * is lexicographic over exact component values, while == and Equals rely on Vector3's
 * tolerance-based comparison.
 */
using System;
using UnityEngine;

namespace Galvitia
{
    [Serializable]
    public struct Float3 : IComparable, IComparable<Float3>, GenericOperator.IOperatorFast<Float3>
    {
        /// <summary>
        /// Every property, indexer and operator reads or writes this single field.
        /// </summary>
        [SerializeField]
        public Vector3 m_Value;
        //--
        public Float3(Float3 value)
        {
            m_Value = value.m_Value;
        }
        public Float3(Vector3 value)
        {
            m_Value = value;
        }
        public Float3(float x,float y,float z)
        {
            // All three components are set, which definitely assigns m_Value inside the
            // constructor.
            m_Value.x = x;
            m_Value.y = y;
            m_Value.z = z;
        }
        //--
        public Vector3 value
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
        //--
        public float this[int idx]
        {
            get
            {
                // Vector3's indexer maps 0, 1, 2 to x, y, z and rejects other indices.
                return m_Value[idx];
            }
            set
            {
                m_Value[idx] = value;
            }
        }

        public static implicit operator Float3(Vector3 v)
        {
            return new Float3(v);
        }
        public static implicit operator Vector3(Float3 v)
        {
            // Hands back a copy; edits to the returned Vector3 do not affect this value.
            return v.value;
        }

        //IOperatorFast
        public void Add(Float3 a, Float3 b)
        {
            // Replaces this wholesale, so on a copy such as a property result the change is lost.
            this = a + b;
        }
        public void Sub(Float3 a, Float3 b)
        {
            this = a - b;
        }
        public void Mul(Float3 a, Float3 b)
        {
            this = a * b;
        }
        public void Mul(Float3 a, float b)
        {
            // Uniform scale: (1,2,3) with 2 gives (2,4,6).
            this = a * b;
        }
        public void Div(Float3 a, Float3 b)
        {
            this = a / b;
        }

        public void Add(Float3 b)
        {
            this = this + b;
        }
        public void Sub(Float3 b)
        {
            // Current value is the left operand: this minus b.
            this = this - b;
        }
        public void Mul(Float3 b)
        {
            this = this * b;
        }
        public void Mul(float b)
        {
            this = this * b;
        }
        public void Div(Float3 b)
        {
            this = this / b;
        }
        public void SetRowValue(object o)
        {
            // o must be a boxed Vector3 exactly; a boxed Float3 or another type fails the unboxing
            // cast with InvalidCastException.
            this.m_Value = (Vector3)o;
        }
        public void SetRowValue(float o, int componentIdx)
        {
            this.m_Value[componentIdx] = o;
        }

        //--
        public int CompareTo(object obj)
        {
            // A null or foreign-typed object becomes null, and 1 is returned so this sorts after
            // it.
            Float3? target = obj as Float3?;
            if(target==null)
            {
                return 1;
            }

            return CompareTo((Float3)target);
        }
        public int CompareTo(Float3 target)
        {
            // Exact float equality on all three components short-circuits to 0.
            if (target.m_Value.x == x && target.m_Value.y == y && target.m_Value.z == z)
            {
                return 0;
            }
            // Lexicographic: y is only checked when x ties, z only when y also ties. (1,2,3)
            // against (1,2,4) ties twice, then 3 versus 4 gives a negative result.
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
            // float.CompareTo orders NaN below every number and equal to NaN.
            return z.CompareTo(target.m_Value.z);
        }
        public override bool Equals(object obj)
        {
            // Only a boxed Float3 can compare equal; a boxed Vector3 returns false.
            Float3? target = obj as Float3?;
            if(target==null)
            {
                return false;
            }

            return Equals((Float3)target);
        }
        public bool Equals(Float3 obj)
        {
            // Shares operator ==, keeping Equals and == consistent.
            return this == obj;
        }
        public override int GetHashCode()
        {
            return m_Value.GetHashCode();
        }

        // OPERATOR
        public static Float3 operator +(Float3 v0)
        {
            return v0;
        }
        public static Float3 operator +(Float3 v0,Float3 v1)
        {
            Float3 r;
            r = new Float3 ();
            r.m_Value.x = v0.m_Value.x + v1.m_Value.x;
            r.m_Value.y = v0.m_Value.y + v1.m_Value.y;
            r.m_Value.z = v0.m_Value.z + v1.m_Value.z;
            return r;
        }
        public static Float3 operator -(Float3 v0)
        {
            Float3 r;
            r = new Float3 ();
            r.m_Value.x = - v0.m_Value.x;
            r.m_Value.y = - v0.m_Value.y;
            r.m_Value.z = - v0.m_Value.z;
            return r;
        }
        public static Float3 operator -(Float3 v0,Float3 v1)
        {
            Float3 r;
            r = new Float3 ();
            r.m_Value.x = v0.m_Value.x - v1.m_Value.x;
            r.m_Value.y = v0.m_Value.y - v1.m_Value.y;
            r.m_Value.z = v0.m_Value.z - v1.m_Value.z;
            return r;
        }
        public static Float3 operator *(Float3 v0,Float3 v1)
        {
            Float3 r;
            r = new Float3 ();
            // Componentwise product: (1,2,3)*(4,5,6) gives (4,10,18), not a dot or cross product.
            r.m_Value.x = v0.m_Value.x * v1.m_Value.x;
            r.m_Value.y = v0.m_Value.y * v1.m_Value.y;
            r.m_Value.z = v0.m_Value.z * v1.m_Value.z;
            return r;
        }
        public static Float3 operator *(Float3 v0,float v1)
        {
            Float3 r;
            r = new Float3 ();
            r.m_Value.x = v0.m_Value.x * v1;
            r.m_Value.y = v0.m_Value.y * v1;
            r.m_Value.z = v0.m_Value.z * v1;
            return r;
        }
        public static Float3 operator /(Float3 v0,Float3 v1)
        {
            Float3 r;
            r = new Float3 ();
            // Each component divides separately; a zero in v1 gives infinity or NaN there, no
            // exception.
            r.m_Value.x = v0.m_Value.x / v1.m_Value.x;
            r.m_Value.y = v0.m_Value.y / v1.m_Value.y;
            r.m_Value.z = v0.m_Value.z / v1.m_Value.z;
            return r;
        }
        public static Float3 operator /(Float3 v0,float v1)
        {
            Float3 r;
            r = new Float3 ();
            r.m_Value.x = v0.m_Value.x / v1;
            r.m_Value.y = v0.m_Value.y / v1;
            r.m_Value.z = v0.m_Value.z / v1;
            return r;
        }
        public static bool operator ==(Float3 v0,Float3 v1)
        {
            // Vector3 == treats vectors within a small tolerance as equal.
            return v0.value==v1.value;
        }
        public static bool operator !=(Float3 v0,Float3 v1)
        {
            // Negation of Vector3's tolerance-based equality.
            return v0.value!=v1.value;
        }
    }
}
