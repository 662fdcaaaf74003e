/*
 * Plain integer vector structs with two, three or four int components. The constructors only copy
 * their arguments into the fields, and no arithmetic is defined here.
 */
using UnityEngine;

namespace Star
{
    /// <summary>
    /// 整数用ベクトル
    /// </summary>
    public struct IVector2
    {
        public int x;
        public int y;
        public IVector2( int fx , int fy )
        {
            x = fx;
            y = fy;
        }
    }
    public struct IVector3
    {
        public int x;
        public int y;
        public int z;
        public IVector3( int fx , int fy , int fz )
        {
            x = fx;
            y = fy;
            z = fz;
        }
    }
    public struct IVector4
    {
        public int x;
        public int y;
        public int z;
        public int w;
        public IVector4( int fx , int fy , int fz , int fw )
        {
            x = fx;
            y = fy;
            z = fz;
            w = fw;
        }
    }
}
