/*
 * Loads the room animation tag table and turns it into clip lists and lookup maps for characters.
 * DatabaseSetUp starts a one-time load of the tag binary into the static ms_RoomAnimeTagDB, and
 * SetUpResource parses the loaded bytes into XlsRoomAnimeTagData. Its animedata rows drive
 * CreateSetting, CreateDatbaseSetting and CreateAnimeMap, and its Action rows back
 * GetNextActionParam. IsSetUp, GetRoomCharacterAnimSettings, CreateAnimeMap and GetNextActionParam
 * read ms_RoomAnimeTagDB without a null check, so setup must come first. DatabaseRelease drops the
 * database so the next setup reloads it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace Star
{
    //--------------------------------------------
    public static class RoomAnimePlay
    {
        public class BuildUpSettings
        {
            public string m_AnimationClipPath; // Anim/Player/GalvitiaAC_Common_body@Common_st_L
            public string m_ActionKey;         // Common_st_L
            public uint   m_Category;          // タグデータ中のα条件
            /// <summary>
            /// Holds one clip for the database build: the action key is the clip name, the path is
            /// "&lt;base&gt;@&lt;clip&gt;", and the category carries the tag row's hashed key. The
            /// constructor takes the key first and the path second, the reverse of the field order.
            /// </summary>
            public BuildUpSettings( string fkeyname , string filename , uint fcategory )
            {
                m_AnimationClipPath = filename;
                m_ActionKey = fkeyname;
                m_Category  = fcategory;
            }
        }


        public class XlsRoomAnimeTagData : IXlsBinForm
        {
            /// <summary>
            /// One animedata row. m_KeyCode is the CRC32 of the row's name, and an m_LR of 0 means
            /// only the _L variant exists. m_Type is a bit mask in which 0 matches every key. An
            /// m_Num of 3 gives start, loop and end clips, 1 or 2 gives a single clip per side, and
            /// any other value yields no clips.
            /// </summary>
            public class XlsAnimaAccess
            {
                public uint			m_KeyCode;
                public short		m_LR;
                public short		m_Type;
                public int			m_Num;
                public string		m_BaseName;
                public XlsAnimaAccess(){}
            }

            public List<XlsAnimaAccess>		m_AnimeAccess = new List<XlsAnimaAccess>();		// アニメーションタグ
            public List<RoomAcitionWakeUp>	m_ActionAccess = new List<RoomAcitionWakeUp>();	// アクションテーブル
            public XlsRoomAnimeTagData()
			{
			}

            /// <summary>
            /// 解析データ登録
            /// </summary>
            public override void SheetDataTag( string psheetname, int ftablenum, BinaryReader pfiles)
            {
                // Each sheet is read field by field in a fixed order, so the reads here must match
                // the binary's column layout.
                if( psheetname == "animedata" )
                {
                    for(int cnt = 0;cnt < ftablenum;cnt++)
                    {
                        XlsAnimaAccess data = new XlsAnimaAccess();
                        {
                            // The row name is kept only as its hash, which CreateAnimeMap copies
                            // into the access key that SetMarkingGroup compares.
                            data.m_KeyCode 		= CRC32.Calc( pfiles.GetMsgName() );
                            data.m_LR 			= pfiles.GetShort();
                            data.m_Type			= pfiles.GetShort();
                            data.m_Num			= pfiles.GetInt();
                            data.m_BaseName		= pfiles.GetMsgName();	
                        }
                        m_AnimeAccess.Add( data );
                    }
                }
                else if( psheetname == "Action" )
                {
                    // The four weight and name buffers are reused for every row; each row
                    // overwrites all four before they are read.
                    string[] keys = new string[4];
                    float[] percnt = new float[4];
                    RoomAcitionWakeUp actdata;
                    for(int cnt = 0;cnt < ftablenum;cnt++)
                    {
                        actdata = new RoomAcitionWakeUp();
                        actdata.m_Key = RoomCharaActMode.GetNameToMode( pfiles.GetMsgName() );

                        int sccnt = 0;
                        percnt[0] = pfiles.GetFloat();keys[0] = pfiles.GetMsgName();
                        percnt[1] = pfiles.GetFloat();keys[1] = pfiles.GetMsgName();
                        percnt[2] = pfiles.GetFloat();keys[2] = pfiles.GetMsgName();
                        percnt[3] = pfiles.GetFloat();keys[3] = pfiles.GetMsgName();

                        // Only pairs with a positive weight are kept, so the table is sized by
                        // counting them first. Weights 0.5, 0, 0.3, 0 give a two-entry table
                        // holding the first and third pairs.
                        if( 0 < percnt[0] ) sccnt++;							
                        if( 0 < percnt[1] ) sccnt++;							
                        if( 0 < percnt[2] ) sccnt++;							
                        if( 0 < percnt[3] ) sccnt++;
                        actdata.m_Table = new RoomWakeUpKey[sccnt];
                        sccnt = 0;
                        {
                            // Positive-weight pairs are packed in order into the next free slot
                            // of the table.
                            if( 0 < percnt[0] ) {
                                actdata.m_Table[sccnt].m_Percent = percnt[0];
                                actdata.m_Table[sccnt].m_Type 	= RoomCharaActMode.GetNameToMode( keys[0] );
                                sccnt++;
                            }
                            if( 0 < percnt[1] ) {
                                actdata.m_Table[sccnt].m_Percent = percnt[1];
                                actdata.m_Table[sccnt].m_Type 	= RoomCharaActMode.GetNameToMode( keys[1] );
                                sccnt++;
                            }
                            if( 0 < percnt[2] ) {
                                actdata.m_Table[sccnt].m_Percent = percnt[2];
                                actdata.m_Table[sccnt].m_Type 	= RoomCharaActMode.GetNameToMode( keys[2] );
                                sccnt++;
                            }
                            if( 0 < percnt[3] ) {
                                actdata.m_Table[sccnt].m_Percent = percnt[3];
                                actdata.m_Table[sccnt].m_Type 	= RoomCharaActMode.GetNameToMode( keys[3] );
                                sccnt++;
                            }
                        }
                        m_ActionAccess.Add(actdata);
                    }
                }
            }

            /// <summary>
            /// Appends the runtime clip settings for one model part. Head parts use a per-option
            /// file and clip prefix built from foptioncode, and every other part index falls back
            /// to the body set. Each row that passes the type filter adds one to six entries whose
            /// source is "&lt;prefix&gt;@&lt;clip&gt;".
            /// </summary>
            public void CreateSetting(List<AnimSettings> settings, int partsIndex, int foptioncode, int fkey)
            {
                StringBuilder sb = new StringBuilder();

                switch ( (CharacterDefine.ePlayerModelParts)partsIndex )
                {
                    case CharacterDefine.ePlayerModelParts.Head:
                        sb.Append("anim/player/common_head_");
                        sb.Append(foptioncode);
                        sb.Append(".muast");
                        break;
                    case CharacterDefine.ePlayerModelParts.Body:
                    default:
                        sb.Append("anim/player/common_body");
                        sb.Append(".muast");
                        break;
                }

                var comonPath = sb.ToString();
                // Clears the builder so it can be reused for the clip source prefix.
                sb.Length = 0;

                switch ( (CharacterDefine.ePlayerModelParts)partsIndex )
                {
                    case CharacterDefine.ePlayerModelParts.Head:
                        sb.Append("meigeac_common_head_");
                        sb.Append(foptioncode);
                        break;
                    case CharacterDefine.ePlayerModelParts.Body:
                    default:
                        sb.Append("GalvitiaAC_Common_body");
                        break;
                }

                string[] keyLR = {"_L","_R"};
                string animeClipName;
                string source;
                int i,j;

                int num = m_AnimeAccess.Count;
                for (i = 0; i < num; i++)
                {
                    XlsAnimaAccess data = m_AnimeAccess[i];
                    bool active = true;
                    // Rows with type 0 always pass; otherwise they need a bit in common with fkey.
                    // Type 2 passes with fkey 3 but not with fkey 1.
                    if ((data.m_Type != 0) && ((data.m_Type & fkey) == 0))
                    {
                        active = false;
                    }

                    if (active)
                    {
                        // A row with m_LR 0 only reaches keyLR[0], so it produces _L clips and no
                        // _R clips.
                        int sccnt = 2;
                        if (data.m_LR == 0)
                        {
                            sccnt = 1;
                        }

                        // For base "Common" with both sides and m_Num 3, this adds six entries in
                        // the order Common_st_L, Common_lp_L, Common_ed_L, then the same three
                        // with _R.
                        switch (data.m_Num)
                        {
                            case 3:
                                for (j = 0; j < sccnt; j++)
                                {
                                    // ANIM_STARTのデータ
                                    animeClipName = string.Format("{0}_st{1}", data.m_BaseName, keyLR[j]);
                                    // Source is "<base file>@<clip>", e.g.
                                    // "GalvitiaAC_Common_body@Common_st_L".
                                    source = string.Format("{0}@{1}", sb.ToString(), animeClipName);
                                    settings.Add(new AnimSettings(animeClipName, comonPath, source));

                                    // ANIM_LOOPのデータ
                                    animeClipName = string.Format("{0}_lp{1}", data.m_BaseName, keyLR[j]);
                                    source = string.Format("{0}@{1}", sb.ToString(), animeClipName);
                                    settings.Add(new AnimSettings(animeClipName, comonPath, source));

                                    // ANIM_ENDのデータ
                                    animeClipName = string.Format("{0}_ed{1}", data.m_BaseName, keyLR[j]);
                                    source = string.Format("{0}@{1}", sb.ToString(), animeClipName);
                                    settings.Add(new AnimSettings(animeClipName, comonPath, source));
                                }
                                break;
                            // data.m_Num が 1 か 2 の場合
                            case 1:
                            case 2:
                                for (j = 0; j < sccnt; j++)
                                {
                                    animeClipName = string.Format("{0}{1}", data.m_BaseName, keyLR[j]);
                                    source = string.Format("{0}@{1}", sb.ToString(), animeClipName);
                                    settings.Add(new AnimSettings(animeClipName, comonPath, source));
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }

            /// <summary>
            /// Adds a single room_dummy clip for the part, sourced from that part's common file
            /// through the two-argument AnimSettings constructor.
            /// </summary>
            public void CreateDummySetting(List<AnimSettings> settings, int partsIndex, int foptioncode)
            {
                string pathKey;

                switch ( (CharacterDefine.ePlayerModelParts)partsIndex )
                {
                    case CharacterDefine.ePlayerModelParts.Head:
                        pathKey = string.Format("{0}{1}", "Anim/Player/GalvitiaAC_Common_head_", foptioncode);
                        break;
                    case CharacterDefine.ePlayerModelParts.Body:
                    default:
                        pathKey = string.Format("{0}", "Anim/Player/GalvitiaAC_Common_body");
                        break;
                }

                string source = string.Format("{0}@{1}", pathKey, "room_dummy");
                settings.Add(new AnimSettings("room_dummy", source));
            }


            /// <summary>
            /// Builds the same clip names as CreateSetting but applies no type filter, so every row
            /// contributes. Each entry records the row's hashed key as its category and uses a
            /// short Common_body or Common_head_&lt;option&gt; prefix.
            /// </summary>
            public void CreateDatbaseSetting(List<BuildUpSettings> settings, int partsIndex, int foptioncode, int fkey)
            {
                string pathKey;
                switch ( (CharacterDefine.ePlayerModelParts)partsIndex )
                {
                    case CharacterDefine.ePlayerModelParts.Head:
                        pathKey = string.Format("{0}_{1}", "Common_head", foptioncode);
                        break;
                    case CharacterDefine.ePlayerModelParts.Body:
                    default:
                        pathKey = string.Format("{0}", "Common_body");
                        break;
                }

                string animeClipName;
                string source;

                int i,j;
                int num = m_AnimeAccess.Count;
                for (i = 0; i < num; i++)
                {
                    XlsAnimaAccess data = m_AnimeAccess[i];
                    string[] keyLR = {"_L","_R"};
                    int sccnt = 2;
                    if (data.m_LR == 0)
                    {
                        sccnt = 1;
                    }

                    switch (data.m_Num)
                    {
                        case 3:
                            for (j = 0; j < sccnt; j++)
                            {
                                animeClipName = string.Format("{0}_st{1}", data.m_BaseName, keyLR[j]);
                                source = string.Format("{0}@{1}", pathKey, animeClipName);
                                settings.Add(new BuildUpSettings(animeClipName, source, data.m_KeyCode));

                                animeClipName = string.Format("{0}_lp{1}", data.m_BaseName, keyLR[j]);
                                source = string.Format("{0}@{1}", pathKey, animeClipName);
                                settings.Add(new BuildUpSettings(animeClipName, source, data.m_KeyCode));

                                animeClipName = string.Format("{0}_ed{1}", data.m_BaseName, keyLR[j]);
                                source = string.Format("{0}@{1}", pathKey, animeClipName);
                                settings.Add(new BuildUpSettings(animeClipName, source, data.m_KeyCode));
                            }
                            break;
                        // data.m_Num が 1 か 2 の場合
                        case 1:
                        case 2:
                            for (j = 0; j < sccnt; j++)
                            {
                                animeClipName = string.Format("{0}{1}", data.m_BaseName, keyLR[j]);
                                source = string.Format("{0}@{1}", pathKey, animeClipName);
                                settings.Add(new BuildUpSettings(animeClipName, source, data.m_KeyCode));
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        //---------------------------------
        //	HMCトラッキングデータベース
        //---------------------------------
        public class RoomAnimePlayTagList : IDataBaseResource
        {
            /// <summary>
            /// Parsed tag data, replaced with a fresh instance on each SetUpResource call.
            /// </summary>
            public XlsRoomAnimeTagData		m_AnimeTag;

            public RoomAnimePlayTagList()
            {
            }
            /// <summary>
            /// マネージャーでロードしたデータを登録する
            /// </summary>
            public override void SetUpResource( Object pdataobj )
            {
                // Wraps the asset's bytes in the reader and lets RealBinFile parse them into a new
                // XlsRoomAnimeTagData.
                TextAsset format = pdataobj as TextAsset;
                BinaryReader files = new BinaryReader();

                m_AnimeTag = new XlsRoomAnimeTagData();
                files.SetBinary( format.bytes , format.bytes.Length );
                m_AnimeTag.RealBinFile( files );
            }
        }

        /// <summary>
        /// Shared tag database; null until DatabaseSetUp runs and null again after DatabaseRelease.
        /// </summary>
        public static RoomAnimePlayTagList	ms_RoomAnimeTagDB;

        //--------------------------------------
        // HMC設定のデータベース準備
        //--------------------------------------
        public static void DatabaseSetUp()
        {
            // Repeat calls are ignored while a database exists, so the load starts at most once
            // per setup and release cycle.
            if(ms_RoomAnimeTagDB == null)
            {
                ms_RoomAnimeTagDB = new RoomAnimePlayTagList();
                ms_RoomAnimeTagDB.LoadResInManager( "Prefab/Room/Action/RoomDataAnimeTag" , ".bytes" );
            }
        }

        public static bool IsSetUp()
        {
            // Reports the database's m_Active flag; the database must already exist, so
            // DatabaseSetUp has to run first.
            return( ms_RoomAnimeTagDB.m_Active );
        }

        public static void DatabaseRelease()
        {
            // Releases the resource if it is present, then clears the reference so a later
            // DatabaseSetUp starts a new load.
            if(ms_RoomAnimeTagDB != null)
            {
                ms_RoomAnimeTagDB.Release();
            }
            ms_RoomAnimeTagDB = null;
        }

        public static void GetRoomCharacterAnimSettings( List<AnimSettings> settings, int partsIndex, int foptioncode, int fkey )
        {
            // Forwards to CreateSetting on the loaded tag data.
            ms_RoomAnimeTagDB.m_AnimeTag.CreateSetting(settings, partsIndex, foptioncode , fkey );
        }

        /// <summary>
        /// 体データのアニメをクリップ
        /// </summary>
        public static void BodyAnimeUp( CharacterHandler pchara , Galvitia.GalvitiaResource.Handler phandle , int fkeycode )
        {
            // Does nothing until the handle has finished loading, so callers must retry later. The
            // prefab's McatFileHelper table is then registered clip by clip between Open and
            // Close, with 1 as the part argument on every call.
            if(phandle.IsDone == true)
            {
                GameObject pobj = phandle.GetAsset<GameObject>();
                pchara.SetupAnimClip_Open(1);
                McatFileHelper mcat = pobj.GetComponent<McatFileHelper>();
                for(int cnt = 0;cnt < mcat.m_Table.Length;cnt++)
                {
                    pchara.SetupAnimClip(mcat.m_Table[cnt].m_AnimeName,
                        mcat.m_Table[cnt].m_MabFile,1);
                }
                pchara.SetupAnimClip_Close(1);
            }
        }

        /// <summary>
        /// 頭データのアニメをクリップ
        /// </summary>
        public static void HeadAnimeUp( CharacterHandler pchara , Galvitia.GalvitiaResource.Handler phandle , int fkeycode )
        {
            // Same as BodyAnimeUp, but registers the clips with 0 as the part argument.
            if(phandle.IsDone == true)
            {
                GameObject pobj = phandle.GetAsset<GameObject>();
                pchara.SetupAnimClip_Open(0);
                McatFileHelper mcat = pobj.GetComponent<McatFileHelper>();
                for(int cnt = 0;cnt < mcat.m_Table.Length;cnt++)
                {
                    pchara.SetupAnimClip(mcat.m_Table[cnt].m_AnimeName,
                        mcat.m_Table[cnt].m_MabFile,0);
                }
                pchara.SetupAnimClip_Close(0);
            }
        }

        /// <summary>
        /// アニメキー参照テーブル作成
        /// </summary>
        /// <returns>参照テーブル</returns>
        public static RoomAnimAccessMap CreateAnimeMap(int fkey)
        {
            // Builds the lookup map with the same type filter as CreateSetting. Accepted rows are
            // packed from index 0 upward through ocode, while the array is sized to all rows. When
            // rows are filtered out, the entries past the last accepted row are left unset.
            RoomAnimAccessMap pret = new RoomAnimAccessMap();
            int cnt,icnt,loop,ksize,ocode;
            bool sflag;

            XlsRoomAnimeTagData anime = ms_RoomAnimeTagDB.m_AnimeTag;
            XlsRoomAnimeTagData.XlsAnimaAccess pacc;
            string[] keyl = {"_L","_R"};

            ksize = anime.m_AnimeAccess.Count;
            pret.m_BodyMap = new RoomAnimAccessKey[ksize];

            ocode = 0;
            for(cnt = 0;cnt < ksize;cnt++)
            {
                pacc = anime.m_AnimeAccess[cnt];

                //type分別処理
                sflag = true;
                if( pacc.m_Type != 0 )
                {
                    if( (pacc.m_Type & fkey) == 0 )
                    {
                        sflag = false;
                    }
                }

                if(sflag)
                {
                    {//セットアップ
                        // The row hash becomes the entry's access key, which SetMarkingGroup
                        // searches.
                        pret.m_BodyMap[ocode].m_AccessKey = pacc.m_KeyCode;

                        loop = 2;	if(pacc.m_LR == 0) loop = 1;

                        switch(pacc.m_Num)
                        {
                        case 3://START END LOOP
                            // Six slots laid out as step*2 plus side: start at 0 and 1, loop at 2
                            // and 3, end at 4 and 5. With m_LR 0, only the even _L slots get
                            // names.
                            pret.m_BodyMap[ocode].m_KeyName = new string[6];
                            for(icnt = 0;icnt < loop;icnt++)
                            {
                                pret.m_BodyMap[ocode].m_KeyName[icnt] = string.Format("{0}_st{1}",pacc.m_BaseName,keyl[icnt]);
                                pret.m_BodyMap[ocode].m_KeyName[2+icnt] = string.Format("{0}_lp{1}",pacc.m_BaseName,keyl[icnt]);
                                pret.m_BodyMap[ocode].m_KeyName[4+icnt] = string.Format("{0}_ed{1}",pacc.m_BaseName,keyl[icnt]);
                            }
                            break;

                        case 1:
                        case 2:
                            pret.m_BodyMap[ocode].m_KeyName = new string[2];//[1]は1の時に埋めちゃう
                            for(icnt = 0;icnt < loop;icnt++)
                            {
                                pret.m_BodyMap[ocode].m_KeyName[icnt] = string.Format("{0}{1}",pacc.m_BaseName,keyl[icnt]);
                            }
                            // When m_LR is 0 the loop stops with icnt at 1, so slot 1 copies slot
                            // 0 and both directions resolve to the _L name.
                            if(icnt < 2)
                            {
                                pret.m_BodyMap[ocode].m_KeyName[1] = pret.m_BodyMap[ocode].m_KeyName[0];
                            }
                            break;
                        }
                    }
                    // Rows with an m_Num outside 1 to 3 still take a map slot, with no name array.
                    ocode++;
                }
            }
            return pret;
        }

        /// <summary>
        /// 選択アクション取得
        /// </summary>
        public static RoomAcitionWakeUp GetNextActionParam( RoomCharaActMode.eMode fmode)
        {
            // Linear search that returns the first Action row whose key equals fmode, or null when
            // none does.
            RoomAcitionWakeUp pret = null;

            XlsRoomAnimeTagData anime = ms_RoomAnimeTagDB.m_AnimeTag;
            int cnt;
            int num = anime.m_ActionAccess.Count;
            for(cnt = 0;cnt < num;cnt++)
            {
                if(anime.m_ActionAccess[cnt].m_Key == fmode)
                {
                    pret = anime.m_ActionAccess[cnt];
                    break;
                }
            }
            return pret;
        }
    }
}
