/*
 * Defines the keys of a room action script and how they are stored in binary. Every key carries a
 * command type and a time in frames, and each command has a subclass with its own fields.
 * ActXlsKeyTag holds a named list of keys. WriteIO writes the key count, then for each key its
 * type code followed by that key's SerializeCode output. ReadIO reads the count, passes each type
 * code to CreateKey to build the matching subclass, then lets SerializeCode fill it, so the field
 * order inside each SerializeCode is the binary layout.
 */
namespace Star {
    public class ActXlsKeyBase {

        /// <summary>
        /// CreateKey sets this from the type code read ahead of the key, and SerializeCode stores
        /// it again through pio.Enum, so each key's command appears twice in the stream.
        /// </summary>
        public eRoomScriptCommand m_Type;
        public int m_Time;    //フレーム単位


        public ActXlsKeyBase() {
        }

        /// <summary>
        /// バイナリデータをシリアライズする
        /// </summary>
        /// <param name="pio"></param>
        public virtual void SerializeCode( BinaryIO pio ) {
            // WriteIO and ReadIO both call this same method, so it has to work for writing and for
            // reading. Each override calls the base first and must keep its fields in one fixed
            // order for both directions.
            m_Type = (eRoomScriptCommand)pio.Enum( m_Type, typeof(eRoomScriptCommand) );
            pio.Int(ref m_Time);
        }
        /// <summary>
        /// Builds an empty key of the subclass that matches a type code; the fields are filled
        /// later by SerializeCode. A code that has no case here keeps the default type,
        /// ActXlsKeyWait.
        /// </summary>
        static public ActXlsKeyBase CreateKey( int ftype )
        {
			ActXlsKeyBase pKey = null;
			System.Type ptype = typeof( ActXlsKeyWait );

			switch( (eRoomScriptCommand)ftype) {
				case eRoomScriptCommand.AnimePlay:
					ptype = typeof( ActXlsKeyPlayAnim );
					break;
				case eRoomScriptCommand.Wait:
					ptype = typeof( ActXlsKeyWait );
					break;
				case eRoomScriptCommand.AnimeWait:
					ptype = typeof( ActXlsKeyAnimeWait );
					break;
				case eRoomScriptCommand.Bind:
					ptype = typeof( ActXlsKeyBind );
					break;
				case eRoomScriptCommand.NonBind:
					ptype = typeof( ActXlsKeyLinkCut );
					break;
				case eRoomScriptCommand.ViewMode:
					ptype = typeof( ActXlsKeyViewMode );
					break;
				case eRoomScriptCommand.Move:
					ptype = typeof( ActXlsKeyMove );
					break;
				case eRoomScriptCommand.PopupMsg:
					ptype = typeof( ActXlsKeyPopUp );
					break;
				case eRoomScriptCommand.SePlay:
					ptype = typeof( ActXlsKeySE );
					break;
				case eRoomScriptCommand.Jump:
					ptype = typeof( ActXlsKeyJump );
					break;
				// No type is chosen here, so a FaceAnime code is built as an ActXlsKeyWait whose
				// m_Type is FaceAnime.
				case eRoomScriptCommand.FaceAnime:
					break;
				case eRoomScriptCommand.ProgramEvent:
					ptype = typeof( ActXlsKeyProgramEvent );
					break;
				case eRoomScriptCommand.ObjectDir:
					ptype = typeof(ActXlsKeyObjectDir);
					break;
				case eRoomScriptCommand.Effect:
					ptype = typeof(ActXlsKeyEffect);
					break;
				case eRoomScriptCommand.BaseTrs:
					ptype = typeof(ActXlsKeyBaseTrs);
					break;
				case eRoomScriptCommand.PosAnime:
					ptype = typeof(ActXlsKeyPosAnime);
					break;
				case eRoomScriptCommand.RotAnime:
					ptype = typeof(ActXlsKeyRotAnime);
					break;
				case eRoomScriptCommand.BindRot:
					ptype = typeof(ActXlsKeyBindRot);
					break;
				case eRoomScriptCommand.FrameChange:
					ptype = typeof(ActXlsKeyFrameChg);
					break;
				case eRoomScriptCommand.CharaViewMode:
					ptype = typeof(ActXlsKeyCharaViewMode);
					break;
				case eRoomScriptCommand.ObjAnime:
					ptype = typeof(ActXlsKeyObjPlayAnim);
				break;
				case eRoomScriptCommand.CharaCfg:
					ptype = typeof(ActXlsKeyCharaCfg);
					break;
				case eRoomScriptCommand.CueSe:
					ptype = typeof(ActXlsKeyCueSe);
					break;
				case eRoomScriptCommand.ObjCfg:
					ptype = typeof(ActXlsKeyObjectCfg);
					break;
			}

            // Activator.CreateInstance needs the public parameterless constructor that every
            // subclass declares.
            pKey = (ActXlsKeyBase)System.Activator.CreateInstance( ptype );
            // The requested code is stored even when the wait subclass was used as a fallback, so
            // the command is kept when the key is written again.
            pKey.m_Type = (eRoomScriptCommand)ftype;
            return pKey;
        }
    }

    public class ActXlsKeyPlayAnim : ActXlsKeyBase {
        public int m_PlayAnimNo;
        public int m_SequenceNo;
        public bool m_Loop;

        public int m_AnmType;

        public ActXlsKeyPlayAnim()
        {
        }
        /// <summary>
        /// The overrides below all follow this pattern: the base fields first, then the subclass's
        /// own fields in a fixed order. Reordering these lines changes the layout and breaks data
        /// written with the old order.
        /// </summary>
        public override void SerializeCode( BinaryIO pio ) {
            base.SerializeCode(pio);
            pio.Int(ref m_PlayAnimNo);
            pio.Int(ref m_SequenceNo);
            pio.Bool(ref m_Loop);
			pio.Int( ref m_AnmType );
        }
    }

    public class ActXlsKeyWait : ActXlsKeyBase {
        public int m_DummyNo;
        public Star.CActScriptKeyWait.eWait m_WaitType;

        public ActXlsKeyWait()
        {
        }
        public override void SerializeCode( BinaryIO pio ) {
            base.SerializeCode(pio);
            pio.Int(ref m_DummyNo);
            // The int m_DummyNo still takes its slot in the stream before the wait kind, which
            // goes through pio.Enum like the base type does.
            m_WaitType = (Star.CActScriptKeyWait.eWait)pio.Enum( m_WaitType, typeof(Star.CActScriptKeyWait.eWait) );
        }
    }

    /// <summary>
    /// アニメ終了を待つ
    /// </summary>
    public class ActXlsKeyAnimeWait : ActXlsKeyBase {
        /// <summary>
        /// A float, while the base's m_Time is an int count of frames.
        /// </summary>
        public float m_OffsetTime;
        public ActXlsKeyAnimeWait()
        {
        }
        public override void SerializeCode( BinaryIO pio ) {
            base.SerializeCode(pio);
            pio.Float(ref m_OffsetTime);
        }
    }

	public class ActXlsKeyBind : ActXlsKeyBase
	{
		public string m_BindHrcName;
		public string m_TargetName;
		public Star.CActScriptKeyBind.eNameAttach m_Attach;
		public int m_LinkTime;
		public Star.CActScriptKeyBind.eCalc m_CalcType;

		public ActXlsKeyBind()
		{
		}
		public override void SerializeCode( BinaryIO pio )
		{
			base.SerializeCode( pio );
			pio.String( ref m_BindHrcName );
			pio.String( ref m_TargetName );
			// The stream order differs from the order of the declarations: the link time comes
			// before the attach and calc enums.
			pio.Int( ref m_LinkTime );
			m_Attach = (CActScriptKeyBind.eNameAttach)pio.Enum( m_Attach, typeof(CActScriptKeyBind.eNameAttach) );
			m_CalcType = (CActScriptKeyBind.eCalc)pio.Enum( m_CalcType, typeof(CActScriptKeyBind.eCalc) );
		}

	}

	public class ActXlsKeyLinkCut : ActXlsKeyBase
	{
		public string m_BindHrcName;
		public int m_LinkTime;
		public ActXlsKeyLinkCut()
		{
		}
		public override void SerializeCode( BinaryIO pio )
		{
			base.SerializeCode( pio );
			pio.String( ref m_BindHrcName );
			pio.Int( ref m_LinkTime );
		}

	}

	public class ActXlsKeyViewMode : ActXlsKeyBase {
		public string m_TargetName;
		public bool m_View;
		public int m_EntryTagID;

		public ActXlsKeyViewMode()
		{
		}
		public override void SerializeCode( BinaryIO pio ) {
			base.SerializeCode(pio);
			pio.String( ref m_TargetName );
			pio.Bool(ref m_View);
			pio.Int( ref m_EntryTagID );
		}
	}

	/// <summary>
	/// 移動系
	/// </summary>
	public class ActXlsKeyMove : ActXlsKeyBase {
		public CActScriptKeyMove.eMoveType m_Func;
		public float m_Speed;
		public int m_MoveTime;
		public UnityEngine.Vector3 m_Offset;

		public ActXlsKeyMove()
		{
		}
		public override void SerializeCode( BinaryIO pio ) {
			base.SerializeCode(pio);
			// Stored as time, speed, offset x, y, z and then move type, which is not the order of
			// the declarations.
			pio.Int(ref m_MoveTime);
			pio.Float(ref m_Speed);
			pio.Float(ref m_Offset.x);
			pio.Float(ref m_Offset.y);
			pio.Float(ref m_Offset.z);
			// The enum goes through a temporary because pio.Int takes a ref int. Casting the
			// number back keeps any value in the enum field, even one with no named member.
			int iD = (int)m_Func;
			pio.Int( ref iD );
			this.m_Func = (CActScriptKeyMove.eMoveType)iD;
		}
	}


	//吹き出し表示
	public class ActXlsKeyPopUp : ActXlsKeyBase
	{
		public int m_PopUpID;
		public int m_PopUpTime;
		public ActXlsKeyPopUp()
		{
		}
		public override void SerializeCode( BinaryIO pio )
		{
			base.SerializeCode( pio );
			pio.Int( ref m_PopUpID );
			pio.Int( ref m_PopUpTime );
		}

	};


	public class ActXlsKeySE : ActXlsKeyBase
	{
		public int m_SE;
		public ActXlsKeySE()
		{
		}
		public override void SerializeCode( BinaryIO pio )
		{
			base.SerializeCode( pio );
			pio.Int( ref m_SE );
		}
	};

	public class ActXlsKeyJump : ActXlsKeyBase
	{
		public int m_Randam;
		public int m_Offset;

		public bool m_FrameReset;

		public ActXlsKeyJump()
		{

		}
		public override void SerializeCode( BinaryIO pio )
		{
			base.SerializeCode( pio );
			pio.Int( ref m_Randam );
			pio.Int( ref m_Offset );

			pio.Bool(ref m_FrameReset);
		}

	};
	public class ActXlsKeyProgramEvent : ActXlsKeyBase
	{
		public int m_EventID;
		public int m_OptionKey;
		public int m_EvtTime;

		public ActXlsKeyProgramEvent()
		{
		}
		public override void SerializeCode( BinaryIO pio )
		{
			base.SerializeCode( pio );
			pio.Int( ref m_EventID );
			pio.Int( ref m_OptionKey );
			pio.Int( ref m_EvtTime );
		}
	}
	//方向
	public class ActXlsKeyObjectDir : ActXlsKeyBase
	{
		public Star.CActScriptKeyObjectDir.eDirFunc m_Func;

		public ActXlsKeyObjectDir()
		{
		}
		public override void SerializeCode( BinaryIO pio )
		{
			base.SerializeCode( pio );
			// The same int round trip as in ActXlsKeyMove, used here for the direction function.
			int iD = (int)m_Func;
			pio.Int( ref iD );
			m_Func = (Star.CActScriptKeyObjectDir.eDirFunc)iD;
		}

	}
	//エフェクトの再生
	public class ActXlsKeyEffect : ActXlsKeyBase
	{
		public int m_EffectNo;  //セットするエフェクト
		public UnityEngine.Vector3 m_OffsetPos;
		public float m_Size;

		public ActXlsKeyEffect()
		{
		}
		public override void SerializeCode( BinaryIO pio )
		{
			base.SerializeCode( pio );
			pio.Int( ref m_EffectNo );
			// A Vector3 is stored as three separate floats, x, y and z. Its components can be
			// passed by ref because m_OffsetPos is a field and not a property.
			pio.Float( ref m_OffsetPos.x );
			pio.Float( ref m_OffsetPos.y );
			pio.Float( ref m_OffsetPos.z );
			pio.Float( ref m_Size );
		}

	}

	public class ActXlsKeyBaseTrs : ActXlsKeyBase
	{
		public string m_TargetName;
		public UnityEngine.Vector3 m_Pos;
		public float m_Rot;

		public ActXlsKeyBaseTrs()
		{
		}

		public override void SerializeCode( BinaryIO pio )
		{
			base.SerializeCode( pio );
			// The target name comes before the position and the single rotation float.
			pio.String( ref m_TargetName );
			pio.Float( ref m_Pos.x );
			pio.Float( ref m_Pos.y );
			pio.Float( ref m_Pos.z );
			pio.Float( ref m_Rot );
		}

	}

	public class ActXlsKeyPosAnime : ActXlsKeyBase
	{
		public string m_TargetName;
		public int m_Times;
		public UnityEngine.Vector3 m_Pos;

		public ActXlsKeyPosAnime()
		{
		}
		public override void SerializeCode( BinaryIO pio )
		{
			base.SerializeCode( pio );
			pio.String( ref m_TargetName );
			// The count comes between the name and the position, the same as in ActXlsKeyRotAnime.
			pio.Int( ref m_Times );
			pio.Float( ref m_Pos.x );
			pio.Float( ref m_Pos.y );
			pio.Float( ref m_Pos.z );
		}
	}

	public class ActXlsKeyRotAnime : ActXlsKeyBase
	{
		public string m_TargetName;
		public int m_Times;
		public float m_Rot;

		public ActXlsKeyRotAnime()
		{
		}
		public override void SerializeCode( BinaryIO pio )
		{
			base.SerializeCode( pio );
			pio.String( ref m_TargetName );
			pio.Int( ref m_Times );
			pio.Float( ref m_Rot );
		}
	}


	public class ActXlsKeyBindRot : ActXlsKeyBase
	{
		public string m_TargetName;
		public bool m_OnOff;

		public ActXlsKeyBindRot()
		{
		}
		public override void SerializeCode( BinaryIO pio )
		{
			base.SerializeCode( pio );
			pio.String( ref m_TargetName );
			pio.Bool( ref m_OnOff );
		}
	}

	public class ActXlsKeyFrameChg : ActXlsKeyBase
	{
		public int m_Frame;

		public ActXlsKeyFrameChg()
		{
		}
		public override void SerializeCode( BinaryIO pio )
		{
			base.SerializeCode( pio );
			pio.Int( ref m_Frame );
		}
	}

	//対象キャラを見せる操作
	public class ActXlsKeyCharaViewMode : ActXlsKeyBase {
		public string m_TargetName;
		public bool m_View;
		public int m_EntryTagID;

		public ActXlsKeyCharaViewMode()
		{
		}
		/// <summary>
		/// Same layout as ActXlsKeyViewMode; CreateKey picks this class for CharaViewMode codes.
		/// </summary>
		public override void SerializeCode( BinaryIO pio ) {
			base.SerializeCode(pio);
			pio.String( ref m_TargetName );
			pio.Bool(ref m_View);
			pio.Int( ref m_EntryTagID );
		}
	}

	public class ActXlsKeyObjPlayAnim : ActXlsKeyBase
	{
		public int m_PlayAnimNo;
		public int m_AnimeKey;
		public bool m_Loop;
		public string m_AnmName;

		public ActXlsKeyObjPlayAnim()
		{
		}
		public override void SerializeCode( BinaryIO pio )
		{
			base.SerializeCode( pio );
			pio.Int( ref m_PlayAnimNo );
			pio.Int( ref m_AnimeKey );
			pio.Bool( ref m_Loop );
			// Unlike ActXlsKeyPlayAnim, the last field is a string name and not an int.
			pio.String( ref m_AnmName );
		}
	}

	//キャラの表面描画設定
	public class ActXlsKeyCharaCfg : ActXlsKeyBase
	{
		public int m_OffsetLayer;
		public float m_OffsetZ;
		public ActXlsKeyCharaCfg()
		{
		
		}
		public override void SerializeCode( BinaryIO pio )
		{
			base.SerializeCode( pio );
			pio.Int(ref m_OffsetLayer);
			pio.Float(ref m_OffsetZ);
		}
	}

	public class ActXlsKeyCueSe : ActXlsKeyBase
	{
		public string m_CueName;
		public float m_Volume;

		public ActXlsKeyCueSe()
		{
		}

		public override void SerializeCode( BinaryIO pio )
		{
			base.SerializeCode( pio );
			pio.String(ref m_CueName);
			pio.Float(ref m_Volume);
		}

	}

	public class ActXlsKeyObjectCfg : ActXlsKeyBase
	{
		public int m_OffsetLayer;
		public float m_OffsetZ;
		public string m_TargetName;	//場合によって使用

		public ActXlsKeyObjectCfg()
		{

		}
		public override void SerializeCode( BinaryIO pio )
		{
			base.SerializeCode( pio );
			pio.Int( ref m_OffsetLayer );
			pio.Float( ref m_OffsetZ );
			// The target name is read and written in every case, even for keys that do not use it.
			pio.String( ref m_TargetName );
		}
	}

	/// <summary>
	/// Holds one named list of keys together with two ints, m_AccessKey and m_LinkKey, which are
	/// stored but not used in this code.
	/// </summary>
	public class ActXlsKeyTag {
        public string m_KeyName;

		public int m_AccessKey;
		public int m_LinkKey;
		public ActXlsKeyBase[] m_List;

        public ActXlsKeyTag()
        {
        }
        public void WriteIO(BinaryIO pio)
        {
            // ReadIO reads these three header fields in the same order.
            pio.String(ref m_KeyName);
			pio.Int(ref m_AccessKey);
			pio.Int(ref m_LinkKey);

            int lp;

            // A null list is written as zero entries.
            int listSize = 0;
            if (m_List != null)
			{
                listSize = m_List.Length;
            }
            pio.Int(ref listSize);
            // After the count has been written, listSize is reused to carry each key's type code.
            // The code goes in front of the key so that ReadIO can choose the class before it
            // reads the fields.
            for (lp = 0; m_List != null && lp < m_List.Length;lp++ )
			{
                listSize = (int)m_List[lp].m_Type;
                pio.Int(ref listSize);
                m_List[lp].SerializeCode(pio);
            }
        }

        public void ReadIO(BinaryIO pio)
        {
            pio.String(ref m_KeyName);
			pio.Int(ref m_AccessKey);
			pio.Int(ref m_LinkKey);

            int lp;
            int listSize = 0;
            pio.Int(ref listSize);
			// A count of zero creates no array, so m_List keeps whatever it held before the read,
			// which is null on a new tag.
			if (listSize != 0)
			{
                m_List = new ActXlsKeyBase[listSize];
                for (lp = 0; lp < m_List.Length;lp++ )
				{
                    // Each entry starts with its type code, read here into listSize. The loop
                    // bound is m_List.Length, so overwriting listSize does not change how many
                    // entries are read.
                    pio.Int(ref listSize);
                    m_List[lp] = ActXlsKeyBase.CreateKey(listSize);
                    m_List[lp].SerializeCode(pio);
                }
            }
        }
    };
}
