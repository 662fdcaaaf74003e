/*
 * Loads the room action data asset once into a single shared instance and turns each entry into a
 * RoomActionScriptDB that callers fetch by access key. ReadPakage creates the instance and asks
 * the resource loader for the asset. SetUpResource then parses a header, an offset table and one
 * ActXlsKeyTag per entry, and DataMakeToActionScript turns each tag's key list into script objects
 * through the IRoomScriptData factory. GetActionScript and IsSetUp read the shared instance, so
 * ReadPakage must run first. DataRelease releases the instance and clears the slot, so a later
 * ReadPakage loads it again.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace Star
{
    [System.Serializable]
    public class RoomActionDataPakage : IDataBaseResource
    {
        /// <summary>
        /// Single shared instance used by all the static methods; it is null until ReadPakage runs
        /// and again after DataRelease.
        /// </summary>
        static RoomActionDataPakage ms_Pakage = null;


        /// <summary>
        /// Sixteen-byte layout of four ints at offsets 0, 4, 8 and 12, matching the four
        /// consecutive reads in SetUpResource.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct RoomActionDataHeader
        {
            [FieldOffset(0)]
            public int m_Ver;

            [FieldOffset(4)]
            public int m_Num;

            [FieldOffset(8)]
            public int m_Dummy1;

            [FieldOffset(12)]
            public int m_Dummy2;
        }

        [StructLayout(LayoutKind.Explicit)]
        public struct RoomActionTagHeader
        {
            [FieldOffset(0)]
            public int m_KeyID;
            [FieldOffset(4)]
            public int m_Size;
        }


        RoomActionScriptDB[] m_TagTable;


        public RoomActionDataPakage()
        {
        }




        //=========================================.
        //  リソース読み込み.
        //=========================================.
        static public void ReadPakage()
        {
            // A second call while the data is loaded returns early, so the asset is parsed only
            // once until DataRelease clears the slot.
            if (ms_Pakage != null)
            {
                return;
            }

            ms_Pakage = new RoomActionDataPakage();
            ms_Pakage.LoadResInManager("Prefab/Room/Action/RoomActionData", ".bytes");

            return;
        }

        /// <summary>
        /// Reports the m_Active flag that the shared instance inherits from IDataBaseResource.
        /// </summary>
        static public bool IsSetUp()
        {
            return ms_Pakage.m_Active;
        }

        static public void DataRelease()
        {
            if (ms_Pakage != null)
            {
                ms_Pakage.Release();
            }
            ms_Pakage = null;

            return;
        }

        //=========================
        // 抽出されたデータを登録.
        //=========================.
        public override void SetUpResource(Object pdataobj)
        {
            var asset = (pdataobj as TextAsset);

            BinaryReader rdr = new BinaryReader();

            rdr.SetBinary(asset.bytes,asset.bytes.Length);

            RoomActionDataHeader head = new RoomActionDataHeader();

            rdr.Int(ref head.m_Ver);
            rdr.Int(ref head.m_Num);
            rdr.Int(ref head.m_Dummy1);
            rdr.Int(ref head.m_Dummy2);

            // Reads m_Num + 1 offsets, one more than the entry count, and the loop below visits
            // only the first m_Num. With m_Num 3, four ints are read and entries 0 to 2 are built.
            int[] tpoint = rdr.GetIntTable(head.m_Num + 1);

            this.m_TagTable = new RoomActionScriptDB[head.m_Num];

            // スクリプトデータへ.
            for (int i = 0; i < head.m_Num; i++)
            {
                this.m_TagTable[i] = new RoomActionScriptDB();

                // Each entry is read from its own offset in the table, not straight after the
                // previous entry.
                rdr.PushPoint(tpoint[i]);

                // XLSのキー情報を展開.
                ActXlsKeyTag data = new ActXlsKeyTag();

                data.ReadIO(rdr);

                this.DataMakeToActionScript(this.m_TagTable[i], data);

                rdr.PopPoint();
            }

            return;
        }

        /// <summary>
        /// Linear search that returns the first entry whose m_AccessKey equals the key, so a
        /// duplicate key hides the later entries. If nothing matches, it returns null.
        /// </summary>
        static public RoomActionScriptDB GetActionScript(int faccesskey)
        {
            RoomActionScriptDB pret = null;

            int mx = ms_Pakage.m_TagTable.Length;

            for(int i=0;i<mx;i++)
            {
                if(ms_Pakage.m_TagTable[i].m_AccessKey == faccesskey)
                {
                    pret = ms_Pakage.m_TagTable[i];
                    break;
                }
            }

            return pret;
        }

        // 動作スクリプトの作成.
        void DataMakeToActionScript(RoomActionScriptDB pdat, ActXlsKeyTag pfile)
        {
            //---------------------------.
            pdat.m_Name = pfile.m_KeyName;
            pdat.m_AccessKey = pfile.m_AccessKey;
            pdat.m_LinkDir = pfile.m_LinkKey;

            // アニメーションスクリプトの初期化.
            pdat.m_Table = new IRoomScriptData[pfile.m_List.Length];

            for (int i = 0; i < pfile.m_List.Length; i++)
            {
                ActXlsKeyBase psrc = pfile.m_List[i];
                IRoomScriptData pdst;

                // The factory picks the class from the source key's m_Type, and CopyDat then needs
                // the key to be of the matching ActXlsKey type. m_Table keeps the source order.
                pdst = pdat.m_Table[i] = IRoomScriptData.CreateScriptData(psrc.m_Type);

                // 終端時間を保持.
                pdst.m_Time = (float)psrc.m_Time / 30.0f;

                // データコピー.
                pdst.CopyDat(psrc);
            }

            return;
        }
    }
}
