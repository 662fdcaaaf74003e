/*
 * Static math helpers for Unity. They cover random numbers, vector length, dot, distance and
 * angle, curve evaluation (Catmull-Rom, quadratic and cubic Bezier, Hermite), and 3D tests on
 * lines, planes, segments and rectangles. Random draws come from UnityEngine.Random for the main
 * thread, or from the shared System.Random field for other threads; the field-based methods need
 * InitRandom to run first. The geometry tests chain together: IsLineInRectangle uses
 * IsPointInRectangle (built on AddVectorLength and ProjectPointOnLine) and AreLineSegmentsCrossing
 * (built on ClosestPointsOnTwoLines and PointOnWhichSideOfLineSegment). Many vector helpers take
 * ref parameters, but Normalize is the only one that writes back into its argument.
 */
using UnityEngine;

/// <summary>
/// 数学のプログラムをまとめたクラス。<p/>
/// </summary>
public static class MathFunc
{

    /// <summary>
    /// If you want to control the pseudo random generation by the seed.
    /// </summary>
    public static System.Random rand;

    /// <summary>
	/// Initializes the random number generator.
	/// </summary>
	public static void InitRandom()
    {
        // Each call replaces the shared generator with one seeded from the millisecond tick count.
        // Until this has run, rand is null, and both ToOtherThread methods throw a
        // NullReferenceException.
        rand = new System.Random(System.Environment.TickCount);
    }

    /// <summary>
    /// 0≦f＜1のfloat型の乱数を取得する。<p/>
    /// </summary>
    public static float RandomValue()
    {
        // This reads UnityEngine.Random, whose state belongs to the main thread. Other threads
        // should use RandomValueToOtherThread.
        return Random.value;
    }

    /// <summary>
    /// int型の範囲指定乱数を取得する。<p/>
    /// minからmaxまでの整数値抽選。
    /// </summary>
    public static int RandomRange(int min, int max)
    {
        // Unity's integer Random.Range excludes its upper bound, so adding 1 makes max reachable.
        // For example, RandomRange(1, 6) yields 1 through 6.
        return Random.Range(min, max + 1);
    }

    /// <summary>
    /// float型の範囲指定乱数を取得する。<p/>
    /// min≦f＜maxのfloat型の乱数を取得する。<p/>
    /// </summary>
    public static float RandomRange(float min, float max)
    {
        // The float overload passes max through unchanged, with no +1 adjustment like the integer
        // overload.
        return Random.Range(min, max);
    }

    /// <summary>
    /// 0≦f＜1のfloat型の乱数を取得する。<p/>
    /// The thread in order to call from other uses this with the UnityAPI alternative.<p/>
    /// The unspecified thread launched by the WWW class, uses this function, It calls the UnityAPI is that error of the Main thread required if the result is reflected in the game.
    /// </summary>
    public static float RandomValueToOtherThread()
    {
        // NextDouble gives a double in [0,1), which is narrowed to float here. This reads the
        // shared rand field, so InitRandom must already have been called.
        float ret = (float)rand.NextDouble();
        return ret;
    }

    /// <summary>
    /// int型の範囲指定乱数を取得する。<p/>
    /// minからmaxまでの整数値抽選。<p/>
    /// The thread in order to call this other than those that use the UnityAPI.<p/>
    /// The unspecified thread launched by the WWW class, uses this function, It calls the UnityAPI is that error of the Main thread required if the result is reflected in the game
    /// </summary>
    public static int RandomRangeToOtherThread(int min, int max)
    {
        // Next() returns a non-negative int.
        int ret = rand.Next();
        // Taking the remainder by the span and then adding min maps the draw onto [min, max]. For
        // example, with min 1 and max 6 the span is 6, so a draw of 17 gives 17 % 6 = 5, plus 1 =
        // 6.
        ret = ret % (max - min + 1) + min;
        return ret;
    }

    //
    // 二次元ベクトルvに対する処理
    //
    public static Vector2 Normalize(ref Vector2 v)
    {
        // A zero-length input returns Vector2.zero and leaves v untouched. Otherwise v is
        // overwritten with the unit vector, and that same value is returned; for example, (3,4)
        // has length 5 and becomes (0.6,0.8).
        float length = Magnitude(ref v);
        if (length == 0.0f)
        {
            return Vector2.zero;
        }
        v = v / length;
        return v;
    }

    //
    // 三次元ベクトルvに対する処理
    //
    //情報の受け渡し処理を行う場合には参照渡しを行う

    //正規化する（単位ベクトルにする)ベクトルを渡して（-1～+1の値が返ってきます）
    public static Vector3 Normalize(ref Vector3 v)
    {
        // This is the same contract as the 2D overload: v is modified only when its length is
        // non-zero, and a zero vector yields Vector3.zero.
        float length = Magnitude(ref v);
        if (length == 0.0f)
        {
            return Vector3.zero;
        }
        v = v / length;
        return v;
    }

    //渡したベクトルの長さを得る
    public static float Magnitude(ref Vector2 v)
    {
        // Length is the square root of the vector dotted with itself.
        return Mathf.Sqrt(SqMagnitude(ref v));
    }

    public static float Magnitude(ref Vector3 v)
    {
        return Mathf.Sqrt(SqMagnitude(ref v));
    }

    //Float,Int型で2のベクトルの長さの二乗を得る(単位は自分でコントロールして下さい）
    public static float SqMagnitude(ref Vector2 v)
    {
        // The squared length skips the square root. That makes it cheaper when lengths are only
        // being compared.
        return Dot(ref v, ref v);
    }

    //Float,Int型で3のベクトルの長さの二乗を得る(単位は自分でコントロールして下さい）
    public static float SqMagnitude(ref Vector3 v)
    {
        return Dot(ref v, ref v);
    }

    //二点間の距離
    public static float Distance(ref Vector2 v0, ref Vector2 v1)
    {
        // The difference goes into a local first because Magnitude takes a ref, and a ref argument
        // must be a variable, not an expression.
        Vector2 t = v0 - v1;
        return Magnitude(ref t);
    }

    //二点間の距離
    public static float Distance(ref Vector3 v0, ref Vector3 v1)
    {
        Vector3 t = v0 - v1;
        return Magnitude(ref t);
    }

    //Float,Int型で2のベクトルの大きさの二乗を得る(単位は自分でコントロールして下さい）
    public static float SqDistance(ref Vector2 v0, ref Vector2 v1)
    {
        // This returns the squared distance. For example, (1,1) and (4,5) differ by (-3,-4), which
        // gives 25.
        Vector2 t = v0 - v1;
        return Dot(ref t, ref t);
    }

    //Float,Int型で3のベクトルの大きさの二乗を得る(単位は自分でコントロールして下さい）
    public static float SqDistance(ref Vector3 v0, ref Vector3 v1)
    {
        Vector3 t = v0 - v1;
        return Dot(ref t, ref t);
    }

    //2つのベクトルの内積を返します
    public static float Dot(ref Vector2 v0, ref Vector2 v1)
    {
        // Component products are summed directly, without calling the Unity Vector2.Dot.
        return v0.x * v1.x + v0.y * v1.y;
    }

    //2つのベクトルの内積を返します
    public static float Dot(ref Vector3 v0, ref Vector3 v1)
    {
        return v0.x * v1.x + v0.y * v1.y + v0.z * v1.z;
    }

    //２つのベクトルを補間して返します
    public static Vector2 Lerp(ref Vector2 src, ref Vector2 dst, float s)
    {
        // This computes src + (dst - src) * s. Since s is not clamped, values outside 0..1
        // extrapolate: from (0,0) to (1,0) with s = 2, the result is (2,0).
        Vector2 vec = dst - src;
        vec *= s;
        vec += src;
        return vec;
    }

    //２つのベクトルを補間して返します
    public static Vector3 Lerp(ref Vector3 src, ref Vector3 dst, float s)
    {
        // The 3D version has the same unclamped formula as the 2D Lerp.
        Vector3 vec = dst - src;
        vec *= s;
        vec += src;
        return vec;
    }

    public static float PingPong(float t, float len)
    {
        // r counts how many lengths t has covered, f is its fractional part, and the parity of the
        // whole part picks a rising or falling leg. With len 1, t = 2.5 gives 0.5 on a rising leg.
        // t = 1.25 falls, giving Lerp(0, 1, 0.75) = 0.75. The int cast truncates toward zero, so
        // negative t gives a negative f.
        float r = t / len;
        float f = r - (int)r;
        int n = (int)r % 2;
        if (n == 0)
        {
            return Mathf.Lerp(0, len, f);
        }
        else
        {
            return Mathf.Lerp(0, len, 1 - f);
        }
    }

    /// ベクトルdir0からベクトルdir1の中間の角の大きさを返します
    //正規化したベクトル同士の内積は「そのベクトル同士のなす角をラジアン単位で表現したもの」の//Cosである 性質を使い大きさ約＝Max(Min(acos Math.Max(Math.Min(VecDot(Vec1, Vec2), 1), -1),180),0)を返します
    //3DベクトルでもVec2をVec3に変化させれば対応できます
    public static float Angle(ref Vector2 dir0, ref Vector2 dir1)
    {
        // Dividing the dot product by both lengths gives the cosine of the angle between the
        // vectors. It is clamped to [-1,1] so that rounding just outside that range cannot reach
        // Acos. For example, (1,0) and (0,2) give dot 0, so the angle is π/2.
        float dot = Dot(ref dir0, ref dir1);
        float sd = dot / (Magnitude(ref dir0) * Magnitude(ref dir1));
        sd = Mathf.Max(sd, -1);
        sd = Mathf.Min(sd, 1);
        float acos = Mathf.Acos(sd);
        // The result is in radians, from 0 to π, and returns 0 if Acos produced NaN.
        return float.IsNaN(acos) ? 0 : acos;
    }

    /// <summary>
    /// The radian result is multiplied by Rad2Deg, so π/2 becomes 90.
    /// </summary>
    public static float AngleDeg(ref Vector2 dir0, ref Vector2 dir1)
    {
        return Angle(ref dir0, ref dir1) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// This mirrors the 2D Angle: it normalises the dot product by both magnitudes, clamps it, and
    /// takes Acos.
    /// </summary>
    public static float Angle(ref Vector3 dir0, ref Vector3 dir1)
    {
        float dot = Dot(ref dir0, ref dir1);
        float sd = dot / (Magnitude(ref dir0) * Magnitude(ref dir1));
        sd = Mathf.Max(sd, -1);
        sd = Mathf.Min(sd, 1);
        float acos = Mathf.Acos(sd);
        return float.IsNaN(acos) ? 0 : acos;
    }

    public static float AngleDeg(ref Vector3 dir0, ref Vector3 dir1)
    {
        return Angle(ref dir0, ref dir1) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// The magnitude division is skipped, so the angle is right only for unit vectors. Non-unit
    /// inputs skew it: (2,0) and (0.5,0.5) have dot 1, which clamps to 1 and reports 0 instead of
    /// 45°.
    /// </summary>
    public static float AngleFast(ref Vector2 nDir0, ref Vector2 nDir1)
    {
        float dot = Dot(ref nDir0, ref nDir1);
        dot = Mathf.Max(dot, -1);
        dot = Mathf.Min(dot, 1);
        float acos = Mathf.Acos(dot);
        return float.IsNaN(acos) ? 0 : acos;
    }

    public static float AngleDegFast(ref Vector2 nDir0, ref Vector2 nDir1)
    {
        return AngleFast(ref nDir0, ref nDir1) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Like the 2D fast variant, this expects already-normalised directions.
    /// </summary>
    public static float AngleFast(ref Vector3 nDir0, ref Vector3 nDir1)
    {
        float dot = Dot(ref nDir0, ref nDir1);
        dot = Mathf.Max(dot, -1);
        dot = Mathf.Min(dot, 1);
        float acos = Mathf.Acos(dot);
        return float.IsNaN(acos) ? 0 : acos;
    }

    public static float AngleDegFast(ref Vector3 nDir0, ref Vector3 nDir1)
    {
        return AngleFast(ref nDir0, ref nDir1) * Mathf.Rad2Deg;
    }

    //与えられた、ベクトルのY軸（上軸）から見た、角度を求める（横方向の成分を求める）
    public static float AngleY(ref Vector3 dir)
    {
        // Atan2(x, z) measures the heading around the Y axis from +Z toward +X, and y is ignored.
        // For example, (1,0,1) gives π/4 and (0,0,-1) gives π.
        return Mathf.Atan2(dir.x, dir.z);
    }

    //与えられた、ベクトルのY軸（上軸）から見た、角度を求める（横方向の成分を求める）
    public static float AngleDegY(ref Vector3 dir)
    {
        // This is the same heading as AngleY, converted to degrees.
        return Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
    }

    //degreeをradianへ変換
    public static float DegToRad(float deg)
    {
        // The angle is first wrapped into [-180, 180] by whole turns, so the output stays within
        // [-π, π]. For example, 270 becomes -90 and then -π/2, while exactly 180 and -180 are kept
        // as they are. Each loop pass removes one turn, so very large inputs take many passes.
        while (deg > 180)
            deg -= 2 * 180;
        while (deg < -180)
            deg += 2 * 180;

        float rad = deg / 180 * Mathf.PI; //度をラジアンに変換
        return rad;
    }

    //桁数を算出し（桁変わる毎に繰り下がる）digitCntの変数と、intの配列に各桁数を入れといてよ!!て感じで数字を上げると処理します
    public static void CalcDigits(int cnt, out int digitCnt, ref int[] digits)
    {
        // Digits are stored least significant first. For 407 this gives digits[0] = 7, digits[1] =
        // 0, digits[2] = 4 and digitCnt = 3. A cnt of zero or less skips the loop, giving digitCnt
        // 0 and an all-zero array. The array must have room for every digit, or the write throws
        // IndexOutOfRangeException.
        int i = 0;
        while (cnt > 0)
        {
            digits[i] = cnt % 10;
            cnt /= 10;
            ++i;
        }
        digitCnt = i;
        // Slots beyond the last digit are cleared, so values left over from an earlier call do not
        // remain.
        for (; i < digits.Length; ++i)
        {
            digits[i] = 0;
        }
    }

    //値の入れ替え
    public static void Swap(ref float f1, ref float f2)
    {
        float tmp = f1;
        f1 = f2;
        f2 = tmp;
    }

    public static void Swap(ref int n1, ref int n2)
    {
        int tmp = n1;
        n1 = n2;
        n2 = tmp;
    }

    public static void CatmullRom(out float Result, float[] Source, float Rate)
    {
        // Only the first four entries are read. Extra entries are ignored, and fewer than four
        // throw IndexOutOfRangeException.
        CatmullRom(out Result, Source[0], Source[1], Source[2], Source[3], Rate);
    }

    public static void CatmullRom(out float Result, float Source0, float Source1, float Source2, float Source3, float Rate)
    {
        // The curve runs from Source1 at Rate 0 to Source2 at Rate 1, while Source0 and Source3
        // only shape the tangents. At Rate 0 the weights are (0,2,0,0), and at Rate 1 they are
        // (0,0,2,0). With points 0, 1, 2, 3 at Rate 0.5, the weights are -0.125, 1.125, 1.125 and
        // -0.125, so the sum is 3 and halving it gives 1.5.
        float linear = Rate; //r
        float square = linear * linear; //r^2
        float cube = square * linear; //r^3

        //(-r^3 + 2r^2 - r)P0
        float weight0 = (-cube + 2f * square - linear);
        //(3r^3 - 5r^2 + 2)P1
        float weight1 = (3f * cube - 5f * square + 2f);
        //(-3*r^3 + 4r^2 + r)P2
        float weight2 = (-3f * cube + 4f * square + linear);
        //(r^3 - r^2)X3
        float weight3 = (cube - square);

        // The four weights always sum to 2, so multiplying by 0.5 makes them sum to 1. A constant
        // input therefore stays constant.
        Result = (weight0 * Source0 + weight1 * Source1 + weight2 * Source2 + weight3 * Source3) * 0.5f;
    }

    public static void CatmullRom(out Vector2 Result, Vector2[] Source, float Rate)
    {
        CatmullRom(out Result, Source[0], Source[1], Source[2], Source[3], Rate);
    }

    /// <summary>
    /// The Vector2 version applies the scalar Catmull-Rom weights to each component independently.
    /// </summary>
    public static void CatmullRom(out Vector2 Result, Vector2 Source0, Vector2 Source1, Vector2 Source2, Vector2 Source3, float Rate)
    {
        float linear = Rate; //r
        float square = linear * linear; //r^2
        float cube = square * linear; //r^3

        //(-r^3 + 2r^2 - r)P0
        float weight0 = (-cube + 2f * square - linear);
        //(3r^3 - 5r^2 + 2)P1
        float weight1 = (3f * cube - 5f * square + 2f);
        //(-3*r^3 + 4r^2 + r)P2
        float weight2 = (-3f * cube + 4f * square + linear);
        //(r^3 - r^2)X3
        float weight3 = (cube - square);

        Result.x = (weight0 * Source0.x + weight1 * Source1.x + weight2 * Source2.x + weight3 * Source3.x) * 0.5f;
        Result.y = (weight0 * Source0.y + weight1 * Source1.y + weight2 * Source2.y + weight3 * Source3.y) * 0.5f;
    }

    public static void CatmullRom(out Vector3 Result, Vector3[] Source, float Rate)
    {
        CatmullRom(out Result, Source[0], Source[1], Source[2], Source[3], Rate);
    }

    /// <summary>
    /// The Vector3 version uses the same weights per component as the scalar form, with Rate
    /// expected in 0..1 between Source1 and Source2.
    /// </summary>
    public static void CatmullRom(out Vector3 Result, Vector3 Source0, Vector3 Source1, Vector3 Source2, Vector3 Source3, float Rate)
    {
        float linear = Rate; //r
        float square = linear * linear; //r^2
        float cube = square * linear; //r^3

        //(-r^3 + 2r^2 - r)P0
        float weight0 = (-cube + 2f * square - linear);
        //(3r^3 - 5r^2 + 2)P1
        float weight1 = (3f * cube - 5f * square + 2f);
        //(-3*r^3 + 4r^2 + r)P2
        float weight2 = (-3f * cube + 4f * square + linear);
        //(r^3 - r^2)X3
        float weight3 = (cube - square);

        Result.x = (weight0 * Source0.x + weight1 * Source1.x + weight2 * Source2.x + weight3 * Source3.x) * 0.5f;
        Result.y = (weight0 * Source0.y + weight1 * Source1.y + weight2 * Source2.y + weight3 * Source3.y) * 0.5f;
        Result.z = (weight0 * Source0.z + weight1 * Source1.z + weight2 * Source2.z + weight3 * Source3.z) * 0.5f;
    }

    public static void CatmullRom(out Vector4 Result, Vector4[] Source, float Rate)
    {
        CatmullRom(out Result, Source[0], Source[1], Source[2], Source[3], Rate);
    }

    /// <summary>
    /// The Vector4 version is the same per-component blend, extended to w.
    /// </summary>
    public static void CatmullRom(out Vector4 Result, Vector4 Source0, Vector4 Source1, Vector4 Source2, Vector4 Source3, float Rate)
    {
        float linear = Rate; //r
        float square = linear * linear; //r^2
        float cube = square * linear; //r^3

        //(-r^3 + 2r^2 - r)P0
        float weight0 = (-cube + 2f * square - linear);
        //(3r^3 - 5r^2 + 2)P1
        float weight1 = (3f * cube - 5f * square + 2f);
        //(-3*r^3 + 4r^2 + r)P2
        float weight2 = (-3f * cube + 4f * square + linear);
        //(r^3 - r^2)X3
        float weight3 = (cube - square);

        Result.x = (weight0 * Source0.x + weight1 * Source1.x + weight2 * Source2.x + weight3 * Source3.x) * 0.5f;
        Result.y = (weight0 * Source0.y + weight1 * Source1.y + weight2 * Source2.y + weight3 * Source3.y) * 0.5f;
        Result.z = (weight0 * Source0.z + weight1 * Source1.z + weight2 * Source2.z + weight3 * Source3.z) * 0.5f;
        Result.w = (weight0 * Source0.w + weight1 * Source1.w + weight2 * Source2.w + weight3 * Source3.w) * 0.5f;
    }

    //2次パス
    public static Vector2 Bezier(Vector2 st, Vector2 ed, Vector2 pt, float t)
    {
        // For a quadratic Bezier, note the argument order: end point before control point. t = 0
        // gives st and t = 1 gives ed, while pt pulls the curve without usually lying on it. At t
        // = 0.5 the weights are 0.25, 0.5 and 0.25 for st, pt and ed.
        Vector2 ret;
        ret.x = (st.x * (1f - t) * (1f - t)) + (2f * pt.x * t * (1f - t)) + (ed.x * t * t);
        ret.y = (st.y * (1f - t) * (1f - t)) + (2f * pt.y * t * (1f - t)) + (ed.y * t * t);
        return ret;
    }

    public static Vector3 Bezier(Vector3 st, Vector3 ed, Vector3 pt, float t)
    {
        Vector3 ret;
        ret.x = (st.x * (1f - t) * (1f - t)) + (2f * pt.x * t * (1f - t)) + (ed.x * t * t);
        ret.y = (st.y * (1f - t) * (1f - t)) + (2f * pt.y * t * (1f - t)) + (ed.y * t * t);
        ret.z = (st.z * (1f - t) * (1f - t)) + (2f * pt.z * t * (1f - t)) + (ed.z * t * t);
        return ret;
    }

    /// <summary>
    /// This is the derivative of the quadratic Bezier with respect to t, and it is not normalised.
    /// At t = 0 it equals 2(pt − st), and at t = 1 it equals 2(ed − pt).
    /// </summary>
    public static Vector2 BezierTangent(Vector2 st, Vector2 ed, Vector2 pt, float t)
    {
        Vector2 ret;
        ret.x = -2f * st.x * (1f - t) + 2f * pt.x * (1f - 2f * t) + 2 * ed.x * t;
        ret.y = -2f * st.y * (1f - t) + 2f * pt.y * (1f - 2f * t) + 2 * ed.y * t;
        return ret;
    }

    //3次ベジエ
    public static Vector2 Bezier(Vector2 st, Vector2 ed, Vector2 pt, Vector2 pt2, float t)
    {
        // For a cubic Bezier, pt shapes the start and pt2 shapes the end. At t = 0.5 the weights
        // are 1/8, 3/8, 3/8 and 1/8.
        Vector2 ret;
        ret.x = (st.x * (1f - t) * (1f - t) * (1f - t)) + (3f * pt.x * t * (1f - t) * (1f - t)) + (3f * pt2.x * t * t * (1f - t)) + (ed.x * t * t * t);
        ret.y = (st.y * (1f - t) * (1f - t) * (1f - t)) + (3f * pt.y * t * (1f - t) * (1f - t)) + (3f * pt2.y * t * t * (1f - t)) + (ed.y * t * t * t);
        return ret;
    }

    public static Vector3 Bezier(Vector3 st, Vector3 ed, Vector3 pt, Vector3 pt2, float t)
    {
        Vector3 ret;
        ret.x = (st.x * (1f - t) * (1f - t) * (1f - t)) + (3f * pt.x * t * (1f - t) * (1f - t)) + (3f * pt2.x * t * t * (1f - t)) + (ed.x * t * t * t);
        ret.y = (st.y * (1f - t) * (1f - t) * (1f - t)) + (3f * pt.y * t * (1f - t) * (1f - t)) + (3f * pt2.y * t * t * (1f - t)) + (ed.y * t * t * t);
        ret.z = (st.z * (1f - t) * (1f - t) * (1f - t)) + (3f * pt.z * t * (1f - t) * (1f - t)) + (3f * pt2.z * t * t * (1f - t)) + (ed.z * t * t * t);
        return ret;
    }

    /// <summary>  
    /// エルミート補間  
    /// </summary>  
    /// <param name="p0">P0</param>  
    /// <param name="d0">P0からの傾き</param>  
    /// <param name="p1">P1</param>  
    /// <param name="d1">P1からの傾き</param>  
    /// <param name="t"> 0～1 </param>  
    /// <returns>t (0～1) 時のエルミート計算結果の値</returns>  
    public static float Hermite_CalcValue(float p0, float d0, float p1, float d1, float t)
    {
        // The h00 and h01 terms blend the endpoints, while h10 and h11 scale the tangents. At t =
        // 0 the result is p0 and at t = 1 it is p1, because both tangent weights vanish there. At
        // t = 0.5 the weights are 0.5, 0.5, 0.125 and -0.125, so p0 = 0, p1 = 1 with zero tangents
        // gives 0.5. Tangents are per unit of t.
        float t2 = t * t;
        float t3 = t2 * t;

        float h00 = 2 * t3 - 3 * t2 + 1;
        float h01 = -2 * t3 + 3 * t2;
        float h10 = t3 - 2 * t2 + t;
        float h11 = t3 - t2;

        float ret = h00 * p0 + h01 * p1 + h10 * d0 + h11 * d1;

        return ret;
    }

    /// <summary>  
    /// エルミート補間 - Vector2 ver.  
    /// </summary>  
    /// <param name="p0">P0</param>  
    /// <param name="d0">P0からの傾き</param>  
    /// <param name="p1">P1</param>  
    /// <param name="d1">P1からの傾き</param>  
    /// <param name="t"> 0～1 </param>  
    /// <returns>t (0～1) 時のエルミート計算結果の値</returns>  
    public static Vector2 Hermite_CalcValue(Vector2 p0, Vector2 d0, Vector2 p1, Vector2 d1, float t)
    {
        float t2 = t * t;
        float t3 = t2 * t;

        float h00 = 2 * t3 - 3 * t2 + 1;
        float h01 = -2 * t3 + 3 * t2;
        float h10 = t3 - 2 * t2 + t;
        float h11 = t3 - t2;

        // Each Hermite basis weight scales a whole vector, and the four products are then summed.
        Vector2 a = p0 * h00;
        Vector2 b = p1 * h01;
        Vector2 c = d0 * h10;
        Vector2 e = d1 * h11;
        Vector2 ret = a + b + c + e;

        return ret;
    }

    /// <summary>  
    /// エルミート補間 - Vector3 ver.  
    /// </summary>  
    /// <param name="p0">P0</param>  
    /// <param name="d0">P0からの傾き</param>  
    /// <param name="p1">P1</param>  
    /// <param name="d1">P1からの傾き</param>  
    /// <param name="t"> 0～1 </param>  
    /// <returns>t (0～1) 時のエルミート計算結果の値</returns>  
    public static Vector3 Hermite_CalcValue(Vector3 p0, Vector3 d0, Vector3 p1, Vector3 d1, float t)
    {
        float t2 = t * t;
        float t3 = t2 * t;

        float h00 = 2 * t3 - 3 * t2 + 1;
        float h01 = -2 * t3 + 3 * t2;
        float h10 = t3 - 2 * t2 + t;
        float h11 = t3 - t2;

        // The Vector3 version sums the same four weighted terms as the Vector2 overload.
        Vector3 a = p0 * h00;
        Vector3 b = p1 * h01;
        Vector3 c = d0 * h10;
        Vector3 e = d1 * h11;
        Vector3 ret = a + b + c + e;

        return ret;
    }
    /// <summary>
    /// The Vector4 variant has a distinct name and computes each component explicitly before
    /// building the result.
    /// </summary>
    public static Vector4 Hermite_CalcValue_V4(Vector4 p0, Vector4 d0, Vector4 p1, Vector4 d1, float t)
    {
        float t2 = t * t;
        float t3 = t2 * t;

        float h00 = 2 * t3 - 3 * t2 + 1;
        float h01 = -2 * t3 + 3 * t2;
        float h10 = t3 - 2 * t2 + t;
        float h11 = t3 - t2;

        float x = h00 * p0.x + h01 * p1.x + h10 * d0.x + h11 * d1.x;
        float y = h00 * p0.y + h01 * p1.y + h10 * d0.y + h11 * d1.y;
        float z = h00 * p0.z + h01 * p1.z + h10 * d0.z + h11 * d1.z;
        float q = h00 * p0.w + h01 * p1.w + h10 * d0.w + h11 * d1.w;

        Vector4 ret = new Vector4(x, y, z, q);
        return ret;
    }

    ////回転行列を任意の回転値へ取り出します
    public static Quaternion QuaternionFromMatrix(Matrix4x4 mat)
    {
        // The matrix's Z column (column 2) is the forward direction and its Y column (column 1) is
        // the up hint. LookRotation uses only their directions, and the translation in column 3 is
        // not read.
        return Quaternion.LookRotation(mat.GetColumn(2), mat.GetColumn(1));
    }

    /// <summary>
    /// 線と面の接点計算。
    /// </summary>
    /// <param name="intersection">
    /// 交差点
    /// </param>
    /// <param name="linePoint">
    /// 線分上の1点
    /// </param>
    /// <param name="lineVec">
    /// 線分の向き
    /// </param>
    /// <param name="planeNormal">
    /// 面の法線
    /// </param>
    /// <param name="planePoint">
    /// 面の法線上の点
    /// </param>
    /// <returns>
    /// 交差していればtrue
    /// </returns>
    public static bool LinePlaneIntersection(out Vector3 intersection, Vector3 linePoint, Vector3 lineVec, Vector3 planeNormal, Vector3 planePoint)
    {
        // 交差点を初期化しておく
        intersection = Vector3.zero;

        // 交差点までの線分の長さ    m
        float length; 

        // 分子
        float dotNumerator = Vector3.Dot((planePoint - linePoint), planeNormal);

        // 分母
        float dotDenominator = Vector3.Dot(lineVec, planeNormal);

        // 分母が 0 なら交差しない (不正な値が入ってきた際もfalseを返す。)
        if (0 != dotDenominator)
        {
            // 交差点までの線分の長さ
            length = dotNumerator / dotDenominator;
            // length is measured in multiples of lineVec, so it is a true distance only when
            // lineVec is unit length. A negative value means the plane is behind linePoint and
            // still counts as a hit. For example, a line from (0,5,0) going (0,-1,0) against the
            // plane through the origin with normal (0,1,0) gives -5 / -1 = 5, so the hit is at
            // (0,0,0).
            Vector3 vec = lineVec * length;

            // 交差点を出力
            intersection = linePoint + vec;
            return true;
        }

        // This is reached when the line is exactly parallel to the plane, including when it lies
        // within the plane. intersection stays at zero.
        return false;
    }

    /// <summary>
    /// 線分が四角形に重なっているかチェック。
    /// </summary>
    /// <param name="linePoint1">
    /// 線分の座標１
    /// </param>
    /// <param name="linePoint2">
    /// 線分の座標２
    /// </param>
    /// <param name="rectA">
    /// 四角形座標１
    /// </param>
    /// <param name="rectB">
    /// 四角形座標２（四角の形になるように指定しましょう）
    /// </param>
    /// <param name="rectC">
    /// 四角形座標３
    /// </param>
    /// <param name="rectD">
    /// 四角形座標４（ABCDと回って四角の形になるように指定しましょう）
    /// </param>
    /// <returns>
    /// 線分が四角形の範囲である場合Trueがセットされます。
    /// </returns>
    public static bool IsLineInRectangle(Vector3 linePoint1, Vector3 linePoint2, Vector3 rectA, Vector3 rectB, Vector3 rectC, Vector3 rectD)
    {
        //布石
        bool lineIsInRectangle = false;
        // The corners are passed as A, C, B, D because that is IsPointInRectangle's parameter
        // order, so each corner still reaches the matching parameter.
        bool lineIsInRectangle2 = false;

        //点がつっこまれて、かつ安い工程です位置判定を一番ひとつめにやっておきましょう
        lineIsInRectangle = IsPointInRectangle(linePoint1, rectA, rectC, rectB, rectD);
        // The second endpoint is tested only if the first was outside.
        if (!lineIsInRectangle)
        {
            lineIsInRectangle2 = IsPointInRectangle(linePoint2, rectA, rectC, rectB, rectD);
        }

        // When both endpoints are outside, the segment can still pass through the rectangle. It is
        // then tested against the four edges A-B, B-C, C-D and D-A.
        if ((!lineIsInRectangle) && (!lineIsInRectangle2))
        {
            //交差判定を最後にやる。。一番真ん中を用いる。
            bool isCross1 = AreLineSegmentsCrossing(linePoint1, linePoint2, rectA, rectB);
            bool isCross2 = AreLineSegmentsCrossing(linePoint1, linePoint2, rectB, rectC);
            bool isCross3 = AreLineSegmentsCrossing(linePoint1, linePoint2, rectC, rectD);
            bool isCross4 = AreLineSegmentsCrossing(linePoint1, linePoint2, rectD, rectA);
            // The non-short-circuit | makes no difference here, since all four crossing tests have
            // already run.
            if (isCross1 | isCross2 | isCross3 | isCross4)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return true;
        }
    }

    //与えられたベクトルにサイズを足そうとする
    public static Vector3 AddVectorLength(Vector3 vector, float size)
    {
        // The vector is rescaled so its length changes by size. For example, (3,4,0) with size
        // -2.5 has length 5 rescaled to 2.5, so the scale is 0.5 and the result is (1.5,2,0). A
        // zero vector divides by zero and produces NaN components, and a size below -length
        // reverses the direction.
        float length = Vector3.Magnitude(vector);
        float newLength = length + size;
        float scale = newLength / length;
        return (vector * scale);
    }

    /// <summary>
    /// 点が四角形の中にあるかを判定する
    /// 矩形は長方形である必要がある
    /// </summary>
    /// <param name="point"> 判定する点の座標</param>
    /// <param name="rectA"> 矩形の座標A</param>
    /// <param name="rectC"> 矩形の座標C</param>
    /// <param name="rectB"> 矩形の座標B</param>
    /// <param name="rectD"> 矩形の座標D (関数内部でCAを補正して対角線を形成し、そのAの方向DBとして扱う。
    ///                                   結果として、ABCDとすれば正しく動作する) </param>
    /// <returns>点が四角形に含まれている時、trueを返す</returns>
    public static bool IsPointInRectangle(Vector3 point, Vector3 rectA, Vector3 rectC, Vector3 rectB, Vector3 rectD)
    {
        Vector3 center, diff, projected;
        float d_a;
        float len_dx;
        float len_dy;

        //AからCの方向ベクトルの大きさを半分にして、四角の中心を求める
        diff = rectC - rectA;
        // Shortening A→C by half its length leaves the midpoint of the diagonal, which serves as
        // the centre.
        float correctLength = -diff.magnitude / 2.0f;
        diff = AddVectorLength(diff, correctLength);
        center = rectA + diff;

        // B and D are taken as A's neighbours, so half of AB and half of AD give the two
        // half-extents.
        Vector3 diffAB = rectB - rectA;
        len_dx = diffAB.magnitude / 2.0f;
        Vector3 diffAD = rectD - rectA;
        len_dy = diffAD.magnitude / 2.0f;

        //cx|d_a|<=lx,cy|d_b|<=lyのチェック
        //中心を通る各辺方向の直線に点を射影し、点からの距離を辺の長さの半分と比べる
        projected = ProjectPointOnLine(center, diffAB.normalized, point);
        // d_a is the point's distance from the centre line that runs along AB, so it measures the
        // offset in the AD direction. d_b is the offset in the AB direction, measured from the
        // centre line along AD. Because these are 3D distances, any height off the rectangle's
        // plane adds to both.
        diff = projected - point;
        d_a = diff.magnitude;
        projected = ProjectPointOnLine(center, diffAD.normalized, point);
        diff = projected - point;
        float d_b = diff.magnitude;
        // Each offset is checked against the half-extent of its own side, and points exactly on an
        // edge count as inside. For example, with A(0,0,0), B(4,0,0), C(4,0,2), D(0,0,2) and point
        // (3,0,1.5), d_b = 1 ≤ 2 and d_a = 0.5 ≤ 1, so the result is true.
        if (d_b <= len_dx && d_a <= len_dy)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 直線（ベクトル）上に点を射影する
    /// </summary>
    /// <param name="linePoint"> 直線を通る1点</param>
    /// <param name="lineVec"> 直線の向き</param>
    /// <param name="point"> 射影する点</param>
    /// <returns>射影点</returns>
    public static Vector3 ProjectPointOnLine(Vector3 linePoint, Vector3 lineVec, Vector3 point)
    {
        //directionは単位ベクトルにしておくこと

        //点pt0をpt1を通る直線に射影した点を返す
        Vector3 elemnt = point - linePoint;
        // lineVec must be unit length; otherwise the offset is scaled by its squared length. For
        // example, projecting (3,2,0) onto the X axis through the origin gives (3,0,0).
        float dot = Vector3.Dot(elemnt, lineVec);
        return linePoint + lineVec * dot;
    }

    /// <summary>
    /// 2つの線分が交差しているかを判定する
    /// </summary>
    /// <param name="pointA1"> 線分Aの始点</param>
    /// <param name="pointA2"> 線分Aの終点</param>
    /// <param name="pointB1"> 線分Bの始点</param>
    /// <param name="pointB2"> 線分Bの終点</param>
    /// <returns> 線分AとBが交差している時、trueを返す</returns>
    public static bool AreLineSegmentsCrossing(Vector3 pointA1, Vector3 pointA2, Vector3 pointB1, Vector3 pointB2)
    {
        //線分の始点と、もう一つの線分の向きを渡して、最も近い点を二つ返してもらう
        //その返ってきた点が頂点からの直線状にあるか確認し、両方が頂点違いの直線にあるなら、交差していることになる。

        Vector3 nearPointA;
        Vector3 nearPointB;
        int a_IsInSon;
        int b_IsInSon;

        //2つの線分の端点と端点のベクトルの長さを出す（始点終点とかでも構わない）
        Vector3 VectorA = pointA2 - pointA1;
        Vector3 VectorB = pointB2 - pointB1;

        // The directions are normalised before the infinite-line closest points are found.
        // Parallel or collinear segments return false, even when they overlap.
        bool A_B_AreCrossing = ClosestPointsOnTwoLines(out nearPointA, out nearPointB, pointA1, VectorA.normalized, pointB1, VectorB.normalized);
        if (A_B_AreCrossing)
        {
            //nearPointAは線分A上にあるか。
            a_IsInSon = PointOnWhichSideOfLineSegment(pointA1, pointA2, nearPointA);
            //nearPointBは線分B上にあるか。
            b_IsInSon = PointOnWhichSideOfLineSegment(pointB1, pointB2, nearPointB);

            // A result of 0 means the closest point lies between the segment's endpoints. That
            // requires a positive dot with the segment and a distance from the start no greater
            // than its length. A point exactly at the first endpoint has dot 0 and is classed 1,
            // so touching at a start point is not counted. Because the two closest points are
            // never checked for coinciding, segments that pass one above the other within both
            // spans also return true.
            if (a_IsInSon == 0 && b_IsInSon == 0)
            {
                //０（どちらの線分にも最も近い点があった）
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }

    }

    /// <summary>
    /// 2つの直線上にある、それぞれの最も近い点を返す
    /// </summary>
    /// <param name="closestPointLine1"> 直線１上の座標</param>
    /// <param name="closestPointLine2"> 直線２上の座標</param>
    /// <param name="linePoint1"> 直線１の始点</param>
    /// <param name="lineVec1"> 直線１の方向</param>
    /// <param name="linePoint2"> 直線２の始点</param>
    /// <param name="lineVec2"> 直線２の方向</param>
    public static bool ClosestPointsOnTwoLines(out Vector3 closestPointLine1, out Vector3 closestPointLine2, Vector3 linePoint1, Vector3 lineVec1, Vector3 linePoint2, Vector3 lineVec2)
    {
        //2つの直線上にある、それぞれの最も近い点を返します。
        //closestPointLine1, closestPointLine2は引数により渡されるがoutつき引数（戻り値）のため外から値を代入する必要はない
        //linePoint1, linePoint2は各直線上のどこかにある点
        //lineVec1, lineVec2は各直線からなる方向ベクトル
        closestPointLine1 = Vector3.zero;
        closestPointLine2 = Vector3.zero;

        //２直線の方向の内積に関する係数
        float a = Vector3.Dot(lineVec1, lineVec1);
        // a and c are the squared direction lengths and b is their dot product. d is zero only for
        // parallel directions, as the comment below derives.
        float b = Vector3.Dot(lineVec1, lineVec2);
        float c = Vector3.Dot(lineVec2, lineVec2);
        float d = a * c - b * b;

        // ２直線の方向のなす角度をθとすれば、
        // a*c - b*b = |lineVec1|^2 * |lineVec2|^2 - (|lineVec1|*|lineVec2|*cosθ)^2 
        //           = (|lineVec1|^2 * |lineVec2|^2)sin^2(θ)
        // より、dの値は、２直線が平行のときのみ０となる。
        if (0 != d)
        {
            // d = 0 は二直線が平行 (衝突しない or 衝突する) である。

            Vector3 vec12 = linePoint1 - linePoint2;
            float e = Vector3.Dot(lineVec1, vec12);
            float f = Vector3.Dot(lineVec2, vec12);

            float s = (b * f - e * c) / d;
            float t = (a * f - e * b) / d;

            closestPointLine1 = linePoint1 + lineVec1 * s;
            closestPointLine2 = linePoint2 + lineVec2 * t;
            return true;
        }
        else
        {
            // Only an exact zero counts as parallel, so nearly parallel lines give very large s
            // and t. On this path both outputs remain Vector3.zero.
            return false;
        }
    }

    /// <summary>
    /// 直線上にある点が線分のどちら側にあるのか。
    /// </summary>
    /// <param name="linePoint1">
    /// 線分１の端点Aの座標
    /// </param>
    /// <param name="linePoint2">
    /// 線分１の端点Bの座標
    /// </param>
    /// <param name="point">
    /// 直線上の点
    /// </param>
    /// <returns>
    /// 直線上の点(point)が線分１(linePoint1〜linePoint2)上 : 0
    /// Aの側                                            : 1
    /// Bの側                                            : 2
    /// をそれぞれ返す。
    /// </returns>
    public static int PointOnWhichSideOfLineSegment(Vector3 linePoint1, Vector3 linePoint2, Vector3 point)
    {
        //始点終点を結ぶ向きベクトル
        Vector3 lineVec12 = linePoint2 - linePoint1;

        //始点とpoint
        Vector3 vec1Point = point - linePoint1;

        //点pの線分に沿ったサイズ
        float dot = Vector3.Dot(vec1Point, lineVec12);

        //点pの線分に沿ったサイズはベクトルの長さに対して大きいのか
        if (dot > 0)
        {
            //線分をベクトルとして最大サイズにしても貫かなかった
            if (vec1Point.magnitude > lineVec12.magnitude)
            {
                //Bの外側の線上にあった
                return 2;
            }
            else
            {
                //AとBの間にあった
                return 0;
            }
        }
        else
        {
            //Aの外側の線上にあった
            return 1;
        }
    }
}
