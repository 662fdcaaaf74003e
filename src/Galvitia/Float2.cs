/*
 * Wraps a Unity Vector2 in a serializable struct that adds lexicographic ordering, value equality
 * and the arithmetic set required by GenericOperator.IOperatorFast. The static operators do the
 * componentwise math. The IOperatorFast instance methods call those operators and overwrite this
 * with the result, working either on two operands or on this and one operand. Implicit conversions
 * in both directions let a Float2 and a Vector2 stand in for each other. Equality goes through
 * Vector2's own == while CompareTo tests components exactly, x before y.
 */
using System;
using UnityEngine;

namespace Galvitia
{
    [Serializable]
    public struct Float2 : IComparable, IComparable<Float2>, GenericOperator.IOperatorFast<Float2>
    {
        /// <summary>
        /// Public, so Unity serializes it without an attribute; every member reads or writes this
        /// one field.
        /// </summary>
        public Vector2 m_Value;
        //--
        public Float2(Float2 value)
        {
            m_Value = value.m_Value;
        }
        public Float2(Vector2 value)
        {
            m_Value = value;
        }
        public Float2(float x,float y)
        {
            // Setting both components fully assigns m_Value, which the struct constructor needs
            // before it returns.
            m_Value.x = x;
            m_Value.y = y;
        }
        //--
        public Vector2 value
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
        //--
        public float this[int idx]
        {
            get
            {
                // Forwards to Vector2's indexer: 0 is x, 1 is y, and Vector2 rejects any other
                // index.
                return m_Value[idx];
            }
            set
            {
                m_Value[idx] = value;
            }
        }

        public static implicit operator Float2(Vector2 v)
        {
            return new Float2(v);
        }
        public static implicit operator Vector2(Float2 v)
        {
            // Returns a copy of the wrapped vector, so changing the result does not reach this
            // Float2.
            return v.value;
        }

        //IOperatorFast
        public void Add(Float2 a, Float2 b)
        {
            // Overwrites the whole struct; calling this on a copy, such as a value read from a
            // property, leaves the original unchanged.
            this = a + b;
        }
        public void Sub(Float2 a, Float2 b)
        {
            this = a - b;
        }
        public void Mul(Float2 a, Float2 b)
        {
            this = a * b;
        }
        public void Mul(Float2 a, float b)
        {
            // Scales both components by one float, e.g. (2,3) with 0.5 gives (1,1.5).
            this = a * b;
        }
        public void Div(Float2 a, Float2 b)
        {
            this = a / b;
        }

        public void Add(Float2 b)
        {
            // Uses the current value as the left operand, so Sub(b) computes this minus b.
            this = this + b;
        }
        public void Sub(Float2 b)
        {
            this = this - b;
        }
        public void Mul(Float2 b)
        {
            this = this * b;
        }
        public void Mul(float b)
        {
            this = this * b;
        }
        public void Div(Float2 b)
        {
            this = this / b;
        }
        public void SetRowValue(object o)
        {
            // Unboxing cast: o must be a boxed Vector2; a boxed Float2 or other type throws
            // InvalidCastException, because user conversions do not apply to unboxing.
            this.m_Value = (Vector2)o;
        }
        public void SetRowValue(float o, int componentIdx)
        {
            this.m_Value[componentIdx] = o;
        }

        //--
        public int CompareTo(object obj)
        {
            // A null or non-Float2 argument becomes null here, and this Float2 then sorts after
            // it.
            Float2? target = obj as Float2?;
            if(target==null)
            {
                return 1;
            }

            return CompareTo((Float2)target);
        }
        public int CompareTo(Float2 target)
        {
            if (target.x == x && target.y == y)
            {
                return 0;
            }
            // x decides first and y only breaks a tie: (1,5) against (1,3) gives c = 0, then 5
            // versus 3 is positive.
            int c = x.CompareTo(target.x);
            if (c != 0)
            {
                return c;
            }
            return y.CompareTo(target.y);
        }
        public override bool Equals(object obj)
        {
            // Only a boxed Float2 can be equal; a boxed Vector2 returns false despite the implicit
            // conversion.
            Float2? target = obj as Float2?;
            if(target==null)
            {
                return false;
            }

            return Equals((Float2)target);
        }
        public bool Equals(Float2 obj)
        {
            // Defers to operator ==, so Equals and == agree.
            return this == obj;
        }
        public override int GetHashCode()
        {
            return m_Value.GetHashCode();
        }

        // OPERATOR
        public static Float2 operator +(Float2 v0)
        {
            return v0;
        }
        public static Float2 operator +(Float2 v0,Float2 v1)
        {
            Float2 r;
            r = new Float2 ();
            r.m_Value.x = v0.m_Value.x + v1.m_Value.x;
            r.m_Value.y = v0.m_Value.y + v1.m_Value.y;
            return r;
        }
        public static Float2 operator -(Float2 v0)
        {
            Float2 r;
            r = new Float2 ();
            r.m_Value.x = - v0.m_Value.x;
            r.m_Value.y = - v0.m_Value.y;
            return r;
        }
        public static Float2 operator -(Float2 v0,Float2 v1)
        {
            Float2 r;
            r = new Float2 ();
            r.m_Value.x = v0.m_Value.x - v1.m_Value.x;
            r.m_Value.y = v0.m_Value.y - v1.m_Value.y;
            return r;
        }
        public static Float2 operator *(Float2 v0,Float2 v1)
        {
            Float2 r;
            r = new Float2 ();
            // Componentwise product, not a dot product: (2,3)*(4,5) gives (8,15).
            r.m_Value.x = v0.m_Value.x * v1.m_Value.x;
            r.m_Value.y = v0.m_Value.y * v1.m_Value.y;
            return r;
        }
        public static Float2 operator *(Float2 v0,float v1)
        {
            Float2 r;
            r = new Float2 ();
            r.m_Value.x = v0.m_Value.x * v1;
            r.m_Value.y = v0.m_Value.y * v1;
            return r;
        }
        public static Float2 operator /(Float2 v0,Float2 v1)
        {
            Float2 r;
            r = new Float2 ();
            r.m_Value.x = v0.m_Value.x / v1.m_Value.x;
            r.m_Value.y = v0.m_Value.y / v1.m_Value.y;
            return r;
        }
        public static Float2 operator /(Float2 v0,float v1)
        {
            Float2 r;
            r = new Float2 ();
            // Float math, so dividing by 0f yields infinity or NaN per component instead of
            // throwing.
            r.m_Value.x = v0.m_Value.x / v1;
            r.m_Value.y = v0.m_Value.y / v1;
            return r;
        }
        public static bool operator ==(Float2 v0,Float2 v1)
        {
            // Unity's Vector2 == accepts vectors within a small tolerance, so this is not exact
            // component equality.
            return v0.value==v1.value;
        }
        public static bool operator !=(Float2 v0,Float2 v1)
        {
            return v0.value!=v1.value;
        }
    }
}
