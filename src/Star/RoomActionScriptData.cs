/*
 * Defines the runtime script command types for room actions and the factory that builds them.
 * CreateScriptData maps a command value to a class by its position in ms_SciptUpTable, creates it
 * with Activator and stamps the command. The caller then passes the matching source key to
 * CopyDat. Each subclass's CopyDat first runs the base version, which sets m_Time. It then
 * downcasts the source to its own ActXlsKey type and copies fields, dividing some integer time
 * values by 30 into floats and storing CRC32.Calc of any name it keeps.
 */
using System;
using UnityEngine;

namespace Star
{
    /// <summary>
    /// Base of every command class and also the plain entry at table index 10. In ms_SciptUpTable,
    /// position is the command value: index 0 builds CActScriptKeyPlayAnim and index 23 builds
    /// CActScriptKeyObjCfg. Inserting or reordering an entry moves every later command onto the
    /// wrong class, so the order must stay in step with eRoomScriptCommand values.
    /// </summary>
    public class IRoomScriptData
    {
        //++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
        // ファクトリー用.
        //++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
        static public System.Type[] ms_SciptUpTable = new System.Type[]
        {
		        typeof(CActScriptKeyPlayAnim),
		        typeof(CActScriptKeyWait),
		        typeof(CActScriptKeyAnimeWait),
		        typeof(CActScriptKeyBind),
		        typeof(CActScriptKeyLinkCut),
		        typeof(CActScriptKeyViewMode),
		        typeof(CActScriptKeyMove),
		        typeof(CActScriptKeyPopUp),
		        typeof(CActScriptKeySE),
		        typeof(CActScriptKeyJump),
		        typeof(IRoomScriptData),						// dmy(もう使われていない)
		        typeof(CActScriptKeyProgramEvent),
		        typeof(CActScriptKeyObjectDir),
		        typeof(CActScriptKeyEffect),
		        typeof(CActScriptKeyBaseTrs),
		        typeof(CActScriptKeyPosAnime),
		        typeof(CActScriptKeyRotAnime),
		        typeof(CActScriptKeyBindRot),
		        typeof(CActScriptKeyFrameChg),
		        typeof(CActScriptKeyCharaViewMode),
		        typeof(CActScriptKeyObjPlayAnim),
		        typeof(CActScriptKeyCharaCfg),
		        typeof(CActScriptKeyCueSe),
                typeof(CActScriptKeyObjCfg),
        };

        //=========================================================================================.
        // ワーク.
        //=========================================================================================.
        public eRoomScriptCommand m_Command;    // コマンド識別子.
        /// <summary>
        /// End time after conversion. The raw value divided by 30 is written by
        /// DataMakeToActionScript and again by CopyDat from the same source.
        /// </summary>
        public float m_Time;					// 終了時間.

        //----------------------------------------------.

        /// <summary>
        /// コマンドを読み込んで、コマンドクラスに照らし合わせて、クラスインスタンスに変換する関数.
        /// </summary>
        /// <param name="ftype">コマンドID</param>
        /// <returns>各コマンドデータ</returns>
        static public IRoomScriptData CreateScriptData(eRoomScriptCommand ftype)
        {
            IRoomScriptData pret;
            // The enum is cast to int and used as the table index, so a value outside 0 to 23
            // throws IndexOutOfRangeException. Activator needs a public parameterless constructor,
            // which every listed class has by default.
            pret = (IRoomScriptData)Activator.CreateInstance(IRoomScriptData.ms_SciptUpTable[(int)ftype]);

            // The command is stamped from the requested value, so the plain base entry at index 10
            // still reports the command it was built for.
            pret.m_Command = ftype;

            return pret;
        }

        /// <summary>
        /// 抽出データのコピー関数
        /// </summary>
        /// <param name="pbase"></param>
        public virtual void CopyDat(ActXlsKeyBase pbase)
        {
            // The integer time is divided by 30 as a float: 45 gives 1.5, 30 gives 1.0 and 0 stays
            // 0. Every override calls this first.
            this.m_Time = (float)pbase.m_Time / 30.0f;

            return;
        }
    }

    //-------------------------------------------------------------------------------------------.
    /// <summary>
    /// アニメーション再生命令.
    /// </summary>
    public class CActScriptKeyPlayAnim : IRoomScriptData
    {
        //==============================================================.
        // 定数.
        //==============================================================.
        public enum eAnimType
        {
            Idle,
            Walk,
            Enjoy,		// 楽しんでる（膝をさする、縄跳び）.
            Rejoice,	// 喜んでる（ジャンプ、シャワー運動）.
            Lift,       // 物を持ち上げる.
            Event,
        }



        //==============================================================.
        // ワーク.
        //==============================================================.
        public int m_PlayAnimNo;
        /// <summary>
        /// Copied unchanged from the source key.
        /// </summary>
        public int m_SequenceNo;			// シーケンス番号.
        public uint m_Category;             // カテゴリーコード（指定の無い時は値がない）.
        /// <summary>
        /// Chosen in CopyDat from the source's boolean loop flag.
        /// </summary>
        public WrapMode m_Loop;

        /// <summary>
        /// データのコピーと変換
        /// </summary>
        /// <param name="pbase"></param>
        public override void CopyDat(ActXlsKeyBase pbase)
        {
            base.CopyDat(pbase);

            // The cast needs the source to be an ActXlsKeyPlayAnim; any other key type throws
            // InvalidCastException, so the command value must match the key's real type.
            ActXlsKeyPlayAnim p = (ActXlsKeyPlayAnim)pbase;

            this.m_PlayAnimNo = p.m_PlayAnimNo;
            this.m_SequenceNo = p.m_SequenceNo;
            // The source's m_AnmType is cast to uint and stored as the category code.
            this.m_Category = (uint)p.m_AnmType;
            // A true flag maps to WrapMode.Loop. False maps to WrapMode.ClampForever, which plays
            // once and then keeps holding the last frame.
            this.m_Loop = (p.m_Loop != false) ? WrapMode.Loop : WrapMode.ClampForever;

            return;
        }
    }

    //-------------------------------------------------------------------------------------------.
    /// <summary>
    /// 演技待ち命令.
    /// </summary>
    public class CActScriptKeyWait : IRoomScriptData
    {
        //==============================================================.
        // 定数.
        //==============================================================.
        public enum eWait
        {
            Non,        // 待ち無し.
            Move,       // 移動待ち.
            Popup,      // ポップアップを閉じるまで待つ.
        }


        //==============================================================.
        // ワーク.
        //==============================================================.

        public int m_DummyNo;           // 注視する目標を持っているダミーの番号.
        /// <summary>
        /// Assigned from the source without a cast, so the source field already has the type eWait.
        /// </summary>
        public eWait m_WaitType;        // 待ちのタイプ.

        /// <summary>
        /// データのコピーと変換
        /// </summary>
        /// <param name="pbase"></param>
        public override void CopyDat(ActXlsKeyBase pbase)
        {
            base.CopyDat(pbase);


            // Same cast rule as the other commands: the source must be an ActXlsKeyWait or this
            // line throws.
            ActXlsKeyWait p = (ActXlsKeyWait)pbase;

            // The dummy number and the wait type are copied unchanged, with no time conversion.
            this.m_DummyNo = p.m_DummyNo;
            this.m_WaitType = p.m_WaitType;

            return;
        }
    }

    //-------------------------------------------------------------------------------------------.
    /// <summary>
    /// アニメ再生待ち命令.
    /// </summary>
    public class CActScriptKeyAnimeWait : IRoomScriptData
    {
        //==============================================================.
        // ワーク.
        //==============================================================.
        public float m_OffsetTime;

        /// <summary>
        /// データのコピーと変換
        /// </summary>
        /// <param name="pbase"></param>
        public override void CopyDat(ActXlsKeyBase pbase)
        {
            base.CopyDat(pbase);

            // The offset uses the same divide-by-30 rule as m_Time, so a source offset of 15
            // becomes 0.5.
            ActXlsKeyAnimeWait p = (ActXlsKeyAnimeWait)pbase;

            // ツールで指定されてる時間に置き換える.
            this.m_OffsetTime = (float)p.m_OffsetTime / 30.0f;

            return;
        }
    }

    //-------------------------------------------------------------------------------------------.
    /// <summary>
    /// アタッチ（子階層になる親を変える）命令.
    /// </summary>
    public class CActScriptKeyBind : IRoomScriptData
    {
        //==============================================================.
        // 定数.
        //==============================================================.
        public enum eCalc
        {
            /// <summary>
            /// eCalc values start at 0 in declaration order, so Chara is 0 and LinkOffTrs is 4.
            /// </summary>
            Chara,			// キャラクターの座標.
            Non,			// そのまんま.
            LinkOffset,		// 連結してるボーンからのオフセット.
            ChrTrs,			// キャラクターを使って、ターゲットを移動する.
            LinkOffTrs,		// 連結してるボーンとの差分.
        }

        // 左右のどちらのボーンに対してアタッチするかを示す.
        public enum eNameAttach
        {
            /// <summary>
            /// Non is 0, R is 1 and L is 2.
            /// </summary>
            Non,		// 特に指定無し.
            R,			// 右.
            L,			// 左.
        }

        //==============================================================.
        // ワーク.
        //==============================================================.
        public string m_BindHrcName;	// バインドする相手のボーン名.
        public string m_TargetName;		// 移動させるターゲットのオブジェクト名.
        public eNameAttach m_Attach;	// 左右どちらにアタッチさせるか.

        /// <summary>
        /// CRC32.Calc of m_BindHrcName, set in CopyDat right after the name is copied.
        /// </summary>
        public uint m_CRCKey;
        /// <summary>
        /// The source link time divided by 30, so 90 becomes 3.0.
        /// </summary>
        public float m_LinkTime;			// 連結までの時間.

        public eCalc m_CalcType;		// 演算タイプ.

        /// <summary>
        /// データのコピーと変換
        /// </summary>
        /// <param name="pbase"></param>
        public override void CopyDat(ActXlsKeyBase pbase)
        {
            base.CopyDat(pbase);

            // The source must be an ActXlsKeyBind, or this cast throws.
            ActXlsKeyBind p = (ActXlsKeyBind)pbase;

            this.m_BindHrcName = p.m_BindHrcName;
            this.m_TargetName = p.m_TargetName;
            // m_Attach and m_CalcType are assigned without casts, so the source fields already use
            // these enum types.
            this.m_Attach = p.m_Attach;
            this.m_LinkTime = (float)p.m_LinkTime / 30.0f;
            this.m_CalcType = p.m_CalcType;

            // The key is computed from the name stored just above, so the two agree after CopyDat.
            // Assigning m_BindHrcName later does not update the key.
            this.m_CRCKey = CRC32.Calc(this.m_BindHrcName);

            return;
        }
    }

    //-------------------------------------------------------------------------------------------.
    /// <summary>
    /// アタッチ切り離し命令.
    /// </summary>
    public class CActScriptKeyLinkCut : IRoomScriptData
    {
        //==============================================================.
        // ワーク.
        //==============================================================.
        public string m_BindHrcName;
        /// <summary>
        /// Hash of m_BindHrcName, made with the same CRC32.Calc as in CActScriptKeyBind, so both
        /// commands give equal keys for the same bone name.
        /// </summary>
        public uint m_CRCKey;
        public float m_LinkTime;
        
        /// <summary>
        /// データのコピーと変換
        /// </summary>
        /// <param name="pbase"></param>
        public override void CopyDat(ActXlsKeyBase pbase)
        {
            base.CopyDat(pbase);

            // The source must be an ActXlsKeyLinkCut.
            ActXlsKeyLinkCut p = (ActXlsKeyLinkCut)pbase;

            this.m_BindHrcName = p.m_BindHrcName;
            // The hash is computed after the name is copied, so it matches the stored name.
            this.m_CRCKey = CRC32.Calc(this.m_BindHrcName);
            // Divided by 30 as in CActScriptKeyBind: 30 becomes 1.0.
            this.m_LinkTime = (float)p.m_LinkTime / 30.0f;

            return;
        }
    }

    //-------------------------------------------------------------------------------------------.
    /// <summary>
    /// 仕様機能の表示・非表示命令.
    /// </summary>
    public class CActScriptKeyViewMode : IRoomScriptData
    {
        //==============================================================.
        // ワーク.
        //==============================================================.
        public string m_TargetName;
        public bool m_View;

        /// <summary>
        /// CRC32.Calc of m_TargetName, filled in CopyDat.
        /// </summary>
        public uint m_CRCKey;

        /// <summary>
        /// データのコピーと変換
        /// </summary>
        /// <param name="pbase"></param>
        public override void CopyDat(ActXlsKeyBase pbase)
        {
            base.CopyDat(pbase);

            // The source must be an ActXlsKeyViewMode.
            ActXlsKeyViewMode p = (ActXlsKeyViewMode)pbase;

            this.m_TargetName = p.m_TargetName;
            this.m_View = p.m_View;
            // The hash is taken from the name copied two lines above.
            this.m_CRCKey = CRC32.Calc(this.m_TargetName);
            return;
        }
    }

    //-------------------------------------------------------------------------------------------.
    /// <summary>
    /// 移動命令.
    /// </summary>
    public class CActScriptKeyMove : IRoomScriptData
    {
        //==============================================================.
        // 定数.
        //==============================================================.
        public enum eMoveType
        {
            /// <summary>
            /// TargetTime is 0 and LocTarget is 5; the value comes straight from the source key.
            /// </summary>
            TargetTime,			// 指定された時間で指定された座標へ移動する.

            TargetSpeed,		// 指定された速度で指定された座標へ移動する.

            BaseTime,			// 足元へ移動する.

            BaseSpeed,			// 足元へ移動する.

            BasePos,			// 絶対位置へ移動する.

            LocTarget,			// 自身のY軸で移動する.
        }

        //==============================================================.
        // ワーク.
        //==============================================================.
        public eMoveType m_Func;	// 移動方法.
        /// <summary>
        /// Copied unchanged, without the divide by 30.
        /// </summary>
        public float m_Speed;		// 移動速度.
        /// <summary>
        /// The source move time divided by 30, so 60 becomes 2.0.
        /// </summary>
        public float m_MoveTime;	// 移動時間.
        public Vector3 m_Offset;	// 移動先の座標指定.


        /// <summary>
        /// データのコピーと変換
        /// </summary>
        /// <param name="pbase"></param>
        public override void CopyDat(ActXlsKeyBase pbase)
        {
            base.CopyDat(pbase);

            // The source must be an ActXlsKeyMove.
            ActXlsKeyMove p = (ActXlsKeyMove)pbase;

            this.m_Func = p.m_Func;
            // Only the move time is converted: a speed of 60 stays 60, while a move time of 60
            // becomes 2.0.
            this.m_Speed = p.m_Speed;
            this.m_MoveTime = (float)p.m_MoveTime / 30.0f;
            // Vector3 is a struct, so the offset is copied by value.
            this.m_Offset = p.m_Offset;

            return;
        }
    }

    //-------------------------------------------------------------------------------------------.
    /// <summary>
    /// ポップアップ命令.
    /// </summary>
    public class CActScriptKeyPopUp : IRoomScriptData
    {
        //==============================================================.
        // ワーク.
        //==============================================================.
        public int m_PopUpID;			// 吹き出し識別子.
        /// <summary>
        /// The source display time divided by 30, so 120 becomes 4.0.
        /// </summary>
        public float m_PopUpTime;		// 吹き出し時間.

        /// <summary>
        /// データのコピーと変換
        /// </summary>
        /// <param name="pbase"></param>
        public override void CopyDat(ActXlsKeyBase pbase)
        {
            base.CopyDat(pbase);

            // The source must be an ActXlsKeyPopUp.
            ActXlsKeyPopUp p = (ActXlsKeyPopUp)pbase;

            // The popup ID is copied unchanged.
            this.m_PopUpID = p.m_PopUpID;
            this.m_PopUpTime = (float)p.m_PopUpTime / 30.0f;

            return;
        }
    }

    //-------------------------------------------------------------------------------------------.
    /// <summary>
    /// SE再生命令.
    /// </summary>
    public class CActScriptKeySE : IRoomScriptData
    {
        //==============================================================.
        // ワーク.
        //==============================================================.
        public int m_SE;			// サウンド再生番号.

        /// <summary>
        /// データのコピーと変換
        /// </summary>
        /// <param name="pbase"></param>
        public override void CopyDat(ActXlsKeyBase pbase)
        {
            base.CopyDat(pbase);

            // The source must be an ActXlsKeySE.
            ActXlsKeySE p = (ActXlsKeySE)pbase;

            // The sound number is copied unchanged.
            this.m_SE = p.m_SE;

            return;
        }
    }

    //-------------------------------------------------------------------------------------------.
    /// <summary>
    /// 揺れ命令.
    /// </summary>
    public class CActScriptKeyJump : IRoomScriptData
    {
        //==============================================================.
        // ワーク.
        //==============================================================.
        public int m_Randam;        // ランダム値.
        /// <summary>
        /// Copied unchanged, together with m_Randam.
        /// </summary>
        public int m_Offset;        // ここからのランダム値へ足しこむ.
        public bool m_FrameReset;   // アニメを再生し直すかどうか.

        /// <summary>
        /// データのコピーと変換
        /// </summary>
        /// <param name="pbase"></param>
        public override void CopyDat(ActXlsKeyBase pbase)
        {
            base.CopyDat(pbase);

            // The source must be an ActXlsKeyJump.
            ActXlsKeyJump p = (ActXlsKeyJump)pbase;

            // All three values are copied unchanged, with no time conversion.
            this.m_Randam = p.m_Randam;
            this.m_Offset = p.m_Offset;
            this.m_FrameReset = p.m_FrameReset;

            return;
        }
    }

    //-------------------------------------------------------------------------------------------.
    /// <summary>
    /// イベント実行命令.
    /// </summary>
    public class CActScriptKeyProgramEvent : IRoomScriptData
    {
        //==============================================================.
        // ワーク.
        //==============================================================.
        public int m_EventID;		// イベント処理番号.
        /// <summary>
        /// Copied unchanged from the source key.
        /// </summary>
        public int m_OptionKey;		// オプション項目（マイルーム入室イベント時は通信ポイントのタグとして利用）.
        /// <summary>
        /// The source event time divided by 30, so 15 becomes 0.5.
        /// </summary>
        public float m_EvtTime;

        /// <summary>
        /// データのコピーと変換
        /// </summary>
        /// <param name="pbase"></param>
        public override void CopyDat(ActXlsKeyBase pbase)
        {
            base.CopyDat(pbase);

            // The source must be an ActXlsKeyProgramEvent.
            ActXlsKeyProgramEvent p = (ActXlsKeyProgramEvent)pbase;

            this.m_EventID = p.m_EventID;
            this.m_OptionKey = p.m_OptionKey;
            this.m_EvtTime = (float)p.m_EvtTime / 30.0f;

            return;
        }
    }

    //-------------------------------------------------------------------------------------------.
    /// <summary>
    /// オブジェクトの向き命令.
    /// </summary>
    public class CActScriptKeyObjectDir : IRoomScriptData
    {
        //==============================================================.
        // 定数.
        //==============================================================.
        public enum eDirFunc
        {
            /// <summary>
            /// TargetDir is 0, TargetRevDir 1, Left 2 and Right 3.
            /// </summary>
            TargetDir,          // ターゲットへ方向を向ける.
            TargetRevDir,       // ターゲットの逆方向を向ける.
            Left,
            Right,
        }

        //==============================================================.
        // ワーク.
        //==============================================================.
        public eDirFunc m_Func;         // 方向の設定方法.

        /// <summary>
        /// データのコピーと変換
        /// </summary>
        /// <param name="pbase"></param>
        public override void CopyDat(ActXlsKeyBase pbase)
        {
            base.CopyDat(pbase);

            // The source must be an ActXlsKeyObjectDir.
            ActXlsKeyObjectDir p = (ActXlsKeyObjectDir)pbase;

            // Assigned without a cast, so the source field is already an eDirFunc.
            this.m_Func = p.m_Func;

            return;
        }
    }

    //-------------------------------------------------------------------------------------------.
    /// <summary>
    /// エフェクト再生命令.
    /// </summary>
    public class CActScriptKeyEffect : IRoomScriptData
    {
        //==============================================================.
        // ワーク.
        //==============================================================.
        public int m_EffectNo;         // エフェクトのアクセスキー.
        /// <summary>
        /// Vector3 copied by value from the source.
        /// </summary>
        public Vector3 m_OffsetPos;    // エフェクト再生座標オフセット.
        /// <summary>
        /// Copied unchanged; it is not divided by 30 like the time fields.
        /// </summary>
        public float m_Size;            // エフェクトの再生サイズ.

        /// <summary>
        /// データのコピーと変換
        /// </summary>
        /// <param name="pbase"></param>
        public override void CopyDat(ActXlsKeyBase pbase)
        {
            base.CopyDat(pbase);

            // The source must be an ActXlsKeyEffect.
            ActXlsKeyEffect p = (ActXlsKeyEffect)pbase;

            this.m_EffectNo = p.m_EffectNo;
            this.m_OffsetPos = p.m_OffsetPos;
            this.m_Size = p.m_Size;

            return;
        }
    }

    //-------------------------------------------------------------------------------------------.
    /// <summary>
    /// ベース部分移動命令.
    /// </summary>
    public class CActScriptKeyBaseTrs : IRoomScriptData
    {
        //==============================================================.
        // ワーク.
        //==============================================================.

        public string m_TargetName;
        /// <summary>
        /// CRC32.Calc of m_TargetName, set in CopyDat.
        /// </summary>
        public uint m_CRCKey;           // 対象のアセットID.
        public Vector3 m_Pos;           // 座標.
        /// <summary>
        /// Copied unchanged, without conversion.
        /// </summary>
        public float m_Rot;             // Y軸回転オフセット.

        /// <summary>
        /// データのコピーと変換
        /// </summary>
        /// <param name="pbase"></param>
        public override void CopyDat(ActXlsKeyBase pbase)
        {
            base.CopyDat(pbase);

            // The source must be an ActXlsKeyBaseTrs.
            ActXlsKeyBaseTrs p = (ActXlsKeyBaseTrs)pbase;

            this.m_TargetName = p.m_TargetName;
            this.m_Pos = p.m_Pos;
            this.m_Rot = p.m_Rot;
            // The hash is taken after the name is copied, so it matches the stored name.
            this.m_CRCKey = CRC32.Calc(this.m_TargetName);

            return;
        }
    }

    //-------------------------------------------------------------------------------------------.
    /// <summary>
    /// ベース部分の座標を演算付きで開始データにリセットする.
    /// </summary>
    public class CActScriptKeyPosAnime : IRoomScriptData
    {
        //==============================================================.
        // ワーク.
        //==============================================================.

        public string m_TargetName;
        public uint m_CRCKey;           // 対象のアセットID.
        public Vector3 m_Pos;           // 座標.
        /// <summary>
        /// Filled from the source's m_Times divided by 30, so it holds a converted time: 30 becomes
        /// 1.0.
        /// </summary>
        public float m_Frame;           // 演算時間.

        /// <summary>
        /// データのコピーと変換
        /// </summary>
        /// <param name="pbase"></param>
        public override void CopyDat(ActXlsKeyBase pbase)
        {
	        base.CopyDat(pbase);


            // The source must be an ActXlsKeyPosAnime.
            ActXlsKeyPosAnime p = (ActXlsKeyPosAnime)pbase;

            this.m_TargetName = p.m_TargetName;
            this.m_Pos = p.m_Pos;
            // The source field is m_Times, not m_Frame; 45 becomes 1.5.
            this.m_Frame = (float)p.m_Times / 30.0f;
            // The hash is taken from the name copied just above.
            this.m_CRCKey = CRC32.Calc(this.m_TargetName);

            return;
        }
    }

    //-------------------------------------------------------------------------------------------.
    /// <summary>
    /// ベース部分の回転を演算付きで開始データに（Y軸回転のみ）.
    /// </summary>
    public class CActScriptKeyRotAnime : IRoomScriptData
    {
        //==============================================================.
        // ワーク.
        //==============================================================.

        public string m_TargetName;
        public uint m_CRCKey;           // 対象のアセットID.
        public float m_Rot;             // Y軸回転.
        /// <summary>
        /// The source's m_Times divided by 30, as in CActScriptKeyPosAnime.
        /// </summary>
        public float m_Frame;           // 演算時間.

        /// <summary>
        /// データのコピーと変換
        /// </summary>
        /// <param name="pbase"></param>
        public override void CopyDat(ActXlsKeyBase pbase)
        {
	        base.CopyDat(pbase);

            // The source must be an ActXlsKeyRotAnime.
            ActXlsKeyRotAnime p = (ActXlsKeyRotAnime)pbase;

            this.m_TargetName = p.m_TargetName;
            // The rotation is copied unchanged; only the time is divided.
            this.m_Rot = p.m_Rot;
            this.m_Frame = (float)p.m_Times / 30.0f;
            // The hash is taken from the stored target name.
            this.m_CRCKey = CRC32.Calc(this.m_TargetName);

            return;
        }
    }

    //-------------------------------------------------------------------------------------------.
    /// <summary>
    /// バインドパワー切り替え命令.
    /// </summary>
    public class CActScriptKeyBindRot : IRoomScriptData
    {
        //==============================================================.
        // ワーク.
        //==============================================================.
        public string m_TargetName;
        /// <summary>
        /// CRC32.Calc of m_TargetName, filled in CopyDat.
        /// </summary>
        public uint m_CRCKey;           // 対象のアセットID.
        public bool m_OnOff;

        /// <summary>
        /// データのコピーと変換
        /// </summary>
        /// <param name="pbase"></param>
        public override void CopyDat(ActXlsKeyBase pbase)
        {
            base.CopyDat(pbase);


            // The source must be an ActXlsKeyBindRot.
            ActXlsKeyBindRot p = (ActXlsKeyBindRot)pbase;

            this.m_TargetName = p.m_TargetName;
            this.m_OnOff = p.m_OnOff;
            // The hash is computed after the name is copied.
            this.m_CRCKey = CRC32.Calc(this.m_TargetName);

            return;
        }
    }

    //-------------------------------------------------------------------------------------------.
    /// <summary>
    /// フレーム切り替え命令.
    /// </summary>
    public class CActScriptKeyFrameChg : IRoomScriptData
    {
        //==============================================================.
        // ワーク.
        //==============================================================.
        public float m_Frame;           // フレーム数.

        /// <summary>
        /// データのコピーと変換
        /// </summary>
        /// <param name="pbase"></param>
        public override void CopyDat(ActXlsKeyBase pbase)
        {
            base.CopyDat(pbase);


            // The source must be an ActXlsKeyFrameChg.
            ActXlsKeyFrameChg p = (ActXlsKeyFrameChg)pbase;

            // 10 becomes about 0.333 and 30 becomes 1.0.
            this.m_Frame = (float)p.m_Frame / 30.0f;

            return;
        }
    }

    //-------------------------------------------------------------------------------------------.
    /// <summary>
    /// キャラ表示非表示命令.
    /// </summary>
    public class CActScriptKeyCharaViewMode : IRoomScriptData
    {
        //==============================================================.
        // ワーク.
        //==============================================================.
        public string m_TargetName;
        public bool m_View;
        /// <summary>
        /// CRC32.Calc of m_TargetName, set in CopyDat.
        /// </summary>
        public uint m_CRCKey;           // 対象のアセットID.

        /// <summary>
        /// データのコピーと変換
        /// </summary>
        /// <param name="pbase"></param>
        public override void CopyDat(ActXlsKeyBase pbase)
        {
            base.CopyDat(pbase);

            // The source must be an ActXlsKeyCharaViewMode.
            ActXlsKeyCharaViewMode p = (ActXlsKeyCharaViewMode)pbase;

            this.m_TargetName = p.m_TargetName;
            this.m_View = p.m_View;
            // The hash is taken from the name copied just above.
            this.m_CRCKey = CRC32.Calc(this.m_TargetName);
            return;
        }
    }

    //-------------------------------------------------------------------------------------------.
    /// <summary>
    /// オブジェクトアニメーション再生.
    /// </summary>
    public class CActScriptKeyObjPlayAnim : IRoomScriptData
    {
        //==============================================================.
        // ワーク.
        //==============================================================.
        public int m_PlayAnimNo;
        public int m_AnimeKey;
        /// <summary>
        /// Taken from the source field m_AnmName.
        /// </summary>
        public string m_AnimeName;      // アニメーションネーム.
        /// <summary>
        /// Chosen from the source's boolean loop flag.
        /// </summary>
        public WrapMode m_Loop;          // アニメーション終端処理.

        /// <summary>
        /// データのコピーと変換
        /// </summary>
        /// <param name="pbase"></param>
        public override void CopyDat(ActXlsKeyBase pbase)
        {
            base.CopyDat(pbase);

            // The source must be an ActXlsKeyObjPlayAnim.
            ActXlsKeyObjPlayAnim p = (ActXlsKeyObjPlayAnim)pbase;

            this.m_PlayAnimNo = p.m_PlayAnimNo;
            this.m_AnimeKey = p.m_AnimeKey;
            this.m_AnimeName = p.m_AnmName;
            // Same mapping as CActScriptKeyPlayAnim: true gives WrapMode.Loop, false gives
            // WrapMode.ClampForever.
            this.m_Loop = (p.m_Loop != false) ? WrapMode.Loop : WrapMode.ClampForever;

            return;
        }
    }

    //-------------------------------------------------------------------------------------------.
    /// <summary>
    /// キャラの表示優先順位.
    /// </summary>
    public class CActScriptKeyCharaCfg : IRoomScriptData
    {
        //==============================================================.
        // ワーク.
        //==============================================================.
        public int m_OffsetLayer;           // レイヤー.
        /// <summary>
        /// Copied unchanged from the source, like m_OffsetLayer.
        /// </summary>
        public float m_OffsetZ;             // Z座標オフセット.

        /// <summary>
        /// データのコピーと変換
        /// </summary>
        /// <param name="pbase"></param>
        public override void CopyDat(ActXlsKeyBase pbase)
        {
            base.CopyDat(pbase);

            // The source must be an ActXlsKeyCharaCfg.
            ActXlsKeyCharaCfg p = (ActXlsKeyCharaCfg)pbase;

            // The layer and Z offset are copied with no scaling.
            this.m_OffsetLayer = p.m_OffsetLayer;
            this.m_OffsetZ = p.m_OffsetZ;
            return;
        }
    }

    //-------------------------------------------------------------------------------------------.
    /// <summary>
    /// CueSE 再生.
    /// </summary>
    public class CActScriptKeyCueSe : IRoomScriptData
    {
        //==============================================================.
        // ワーク.
        //==============================================================.
        public string m_CueName;           // Cue名.
        /// <summary>
        /// Copied unchanged from the source.
        /// </summary>
        public float m_Volume;             // ボリューム.

        /// <summary>
        /// データのコピーと変換
        /// </summary>
        /// <param name="pbase"></param>
        public override void CopyDat(ActXlsKeyBase pbase)
        {
            base.CopyDat(pbase);

            // The source must be an ActXlsKeyCueSe.
            ActXlsKeyCueSe p = (ActXlsKeyCueSe)pbase;

            // The cue name and volume are copied unchanged; no hash is made here.
            this.m_CueName = p.m_CueName;
            this.m_Volume = p.m_Volume;
            return;
        }
    }

    //-------------------------------------------------------------------------------------------.
    /// <summary>
    //  オブジェクトの表示優先順位.
    /// </summary>
    public class CActScriptKeyObjCfg : IRoomScriptData
    {
        //==============================================================.
        // ワーク.
        //==============================================================.
        public int m_OffsetLayer;           // レイヤー.
        public float m_OffsetZ;             // Z座標オフセット.
        public string m_TargetName;
        /// <summary>
        /// CRC32.Calc of the target name, set in CopyDat.
        /// </summary>
        public uint m_CRCKey;               // 対象のアセットID

        /// <summary>
        /// データのコピーと変換
        /// </summary>
        /// <param name="pbase"></param>
        public override void CopyDat(ActXlsKeyBase pbase)
        {
            base.CopyDat(pbase);

            // The source type here is ActXlsKeyObjectCfg. This class is the last table entry, at
            // index 23.
            ActXlsKeyObjectCfg p = (ActXlsKeyObjectCfg)pbase;

            this.m_OffsetLayer = p.m_OffsetLayer;
            this.m_OffsetZ = p.m_OffsetZ;
            this.m_TargetName = p.m_TargetName;
            // Hashes the source's m_TargetName, the same string stored on the line above, so the
            // key matches m_TargetName.
            this.m_CRCKey = CRC32.Calc(p.m_TargetName);
            return;
        }
    }
}
