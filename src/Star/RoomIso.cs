/*
 * Projects axis-aligned room blocks into an isometric screen space and compares the projected
 * boxes to pick one of two blocks, or none, as the front one. A block's position and size become
 * eight named corners, SpaceToIso maps each corner to x, y, h and v values, and the corners
 * holding the extremes fill an IsoBounds. GetIsoBoxCross turns two such bounds into a three-bit
 * overlap mask, which GetFrontBlockCross reads together with each block's own block-space Bounds.
 * CalcBlockKey gives a separate scalar sort key along the diagonal.
 */
using UnityEngine;

namespace Star
{
public class RoomIso
{
    //-------------------------------------------------------------------
    public struct IsoSpc
    {
        /// <summary>
        /// Diagonal axis value: space x plus height.
        /// </summary>
        public float    x;
        /// <summary>
        /// Other diagonal axis value: space y plus height.
        /// </summary>
        public float    y;
        /// <summary>
        /// Horizontal screen offset, (x - y) * sqrt(3) / 2 in terms of the two fields above; height
        /// cancels out of it.
        /// </summary>
        public float    h;
        /// <summary>
        /// Vertical screen value, the mean of x and y.
        /// </summary>
        public float    v;

        public IsoSpc( float _x, float _y, float _h, float _v ) {
            x = _x;
            y = _y;
            h = _h;
            v = _v;
        }
        public void Set( float _x, float _y, float _h, float _v )
        {
            x = _x;
            y = _y;
            h = _h;
            v = _v;
        }
    }

    //-------------------------------------------------------------------
    public struct IsoPos3
    {
        public float    x;
        public float    y;
        public float    z;

        public IsoPos3( float _x, float _y, float _z ) {
            x = _x;
            y = _y;
            z = _z;
        }
        public void Set( float _x, float _y, float _z )
        {
            x = _x;
            y = _y;
            z = _z;
        }
    }

    //-------------------------------------------------------------------
    public class IsoBounds
    {
        public float    xmin;
        public float    xmax;
        public float    ymin;
        public float    ymax;
        public float    hmin;
        public float    hmax;

        public void Set( float _xmin, float _xmax, float _ymin, float _ymax, float _hmin, float _hmax )
        {
            xmin = _xmin;
            xmax = _xmax;
            ymin = _ymin;
            ymax = _ymax;
            hmin = _hmin;
            hmax = _hmax;
        }
    }

    //-------------------------------------------------------------------
    public struct IsoNamedVerts
    {
        public IsoPos3  leftDown;
        public IsoPos3  rightDown;
        public IsoPos3  backDown;
        public IsoPos3  frontDown;
        public IsoPos3  leftUp;
        public IsoPos3  rightUp;
        public IsoPos3  backUp;
        public IsoPos3  frontUp;
        /// <summary>
        /// Fills the eight corners of the box whose minimum corner is fp and whose extent is fs.
        /// Front is the fp corner, back is the opposite corner in x and y, left adds only the y
        /// size and right adds only the x size; the Up corners repeat these at fp.z + fs.z.
        /// Example: fp (0,0,0) and fs (2,1,1) give leftDown (0,1,0), rightDown (2,0,0) and backUp
        /// (2,1,1).
        /// </summary>
        public void Make( Vector3 fp, Vector3 fs )
        {
            leftDown.Set( fp.x, fp.y + fs.y, fp.z );
            rightDown.Set( fp.x + fs.x, fp.y, fp.z );
            backDown.Set( fp.x + fs.x, fp.y + fs.y, fp.z );
            frontDown.Set( fp.x, fp.y, fp.z );

            leftUp.Set( fp.x, fp.y + fs.y, fp.z + fs.z );
            rightUp.Set( fp.x + fs.x, fp.y, fp.z + fs.z );
            backUp.Set( fp.x + fs.x, fp.y + fs.y, fp.z + fs.z );
            frontUp.Set( fp.x, fp.y, fp.z + fs.z );
        }
    }

    //-------------------------------------------------------------------
    public struct IsoVerts
    {
        public IsoSpc   leftDown;
        public IsoSpc   rightDown;
        public IsoSpc   backDown;
        public IsoSpc   frontDown;
        public IsoSpc   leftUp;
        public IsoSpc   rightUp;
        public IsoSpc   backUp;
        public IsoSpc   frontUp;
    }

    /// <summary>
    /// Takes the x and y ranges from frontDown to backUp and the h range from leftDown to
    /// rightDown. With nonnegative sizes these corners hold the extremes: x and y grow with space
    /// x, y and z, so frontDown is lowest and backUp highest, while h depends only on x - y, which
    /// leftDown makes smallest and rightDown largest.
    /// </summary>
    public static RoomIso.IsoBounds CreateIsoBounds( RoomBlockData block )
    {
        // ブロックの各角
        RoomIso.IsoVerts pBlockVerts = GetIsoVerts( block );
        RoomIso.IsoBounds box = new RoomIso.IsoBounds();
        box.Set( pBlockVerts.frontDown.x, pBlockVerts.backUp.x,
                 pBlockVerts.frontDown.y, pBlockVerts.backUp.y,
                 pBlockVerts.leftDown.h, pBlockVerts.rightDown.h );
        return box;
    }

    
    public static RoomIso.IsoVerts GetIsoVerts( RoomBlockData block )
    {
        RoomIso.IsoNamedVerts	verts = GetIsoNamedSpaceVerts( block );
        RoomIso.IsoVerts		pout;

        pout = new RoomIso.IsoVerts();
        SpaceToIso( ref pout.leftDown, ref verts.leftDown );
        SpaceToIso( ref pout.rightDown, ref verts.rightDown );
        SpaceToIso( ref pout.backDown, ref verts.backDown );
        SpaceToIso( ref pout.frontDown, ref verts.frontDown );
        SpaceToIso( ref pout.leftUp, ref verts.leftUp );
        SpaceToIso( ref pout.rightUp, ref verts.rightUp );
        SpaceToIso( ref pout.backUp, ref verts.backUp );
        SpaceToIso( ref pout.frontUp, ref verts.frontUp );

        return pout;
    }


    public static RoomIso.IsoNamedVerts GetIsoNamedSpaceVerts( RoomBlockData block )
    {
        RoomIso.IsoNamedVerts verts;
        verts = new RoomIso.IsoNamedVerts();
        verts.Make( block.PosW, block.SizeW );
        return verts;
    }


    /// <summary>
    /// Adds the height z to both diagonal axes, so a raised point shifts along both, then derives h
    /// and v from them. Example: space (1,0,0) gives x 1, y 0, h about 0.866, v 0.5; raising it to
    /// z 1 gives x 2, y 1, the same h and v 1.5.
    /// </summary>
    public static void SpaceToIso( ref RoomIso.IsoSpc pret, ref RoomIso.IsoPos3 spacePos )
    {
        float   up;
        float   right;
        float   down;

        up = spacePos.z;
        right = spacePos.x + up;
        down = spacePos.y + up;

        pret.Set( right, down,
            (right - down) * Mathf.Sqrt( 3.0f ) / 2.0f,
            (right + down) / 2.0f );
    }


    /// <summary>
    /// Same computation as CreateIsoBounds, but it writes into an existing IsoBounds instead of
    /// allocating one, so pbox must be non-null.
    /// </summary>
    public static void UpdateIsoBounds( RoomIso.IsoBounds pbox, RoomBlockData block )
    {
        RoomIso.IsoNamedVerts verts;
        RoomIso.IsoVerts iso;

        verts = new RoomIso.IsoNamedVerts();
        verts.Make( block.PosW, block.SizeW );

        iso = new RoomIso.IsoVerts();
        SpaceToIso( ref iso.leftDown, ref verts.leftDown );
        SpaceToIso( ref iso.rightDown, ref verts.rightDown );
        SpaceToIso( ref iso.backDown, ref verts.backDown );
        SpaceToIso( ref iso.frontDown, ref verts.frontDown );
        SpaceToIso( ref iso.leftUp, ref verts.leftUp );
        SpaceToIso( ref iso.rightUp, ref verts.rightUp );
        SpaceToIso( ref iso.backUp, ref verts.backUp );
        SpaceToIso( ref iso.frontUp, ref verts.frontUp );

        pbox.Set( iso.frontDown.x, iso.backUp.x,
                 iso.frontDown.y, iso.backUp.y,
                 iso.leftDown.h, iso.rightDown.h );
    }

    /// <summary>
    /// Sets bit 1 when the x ranges share a point, bit 2 for y and bit 4 for h, through
    /// AreRangesDisjoint, which returns true on overlap. Example: x ranges [0,2] and [3,4], with
    /// overlapping y and h ranges, give 2 | 4 = 6.
    /// </summary>
    public static int GetIsoBoxCross( RoomIso.IsoBounds bounds_a, RoomIso.IsoBounds bounds_b )
    {
        int cross = 0;
        if ( AreRangesDisjoint( bounds_a.xmin, bounds_a.xmax,
                                bounds_b.xmin, bounds_b.xmax ) )
            { cross |= 1; }
        if ( AreRangesDisjoint( bounds_a.ymin, bounds_a.ymax,
                                bounds_b.ymin, bounds_b.ymax ) )
            { cross |= 2; }
        if ( AreRangesDisjoint( bounds_a.hmin, bounds_a.hmax,
                                bounds_b.hmin, bounds_b.hmax ) )
            { cross |= 4; }
        return cross;
    }

    // ２つの数０が共通する範囲になるかどうか
    public static bool AreRangesDisjoint( float a_min, float a_max, float b_min, float b_max )
    {
        // True when an end of range a lies inside b; touching ends count.
        bool ova = (a_min >= b_min) && (a_min <= b_max)
                || (a_max >= b_min) && (a_max <= b_max);
        
        // Also checks b's ends against a, which catches b lying wholly inside a. Example: a [0,10]
        // and b [2,3] fail the first test and pass this one.
        ova |= (b_min >= a_min) && (b_min <= a_max)
            || (b_max >= a_min) && (b_max <= a_max);
        
        return ova;
    }

    // fcross == 4 の前後判定：アイソ中心点は高さ優先で比較してるので不正確。
    public static RoomBlockData GetFrontBlockCross( RoomBlockData a, RoomBlockData b, int fcross )
    {
        // These are the blocks' own space bounds, not the isometric bounds that produced fcross.
        RoomBlockData.BlockBounds box_a = a.Bounds;
        RoomBlockData.BlockBounds box_b = b.Bounds;

        //同じなら前後はない
        if ( box_a.xmin == box_b.xmin
        && box_a.ymin == box_b.ymin
        && box_a.xmax == box_b.xmax
        && box_a.ymax == box_b.ymax )
        {
            return null;
        }

        // Only a mask with bit 4 can give a result. Inside it, checks run in the order x, then y,
        // then z, and the first check that separates the boxes decides. In x or y, a block lying
        // at or past the other's far edge yields the other block. In z, the block whose bottom is
        // at or above the other's top is returned.
        if ( (fcross & 4) == 4 )
        {
            if ( (fcross & 1) == 1 )
            {
                // Example: a spans x 4..6 and b spans x 1..4; a.xmin 4 >= b.xmax 4, so b is
                // returned.
                if ( box_a.xmin >= box_b.xmax ) return b;
                if ( box_b.xmin >= box_a.xmax ) return a;
            }
            if ( (fcross & 2) == 2 )
            {
                if ( box_a.ymin >= box_b.ymax ) return b;
                if ( box_b.ymin >= box_a.ymax ) return a;
            }

            if ( (fcross & 4) == 4 )
            {
                if ( box_a.zmin >= box_b.zmax ) return a;
                if ( box_b.zmin >= box_a.zmax ) return b;
            }
        }
        return null;
    }

    /// <summary>
    /// Projects PosX and PosY onto the diagonal by scaling their sum by 1/sqrt(2); every link
    /// object gets 10000 instead. Example: PosX 2 and PosY 2 give about 2.83.
    /// </summary>
    public static float CalcBlockKey( RoomBlockData pblock )
    {
        float spos = 10000.0f;
        if ( pblock.IsLinkObject() == false ) {
            spos = 0.70710677f*pblock.PosX + 0.70710677f*pblock.PosY;
        }
        return spos;
    }

}   // class RoomIso
}   // namespace Star
