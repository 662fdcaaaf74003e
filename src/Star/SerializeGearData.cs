/*
 * Serializes values into a flat binary layout and reads them back. BinaryWrite records each value
 * as a typed entry at its running offset, lets a caller patch an entry later by that offset, and
 * PackToByte lays all entries out into one byte array. BinaryReader walks such a buffer with a
 * single read position, and ResourceFileReader fills that buffer from a Unity TextAsset. Both
 * classes override the same set of BinaryIO methods, and each writer override produces exactly the
 * layout its reader counterpart consumes. Numbers go through BitConverter, so bytes are in the
 * host machine's order on both sides.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Star
{
    /// <summary>
    /// バイナリリーダ
    /// </summary>
    public class BinaryReader : BinaryIO
    {
        public byte[] m_Buffer;             /// <summary>データバッファ</summary>
        public int m_FilePoint;             /// <summary>現在の読みこみ位置</summary>
        /// <summary>
        /// Set apart from m_Buffer.Length by SetBinary; only IsEOF reads it, so reads are bounded
        /// by the array itself.
        /// </summary>
        public int m_FileSize;              /// <summary>ファイルサイズ</summary>
        /// <summary>
        /// Capacity is fixed at eight saved positions by SetBinary and CreateBuffer; a ninth
        /// PushPoint without a PopPoint throws IndexOutOfRangeException.
        /// </summary>
        public int[] m_StackPoint;          /// <summary>スタックしたポインタ</summary>
        public int m_StackNum;              /// <summary>現在積まれているスタック数</summary>
        public int m_MarkingPoint;          /// <summary>マーキングポイント</summary>
    
        public BinaryReader()
        {
        }
    
        /// <summary>
        /// 変数帯を渡してくる
        /// </summary>
        /// <param name="fkey">値が入る変数</param>
        /// <param name="ftype">値の戻り具合</param>
        /// <returns></returns>
        public override int Enum(System.Enum fkey, System.Type ftype)
        {
            // Reads four bytes as an int; fkey and ftype are not used, so turning the number back
            // into the enum is left to the caller.
            int flag = System.BitConverter.ToInt32(m_Buffer, m_FilePoint);    
            m_FilePoint += sizeof(int);
            return flag;
        }
    
        /// <summary>
        /// 変数帯を渡してくる
        /// </summary>
        /// <param name="fkey">値が入る変数</param>
        public override void Bool(ref bool fkey)
        {
            byte flag = m_Buffer[m_FilePoint];
            m_FilePoint += sizeof(byte);
            // Any nonzero byte reads as true, matching the 1 or 0 that BinaryWrite.Bool writes.
            fkey = flag != 0 ? true : false;
        }
    
        /// <summary>
        /// 変数帯を渡してくる、アライメントが毎
        /// </summary>
        public override void Byte(ref byte fkey)
        {
            fkey = m_Buffer[m_FilePoint];
            m_FilePoint += sizeof(byte);
        }
    
        /// <summary>
        /// 変数帯を渡してくる
        /// </summary>
        public override void Short(ref short fkey)
        {
            fkey = System.BitConverter.ToInt16(m_Buffer, m_FilePoint);
            m_FilePoint += sizeof(short);
        }
    
        /// <summary>
        /// 変数帯を渡してくる
        /// </summary>
        public override void Int(ref int fkey)
        {
            fkey = System.BitConverter.ToInt32(m_Buffer, m_FilePoint);
            m_FilePoint += sizeof(int);
        }
    
        /// <summary>
        /// 変数帯を渡してくる
        /// </summary>
        public override void Long(ref long fkey)
        {
            fkey = System.BitConverter.ToInt64(m_Buffer, m_FilePoint);
            m_FilePoint += sizeof(long);
        }
    
        /// <summary>
        /// 変数帯を渡してくる
        /// </summary>
        public override void Float(ref float fkey)
        {
            fkey = System.BitConverter.ToSingle(m_Buffer, m_FilePoint);
            m_FilePoint += sizeof(float);
        }
    
        /// <summary>
        /// 変数帯を渡してくる
        /// </summary>
        public override void String(ref string fkey)
        {
            // 文字列数とバイト列の変換...
            // サイズを確認する
            short flen = System.BitConverter.ToInt16(m_Buffer, m_FilePoint);
            m_FilePoint += sizeof(short);
            // The prefix counts UTF-8 bytes, not characters, so a 3-byte string occupies 2 + 3 = 5
            // bytes. A zero length leaves fkey as it was, whereas GetString returns null for the
            // same bytes.
            if (flen != 0)
            {
                byte[] ary = new byte[flen];
                System.Buffer.BlockCopy(m_Buffer, m_FilePoint, ary, 0, flen);
                fkey = System.Text.Encoding.UTF8.GetString(ary);
                m_FilePoint += flen;
            }
        }
    
        /// <summary>
        /// バイトの配列
        /// </summary>
        public override void ByteTable(ref byte[] fkey)
        {
            // 文字列数とバイト列の変換...
            // サイズを確認する
            int flen = System.BitConverter.ToInt32(m_Buffer, m_FilePoint);
            m_FilePoint += sizeof(int);
            // The four-byte prefix is an element count; a count of 0 yields an empty array and
            // moves only past the prefix.
            fkey = new byte[flen];
            System.Buffer.BlockCopy(m_Buffer, m_FilePoint, fkey, 0, flen);
            m_FilePoint += flen;
        }
    
        /// <summary>
        /// ショートの配列
        /// </summary>
        public override void ShortTable(ref short[] fkey)
        {
            // 文字列数とバイト列の変換...
            // サイズを確認する
            int flen = System.BitConverter.ToInt32(m_Buffer, m_FilePoint);
            m_FilePoint += sizeof(int);
            // The count is in elements, so the data spans count * 2 bytes; for a count of 3 the
            // position moves 4 + 6 = 10 bytes in all. The bytes pass through buf before landing in
            // fkey.
            byte[] buf = new byte[flen * sizeof(short)];
            System.Buffer.BlockCopy(m_Buffer, m_FilePoint, buf, 0, flen * sizeof(short));
            fkey = new short[flen];
            System.Buffer.BlockCopy(buf, 0, fkey, 0, flen * sizeof(short));
            m_FilePoint += sizeof(short) * flen;
        }
    
        /// <summary>
        /// 整数の配列
        /// </summary>
        public override void IntTable(ref int[] fkey)
        {
            // 文字列数とバイト列の変換...
            // サイズを確認する
            int flen = System.BitConverter.ToInt32(m_Buffer, m_FilePoint);
            m_FilePoint += sizeof(int);
            // Same layout as ShortTable with four bytes per element; a count of 2 takes 4 + 8 = 12
            // bytes.
            byte[] buf = new byte[flen * sizeof(int)];
            System.Buffer.BlockCopy(m_Buffer, m_FilePoint, buf, 0, flen * sizeof(int));
            fkey = new int[flen];
            System.Buffer.BlockCopy(buf, 0, fkey, 0, flen * sizeof(int));
            m_FilePoint += sizeof(int) * flen;
        }
    
        /// <summary>
        /// バイナリデータを設定する
        /// </summary>
        /// <param name="pdat">データがあるポインタ</param>
        /// <param name="fsize">データのサイズ</param>
        public void SetBinary(byte[] pdat, int fsize)
        {
            // Keeps a reference to pdat rather than a copy, so changes the caller makes to that
            // array are seen by later reads; the position returns to 0 and the push stack is
            // emptied.
            m_Buffer = pdat;
            m_FilePoint = 0;
            m_FileSize = fsize;
            m_StackPoint = new int[8];
            m_StackNum = 0;
        }
    
        /// <summary>
        /// バッファ用メモリの確保
        /// </summary>
        public void CreateBuffer(int fsize)
        {
            // Allocates a zero-filled buffer of fsize bytes and resets position and stack as
            // SetBinary does.
            m_Buffer = new byte[fsize];
            m_FilePoint = 0;
            m_FileSize = fsize;
            m_StackPoint = new int[8];
            m_StackNum = 0;
        }
    
        /// <summary>
        /// 同期処理で数値を取得
        /// </summary>
        /// <returns>取得した値を返す</returns>
        public byte GetByte()
        {
            // Same as Byte(ref) but returns the value; like every read here, reading at or past
            // the end of m_Buffer throws rather than consulting IsEOF.
            byte fkey = m_Buffer[m_FilePoint];
            m_FilePoint += sizeof(byte);
            return fkey;
        }
    
        /// <summary>
        /// 同期処理で数値を取得
        /// </summary>
        /// <returns>取得した値を返す</returns>
        public short GetShort()
        {
            short fkey = System.BitConverter.ToInt16(m_Buffer, m_FilePoint);
            m_FilePoint += (sizeof(short));
            return fkey;
        }
    
        /// <summary>
        /// 同期処理で数値を取得
        /// </summary>
        /// <returns>取得した値を返す</returns>
        public int GetInt()
        {
            int fkey = System.BitConverter.ToInt32(m_Buffer, m_FilePoint);
            m_FilePoint += (sizeof(int));
            return fkey;
        }
    
        /// <summary>
        /// 同期処理で数値を取得
        /// </summary>
        /// <returns>取得した値を返す</returns>
        public long GetLong()
        {
            long fkey = System.BitConverter.ToInt64(m_Buffer, m_FilePoint);
            m_FilePoint += (sizeof(long));
            return fkey;
        }
    
        /// <summary>
        /// 同期処理で数値を取得
        /// </summary>
        /// <returns>取得した値を返す</returns>
        public float GetFloat()
        {
            float fkey = System.BitConverter.ToSingle(m_Buffer, m_FilePoint);
            m_FilePoint += (sizeof(float));
            return fkey;
        }
    
        /// <summary>
        /// 同期処理で数値を取得
        /// </summary>
        /// <returns>取得した値を返す</returns>
        public string GetString()
        {
            // 文字列数とバイト列の変換...
            // サイズを確認する
    
            short flen = System.BitConverter.ToInt16(m_Buffer, m_FilePoint);
            m_FilePoint += (sizeof(short));
            // Unlike String(ref), a zero length gives null. BinaryWrite.SetString writes zero for
            // both null and empty strings, so an empty string comes back as null.
            string fname;
            // 文字列がヌルのとき
            if (flen != 0)
            {
                byte[] ary = new byte[flen];
                System.Buffer.BlockCopy(m_Buffer, m_FilePoint, ary, 0, flen);
                fname = System.Text.Encoding.UTF8.GetString(ary);
                m_FilePoint += (flen);
            }
            else
                fname = null;
            return fname;
        }
    
        /// <summary>
        /// 同期処理で値を取得
        /// </summary>
        /// <returns>取得した値を返す</returns>
        public byte[] GetByteTable(int flen)
        {
            // No count is read from the buffer: the caller supplies flen, unlike ByteTable, which
            // reads its own four-byte prefix.
            byte[] table = new byte[flen];
            if (flen != 0)
            {
                System.Buffer.BlockCopy(m_Buffer, m_FilePoint, table, 0, flen);
                m_FilePoint += (flen);
            }
            return table;
        }
    
        /// <summary>
        /// 同期処理で値を取得
        /// </summary>
        /// <returns>取得した値を返す</returns>
        public short[] GetShortTable(int flen)
        {
            short[] table = new short[flen];
            if (flen != 0)
            {
                // BlockCopy copies flen * 2 raw bytes straight into the short array, so flen 5
                // consumes 10 bytes.
                System.Buffer.BlockCopy(m_Buffer, m_FilePoint, table, 0, flen * 2);
                m_FilePoint += (flen * 2);
            }
            return table;
        }
    
        /// <summary>
        /// 同期処理で値を取得
        /// </summary>
        /// <returns>取得した値を返す</returns>
        public int[] GetIntTable(int flen)
        {
            int[] table = new int[flen];
            if (flen != 0)
            {
                // Four bytes per element, so flen 3 consumes 12 bytes.
                System.Buffer.BlockCopy(m_Buffer, m_FilePoint, table, 0, flen * 4);
                m_FilePoint += (flen * 4);
            }
            return table;
        }
    
        /// <summary>
        /// オフセットを指定バイト分だけ進める
        /// </summary>
        /// <param name="fslide">オフセット量</param>
        public void Offset(int fslide)
        {
            // A negative fslide moves the position back.
            m_FilePoint += fslide;
        }
    
        /// <summary>
        /// 書き込みポイントをスタックに積み込む
        /// </summary>
        /// <param name="foffset">オフセット</param>
        public void PushPoint(int foffset)
        {
            // Saves the current position and jumps to the absolute offset foffset, so a structure
            // can be read elsewhere and PopPoint can resume where reading left off; pushes nest up
            // to eight deep.
            m_StackPoint[m_StackNum] = m_FilePoint;
            m_StackNum++;
            m_FilePoint = foffset;
        }
    
        /// <summary>
        /// 書き込みポインタをスタックから引き戻す
        /// </summary>
        public void PopPoint()
        {
            // With nothing pushed, the position stays unchanged.
            if (m_StackNum > 0)
            {
                m_StackNum--;
                m_FilePoint = m_StackPoint[m_StackNum];
            }
        }
    
        /// <summary>
        /// ファイルポインタをマーキングする
        /// </summary>
        public void SetMarking()
        {
            m_MarkingPoint = m_FilePoint;
        }
    
        /// <summary>
        /// CPLの文字列
        /// </summary>
        /// <returns></returns>
        public string GetCPString()
        {
            short flen;
            // Counts bytes from the position up to the first zero byte; no length prefix is used,
            // and the scan throws IndexOutOfRangeException if no zero byte follows the position.
            for (flen = 0; m_Buffer[flen + m_FilePoint] != 0; flen++ ) {}
            string fname;
            // 文字列がヌルのとき
            if (flen != 0)
            {
                byte[] ary = new byte[flen];
                System.Buffer.BlockCopy(m_Buffer, m_FilePoint, ary, 0, flen);
                fname = System.Text.Encoding.UTF8.GetString(ary);
                // The pointer passes the string and its terminator; the empty case advances by 1.
                m_FilePoint += flen + 1;
            }
            else
            {
                m_FilePoint++;
                fname = null;
            }
            return fname;
        }
        
        /// <summary>
        /// ファイル名の文字列
        /// </summary>
        /// <returns></returns>
        public string GetMsgName()
        {
            // 文字列数とバイト列の変換...
            // サイズを確認する
            short flen;
            string fname;
            byte[] ary;
            int addr = m_FilePoint;
            // The four-byte value is an offset relative to where it is stored: a value of 40 read
            // at position 100 points at 140, and the position then moves only to 104, past the
            // offset itself.
            addr += System.BitConverter.ToInt32(m_Buffer, m_FilePoint);
            m_FilePoint += 4;
            // 文字列がヌルのとき
            if (addr != 0)
            {
                // Reaching here needs only the absolute address to be nonzero, so a stored offset
                // of 0 at any position but 0 starts the scan at the offset field itself. The
                // string ends at the first zero byte, and this scan does not move the read
                // position.
                for (flen = 0; m_Buffer[flen + addr] != 0; flen++ ) {}
                // バイトたたき出し
                if (flen != 0)
                {
                    ary = new byte[flen];
                    System.Buffer.BlockCopy(m_Buffer, addr, ary, 0, flen);
                    fname = System.Text.Encoding.UTF8.GetString(ary);
                }
                else
                    fname = null;
            }
            else
                fname = null;
            return fname;
        }
    
        /// <summary>
        /// ファイルの破片を読み終えたか
        /// </summary>
        /// <returns>true / false</returns>
        public bool IsEOF()
        {
            // True once the position reaches the size given to SetBinary or CreateBuffer, which
            // may differ from the buffer's length.
            return m_FilePoint >= m_FileSize;
        }
         
        /// <summary>
        /// i and f overlay the same four bytes at offset 0, so storing one and reading the other
        /// reinterprets the bits without conversion.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
        struct ItoF
        {
            [System.Runtime.InteropServices.FieldOffset(0)] public int i;
            [System.Runtime.InteropServices.FieldOffset(0)] public float f;
        }
    }
    
     /// <summary>
    /// バイナリライター
    /// </summary>
    public class BinaryWrite : BinaryIO  
    {
    
        /// <summary>
        /// Tags each entry so PackToByte knows its size; SetString records a string as a Short
        /// length entry plus a Table entry rather than as a String entry.
        /// </summary>
        public enum eData
        {
            Byte = 0,   /// <summary>バイトデータ</summary>
            Short,      /// <summary>ショートデータ</summary>
            Int,        /// <summary>整数値データ</summary>
            Long,       /// <summary>ロングデータ</summary>
            Float,      /// <summary>浮動小数データ</summary>
            String,     /// <summary>文字列データ</summary>
            Table,      /// <summary>配列データ</summary>
        };
    
        /// <summary>データの種類を作っておく</summary>
        public class IWriteData
        {
            public eData m_Type;            /// <summary>データの種類</summary>
            /// <summary>
            /// Offset of this entry in the packed output; it is also the access ID that the Set
            /// methods return and FindData searches for.
            /// </summary>
            public int m_FilePoint;         /// <summary>ファイルのアドレス</summary>
        }
    
        /// <summary>配列データ</summary>
        public class TableWriteData : IWriteData
        {
            /// <summary>
            /// Raw bytes written as they are; Offset and Align add zero-filled tables as padding.
            /// </summary>
            public byte[] m_Data;           /// <summary>データ本体</summary>
        }
    
        /// <summary>バイトデータ</summary>
        public class ByteWriteData : IWriteData
        {
            public byte m_Data;             /// <summary>データ本体</summary>
        }
    
        /// <summary>ショートデータ</summary>
        public class ShortWriteData : IWriteData
        {
            public short m_Data;            /// <summary>データ本体</summary>
        }
    
        /// <summary>整数値データ</summary>
        public class IntWriteData : IWriteData
        {
            public int m_Data;              /// <summary>データ本体</summary>
        }
    
        /// <summary>ロングデータ</summary>
        public class LongWriteData : IWriteData
        {
            public long m_Data;             /// <summary>データ本体</summary>
        }
    
        /// <summary>浮動小数データ</summary>
        public class FloatWriteData : IWriteData
        {
            public float m_Data;            /// <summary>データ本体</summary>
        }
    
        /// <summary>文字列データ</summary>
        public class StringWriteData : IWriteData
        {
            public string m_Data;           /// <summary>データ本体</summary>
        }
    
        /*
         * メンバ変数
         */
        public int m_FileSize;                      /// <summary>作成ファイルサイズ</summary>
        public int m_StackNum;                      /// <summary>スタック数</summary>
        /// <summary>
        /// Size at the last PushPoint; OffsetPoint measures from here, and it is 0 until the first
        /// push.
        /// </summary>
        public int m_MarkPoint;                     /// <summary>展開位置のマーキングポイント/// </summary>
        public int[] m_StackPoint = new int[8];     /// <summary>スタックしているポイント</summary>
        /// <summary>
        /// Entries in the order they were appended; each starts where the one before it ended,
        /// which PackToByte relies on when it lays them out in sequence.
        /// </summary>
        public List<IWriteData> m_Table = new List<IWriteData>();   /// <summary>構造物の一覧</summary>
        
        /// <summary>
        /// 先頭ポジション、またはスタックしてある退避ポイントを積み込む
        /// </summary>
        public void PushPoint()
        {
            // The mark is set to the current size so that OffsetPoint measures from this point;
            // unlike the reader, the write position does not move.
            // The stack holds 8 entries and has no overflow check.
            m_StackPoint[m_StackNum] = m_MarkPoint;
            m_StackNum++;
            m_MarkPoint = m_FileSize;
        }
    
        /// <summary>
        /// 退避ポイントからスタック
        /// </summary>
        public void PopPoint()
        {
            // With nothing pushed the mark stays as it is; otherwise the mark saved by the
            // matching PushPoint comes back, so pushes nest.
            if (m_StackNum > 0)
            {
                m_StackNum--;
                m_MarkPoint = m_StackPoint[m_StackNum];
            }
        }
    
        /// <summary>
        /// マーキング位置を返す。
        /// </summary>
        /// <returns>現在のマーキング位置</returns>
        public int OffsetPoint()
        {
            // Bytes written since the last PushPoint: pushing at size 20, then writing an int and
            // a long, brings the size to 32 and gives 12.
            return m_FileSize - m_MarkPoint;
        }
    
        /// <summary>
        /// ファイル位置を返す
        /// </summary>
        /// <returns>現在のファイル位置</returns>
        public int FilePoint()
        {
            // The total byte count so far, which is also the access ID the next appended entry
            // will get.
            return m_FileSize;
        }
    
        /// <summary>
        /// 変数帯を渡してくる
        /// </summary>
        /// <param name="fkey">値が入る変数</param>
        /// <param name="ftype">値の戻り具合</param>
        /// <returns></returns>
        public override int Enum(System.Enum fkey, System.Type ftype)
        {
            // Unboxing to int succeeds only for enums whose underlying type is int; other enums
            // throw InvalidCastException.
            int flag = (int)((object)fkey);
            SetInt(flag, -1);
            return flag;
        }
    
        /// <summary>
        /// 変数帯を渡してくる
        /// </summary>
        /// <param name="fkey">値が入る変数</param>
        public override void Bool(ref bool fkey)
        {
            byte flag = fkey ? (byte)1 : (byte)0;
            SetByte(flag, -1);
        }

        /// <summary>
        /// 変数帯を渡してくる
        /// </summary>
        public override void Byte(ref byte fkey)
        {
            SetByte(fkey, -1);
        }
    
        /// <summary>
        /// 変数帯を渡してくる
        /// </summary>
        public override void Short(ref short fkey)
        {
            SetShort(fkey, -1);
        }
    
        /// <summary>
        /// 変数帯を渡してくる
        /// </summary>
        public override void Int(ref int fkey)
        {
            SetInt(fkey, -1);
        }
    
        /// <summary>
        /// 変数帯を渡してくる
        /// </summary>
        public override void Long(ref long fkey)
        {
            SetLong(fkey, -1);
        }
    
        /// <summary>
        /// 変数帯を渡してくる
        /// </summary>
        public override void Float(ref float fkey)
        {
            SetFloat(fkey, -1);
        }
    
        /// <summary>
        /// 変数帯を渡してくる
        /// </summary>
        public override void String(ref string fkey)
        {
            SetString(fkey);
        }
    
        /// <summary>
        /// 変数帯を渡してくる
        /// </summary>
        public override void ByteTable(ref byte[] fkey)
        {
            // Writes the element count before the bytes, matching the prefix
            // BinaryReader.ByteTable reads; a null array throws here.
            SetInt(fkey.Length, -1);
            SetByteTable(fkey, -1);
        }
    
        /// <summary>
        /// 変数帯を渡してくる
        /// </summary>
        public override void ShortTable(ref short[] fkey)
        {
            // The count is in elements, not bytes, so three shorts take 4 + 6 bytes.
            SetInt(fkey.Length, -1);
            SetShortTable(fkey, -1);
        }
    
        /// <summary>
        /// 変数帯を渡してくる
        /// </summary>
        public override void IntTable(ref int[] fkey)
        {
            // Count prefix, then four bytes per element, the layout BinaryReader.IntTable expects.
            SetInt(fkey.Length, -1);
            SetIntTable(fkey, -1);
        }
        
        /// <summary>
        /// データをバイトで保持しておく
        /// </summary>
        /// <param name="fdat">保存するデータ</param>
        /// <param name="faccessid">アクセスID。-1の場合は新規作成</param>
        public int SetByte(byte fdat, int faccessid = -1)
        {
            // With faccessid -1 the byte is appended and the new entry's offset is returned. Any
            // other value must be an offset returned earlier by SetByte; that entry is overwritten
            // in place and the same offset is returned. An offset belonging to an entry of another
            // kind throws InvalidCastException, and one matching no entry changes nothing.
            ByteWriteData pwrite;
            int accessid;
            // 新規作成
            if (faccessid == -1)
            {
                accessid = m_FileSize;
                pwrite = new ByteWriteData();
                pwrite.m_Type = eData.Byte;
                pwrite.m_FilePoint = m_FileSize;
                pwrite.m_Data = fdat;
                m_FileSize++;
                m_Table.Add(pwrite);
            }
            // 予約カ書き込みしていた場合
            else
            {
                accessid = faccessid;
                pwrite = (ByteWriteData)FindData(accessid);
                if (pwrite != null)
                    pwrite.m_Data = fdat;
            }
            return accessid;
        }
    
        /// <summary>
        /// データをバイトで保持しておく
        /// </summary>
        /// <param name="fdat">保存するデータ</param>
        /// <param name="faccessid">アクセスID。-1の場合は新規作成</param>
        public int SetShort(short fdat, int faccessid = -1)
        {
            // Same append-or-patch rule as SetByte, for two-byte entries.
            ShortWriteData pwrite;
            // 取っ払えるように
            int accessid = m_FileSize;
            // 新規作成
            if (faccessid == -1)
            {
                pwrite = new ShortWriteData();
                pwrite.m_Type = eData.Short;
                pwrite.m_FilePoint = m_FileSize;
                pwrite.m_Data = fdat;
                m_FileSize += sizeof(short);
                m_Table.Add(pwrite);
            }
            // 予約カ書き込みしていた場合
            else
            {
                accessid = faccessid;
                pwrite = (ShortWriteData)FindData(accessid);
                if (pwrite != null)
                    pwrite.m_Data = fdat;
            }
            return accessid;
        }
    
        /// <summary>
        /// データをバイトで保持しておく
        /// </summary>
        /// <param name="fdat">保存するデータ</param>
        /// <param name="faccessid">アクセスID。-1の場合は新規作成</param>
        public int SetInt(int fdat, int faccessid = -1)
        {
            // Same append-or-patch rule as SetByte; Enum and the three Table overrides append
            // through here with -1. For example, SetInt(0) at size 8 returns 8, and after more
            // writes SetInt(24, 8) replaces the 0 while m_FileSize stays put.
            IntWriteData pwrite;
            // 取っ払えるように
            int accessid = m_FileSize;
            pwrite = new IntWriteData();
            // 新規作成
            if (faccessid == -1)
            {
                pwrite.m_Type = eData.Int;
                pwrite.m_FilePoint = m_FileSize;
                pwrite.m_Data = fdat;
                m_Table.Add(pwrite);
                m_FileSize += sizeof(int);
            }
            // 予約カ書き込みしていた場合
            else
            {
                accessid = faccessid;
                pwrite = (IntWriteData)FindData(accessid);
                if (pwrite != null)
                    pwrite.m_Data = fdat;
            }
            return accessid;
        }
    
        /// <summary>
        /// データをバイトで保持しておく
        /// </summary>
        /// <param name="fdat">保存するデータ</param>
        /// <param name="faccessid">アクセスID。-1の場合は新規作成</param>
        public int SetLong(long fdat, int faccessid = -1)
        {
            // Same rule for eight-byte entries.
            LongWriteData pwrite;
            // 取っ払えるように
            int accessid = m_FileSize;
            // 新規作成
            if (faccessid == -1)
            {
                pwrite = new LongWriteData();
                pwrite.m_Type = eData.Long;
                pwrite.m_FilePoint = m_FileSize;
                pwrite.m_Data = fdat;
                m_Table.Add(pwrite);
                m_FileSize += sizeof(long);
            }
            // 予約カ書き込みしていた場合
            else
            {
                accessid = faccessid;
                pwrite = (LongWriteData)FindData(accessid);
                if (pwrite != null)
                    pwrite.m_Data = fdat;
            }
            return accessid;
        }
    
        /// <summary>
        /// データをバイトで保持しておく
        /// </summary>
        /// <param name="fdat">保存するデータ</param>
        /// <param name="faccessid">アクセスID。-1の場合は新規作成</param>
        public int SetFloat(float fdat, int faccessid = -1)
        {
            // Same rule for four-byte floats.
            FloatWriteData pwrite;
            // 取っ払えるように
            int accessid = m_FileSize;
            // 新規作成
            if (faccessid == -1)
            {
                pwrite = new FloatWriteData();
                pwrite.m_Type = eData.Float;
                pwrite.m_FilePoint = m_FileSize;
                pwrite.m_Data = fdat;
                m_Table.Add(pwrite);
                m_FileSize += sizeof(float);
            }
            // 予約カ書き込みしていた場合
            else
            {
                accessid = faccessid;
                pwrite = (FloatWriteData)FindData(accessid);
                if (pwrite != null)
                    pwrite.m_Data = fdat;
            }
            return accessid;
        }
    
        /// <summary>
        /// データをバイトで保持しておく
        /// </summary>
        /// <param name="fname">保存するデータ</param>
        public int SetString(string fname)
        {
            // Always appends and takes no patch ID; the returned offset is that of the length
            // prefix. Null and empty strings both write only a zero length. The prefix holds the
            // UTF-8 byte count, so a three-byte text adds 2 + 3 = 5 bytes, and a count above 32767
            // does not fit the short prefix.
            ShortWriteData pwrite;
            TableWriteData ptable;
            // セーブ位置を退避する
            int accessid = m_FileSize;
            if (fname != null)
            {
                byte[] bary = System.Text.Encoding.UTF8.GetBytes(fname);
                // 文字列数長の書き込みを登録する 
                pwrite = new ShortWriteData();
                pwrite.m_Type = eData.Short;
                pwrite.m_FilePoint = m_FileSize;
                pwrite.m_Data = (short)bary.Length;
                m_Table.Add(pwrite);
                m_FileSize += sizeof(short);
                // 文字列の指定がある時
                if (fname.Length != 0)
                {
                    // The text bytes follow the prefix directly, with no terminator.
                    ptable = new TableWriteData();
                    ptable.m_Type = eData.Table;
                    ptable.m_FilePoint = m_FileSize;
                    ptable.m_Data = bary;
                    m_Table.Add(ptable);
                    m_FileSize +=  ptable.m_Data.Length;
                }
            }
            // 無かったらヌル文字列として対応する。
            else
            {
                pwrite = new ShortWriteData();
                pwrite.m_Type = eData.Short;
                pwrite.m_FilePoint = m_FileSize;
                pwrite.m_Data = 0;
                m_Table.Add(pwrite);
                m_FileSize += sizeof(short);
            }
            return accessid;
        }

        /// <summary>
        /// データを配列で保持しておく
        /// </summary>
        /// <param name="fdat">保存するデータ(アライメント付き)</param>
        public int SetByteTable(byte[] fdat, int faccessid = -1)
        {
            // On append the bytes are copied into a new array, so later changes to fdat do not
            // reach the entry. On patch, fdat is copied over the start of the stored array: a
            // shorter fdat leaves the tail as it was, and a longer one makes BlockCopy throw
            // ArgumentException.
            TableWriteData ptable;
            int accessid = m_FileSize;
            if (faccessid == -1)
            {
                ptable = new TableWriteData();
                ptable.m_Type = eData.Table;
                ptable.m_Data = new byte[fdat.Length];
                ptable.m_FilePoint = m_FileSize;
                System.Buffer.BlockCopy(fdat, 0, ptable.m_Data, 0, fdat.Length);
                m_Table.Add(ptable);
                // byte型はそのまま保管
                m_FileSize += ptable.m_Data.Length;
            }
            else
            {
                accessid = faccessid;
                ptable = (TableWriteData)FindData(accessid);
                if (ptable != null)
                    System.Buffer.BlockCopy(fdat, 0, ptable.m_Data, 0, fdat.Length);
            }
            return accessid;
        }

        /// <summary>
        /// データを配列で保持しておく
        /// </summary>
        /// <param name="fdat">保存するデータ(アライメント付き)</param>
        public int SetShortTable(short[] fdat, int faccessid = -1)
        {
            // Stores each short as two bytes in host order; patching follows SetByteTable's rule,
            // with the length counted as fdat.Length * 2 bytes.
            TableWriteData ptable;
            int accessid = m_FileSize;
            if (faccessid == -1)
            {
                ptable = new TableWriteData();
                ptable.m_Type = eData.Table;
                ptable.m_Data = new byte[fdat.Length * sizeof(short)];
                ptable.m_FilePoint = m_FileSize;
                System.Buffer.BlockCopy(fdat, 0, ptable.m_Data, 0, fdat.Length * sizeof(short));
                m_Table.Add(ptable);
                // byte型はそのまま保管
                m_FileSize += ptable.m_Data.Length;
            }
            else
            {
                accessid = faccessid;
                ptable = (TableWriteData)FindData(accessid);
                if (ptable != null)
                    System.Buffer.BlockCopy(fdat, 0, ptable.m_Data, 0, fdat.Length * sizeof(short));
            }
            return accessid;
        }
    
        /// <summary>
        /// データを配列で保持しておく
        /// </summary>
        /// <param name="fdat">保存するデータ(アライメント付き)</param>
        public int SetIntTable(int[] fdat, int faccessid = -1)
        {
            // Four bytes per element, so three ints add a 12-byte entry.
            TableWriteData ptable;
            int accessid = m_FileSize;
            if (faccessid == -1)
            {
                ptable = new TableWriteData();
                ptable.m_Type = eData.Table;
                ptable.m_FilePoint = m_FileSize;
                ptable.m_Data = new byte[fdat.Length * sizeof(int)];
                System.Buffer.BlockCopy(fdat, 0, ptable.m_Data, 0, fdat.Length * sizeof(int));
                m_Table.Add(ptable);
                // byte型はそのまま保管
                m_FileSize += ptable.m_Data.Length; 
            }
            else
            {
                accessid = faccessid;
                ptable = (TableWriteData)FindData(accessid);
                if (ptable != null)
                    System.Buffer.BlockCopy(fdat, 0, ptable.m_Data, 0, fdat.Length * sizeof(int));
            }
            return accessid;
        }
    
        /// <summary>
        /// ポインタを固定長分インクリメントする
        /// </summary>
        /// <param name="fslide">インクリメントする量</param>
        public void Offset(int fslide)
        {
            // Appends fslide zero bytes as one Table entry, since a new byte array starts
            // zero-filled. Unlike the reader's Offset it cannot move backward, and a negative
            // fslide throws.
            TableWriteData ptable;
            ptable = new TableWriteData();
            ptable.m_Type = eData.Table;
            ptable.m_FilePoint = m_FileSize;
            ptable.m_Data = new byte[fslide];
            m_Table.Add(ptable);
            m_FileSize +=  fslide;
        }
    
        /// <summary>
        /// 引数で指定された値でアライメントを完了させる
        /// </summary>
        /// <param name="falign">アライメントの水準になる値 (2,4,8,16,...)</param>
        public void Align(int falign)
        {
            // Rounds m_FileSize up to a multiple of falign, which must be a power of two for the
            // mask to work: (falign - 1) ^ ~0 clears the low bits. Size 13 with falign 4 gives (16
            // & ~3) - 13 = 3 bytes of padding; size 16 gives 0 and adds nothing.
            int alg = ((m_FileSize + (falign - 1)) & ((falign - 1) ^ ~0)) - m_FileSize;
            if (alg != 0)
            {
                TableWriteData ptable;
                ptable = new TableWriteData ( );
                ptable.m_Type = eData.Table;
                ptable.m_FilePoint = m_FileSize;
                ptable.m_Data = new byte[alg];
                m_Table.Add(ptable);
                m_FileSize +=  alg;
            }
        }
    
        /// <summary>
        /// テーブルデータから検索して使えそう時があるか調べる
        /// </summary>
        /// <param name="fkey">検索するテーブルID</param>
        /// <returns>合致する値が見つからなかったらnullを返す</returns>
        private IWriteData FindData(int fkey)
        {
            // Linear search returning the first entry whose offset equals fkey, so the ID must be
            // the exact start of an entry.
            for (int i = 0; i < m_Table.Count; i++)
            {   
                if (m_Table[i].m_FilePoint == fkey)
                    return m_Table[i];
            }
            return null;
        }
    
        /// <summary>
        /// テーブルに登録したバイナリデータをデバイナライズさせる
        /// </summary>
        public byte[] PackToByte()
        {
            int len;
            int count = m_Table.Count;
            // 最終ファイルサイズを確定する
            // まずは全体に必要なサイズを積み上げる
            int fsize = 0;
            // The first pass sums entry sizes by type; for entries made only by the Set, Offset
            // and Align methods, the total equals m_FileSize. eData.String has no case, so an
            // entry with that tag adds no bytes.
            for (len = 0; len < count; len++)
            {
                IWriteData ptmp = m_Table[len];
                switch (ptmp.m_Type)
                {
                // バイト値の設定
                case eData.Byte:
                    fsize += sizeof(byte);
                    break;
                // ショート値の設定
                case eData.Short:
                    fsize += sizeof(short);
                    break;
                // インテジャ型変数値の設定
                case eData.Int:
                    fsize += sizeof(int);
                    break;
                // ロング型変数の設定
                case eData.Long:
                    fsize += sizeof(long);
                    break;
                // フロート型変数
                case eData.Float:
                    fsize += sizeof(float);
                    break;
                // 配列データ
                case eData.Table:
                    TableWriteData ptable = (TableWriteData)ptmp;
                    fsize += ptable.m_Data.Length;
                    break;
                }
            }
            // アライメントが完了したバイナリデータを作る
            byte[] pdata = new byte[fsize];
            fsize = 0;
            // The second pass copies entries in list order, so each lands at the offset recorded
            // in its m_FilePoint.
            for (len = 0; len < count; len++)
            {
                // 作ったらCopy Blockを行う
                IWriteData ptmp = m_Table[len];
                switch (ptmp.m_Type)
                {
                // バイト値の設定
                case eData.Byte:
                    ByteWriteData pbyte = (ByteWriteData)ptmp;
                    // GetBytes of the value widened to short gives two bytes, and only the first
                    // is copied; on a little-endian host that is the byte itself.
                    System.Buffer.BlockCopy(System.BitConverter.GetBytes((short)pbyte.m_Data), 0, pdata, fsize, sizeof(byte));
                    fsize += sizeof(byte);
                    break;
                // ショート値の設定
                case eData.Short:
                    ShortWriteData pshort = (ShortWriteData)ptmp;
                    System.Buffer.BlockCopy(System.BitConverter.GetBytes(pshort.m_Data), 0, pdata, fsize, sizeof(short));
                    fsize += sizeof(short);
                    break;
                // インテジャ型変数値の設定
                case eData.Int:
                    IntWriteData pint = (IntWriteData)ptmp;
                    System.Buffer.BlockCopy(System.BitConverter.GetBytes(pint.m_Data), 0, pdata, fsize, sizeof(int));
                    fsize += sizeof(int);
                    break;
                // ロング型変数の設定
                case eData.Long:
                    LongWriteData plong = (LongWriteData)ptmp;
                    System.Buffer.BlockCopy(System.BitConverter.GetBytes(plong.m_Data), 0, pdata, fsize, sizeof(long));
                    fsize += sizeof(long);
                    break;
                // フロート型変数
                case eData.Float:
                    FloatWriteData pfloat = (FloatWriteData)ptmp;
                    System.Buffer.BlockCopy(System.BitConverter.GetBytes(pfloat.m_Data), 0, pdata, fsize, sizeof(float));
                    fsize += sizeof(float);
                    break;
                // 配列データ
                case eData.Table:
                    TableWriteData ptable = (TableWriteData)ptmp;
                    System.Buffer.BlockCopy(ptable.m_Data, 0, pdata, fsize, ptable.m_Data.Length);
                    fsize += ptable.m_Data.Length;
                    break;
                }
            }
            return pdata;
        }
    }
    /// <summary>
    /// Loads a resource through Resources.Load and reads it with the inherited BinaryReader
    /// methods.
    /// </summary>
    public class ResourceFileReader : BinaryReader
    {
        // コンストラクタ
        public ResourceFileReader() {}
        
        // ファイル名
        public bool OpenFile(string filename)
        {
            // The as cast yields null when nothing is found under filename or the asset is not a
            // TextAsset; OpenFile then returns false and leaves the buffer as it was.
            TextAsset textasset = Resources.Load(filename) as TextAsset;
            if(textasset != null)
            {
                // The whole asset becomes the buffer, with its full length as the size IsEOF
                // tests.
                SetBinary ( textasset.bytes, textasset.bytes.Length );
                return true;
            }
            return false;     
        }

        /// <summary>
        /// バーチャルインボーク
        /// </summary>
        public void ReadFile() {}

        public void CloseFile()
        {
            // Drops the buffer reference; reads after CloseFile throw until OpenFile or SetBinary
            // supplies a new one.
            m_Buffer = null;
        }
        
    }
}
