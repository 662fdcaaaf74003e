/*
 * Loads an ADV script asset and its text database from asset bundles, turns one script entry into
 * a list of commands, and runs those commands one at a time by reflection on a command object.
 * Player should be set before Prepare, because the command object is set up with it. UpdatePrepare
 * is then polled until it returns true. It fetches the text DB first and parses the first script
 * entry as soon as the script asset arrives. While the list is built, the player is told every
 * stand picture, effect, emotion, sprite, background and voice the commands need. After that, Play
 * sets the start index and each DoCommand call runs one command.
 */
namespace Star.ADV
{
	/// <summary>
	/// ADVスクリプト演算.
	/// </summary>
	public class ScriptPlayer
	{
		/// <summary>
		/// One parsed script call: a function name, how many arguments it uses, and the arguments
		/// as typed strings. DoCommand compares ArgType against ArgumentType values.
		/// </summary>
		public class ADVCommand
		{
			public Param param = new Param();

			public class Param
			{
				public string FuncName;
				public int ArgNum;
				/// <summary>
				/// SetCommandList always allocates six entries here. Only the first ArgNum entries
				/// are read when the command runs.
				/// </summary>
				public ArgParam[] argParam;
			}

			public struct ArgParam
			{
				/// <summary>
				/// 引数が何型か.
				/// </summary>
				public int ArgType;

				/// <summary>
				/// 引数の値.
				/// </summary>
				public string value;
			}
		}

		/// <summary>
		/// コマンドリスト.
		/// </summary>
		private System.Collections.Generic.List<ADVCommand> m_CommandList;

		/// <summary>
		/// 今実行中のコマンドIndexNo
		/// </summary>
		private int m_NowCommandIdx;

		/// <summary>
		/// ADV用のコマンド群クラス.
		/// </summary>
		private ADVScriptCommandInherited m_ADVCommandInherited;

		/// <summary>
		/// 全てのコマンドが実行済みかどうか.
		/// </summary>
		private bool m_IsEnd;

		/// <summary>
		/// スクリプトリソースパス.
		/// </summary>
		private string m_ScriptPath;

		/// <summary>
		/// テキストDBのリソースパス.
		/// </summary>
		private string m_TextDBPath;

		/// <summary>
		/// 読み込み完了説.
		/// </summary>
		private bool m_IsDonePrepare;

		/// <summary>
		/// 通信・読み込みエラーフラグ
		/// </summary>
		private bool m_IsError;
		/// <summary>
		/// ローダー.
		/// </summary>
		private ABResourceLoader m_Loader;

		/// <summary>
		/// スクリプトデータ.
		/// </summary>
		private ScriptData m_ScriptDB;
		/// <summary>
		/// スクリプドリソースのハンドル.
		/// </summary>
		private ABResourceObjectHandler m_HndlScript;

		/// <summary>
		/// テキストDB.
		/// </summary>
		private ADVTextDB m_TextDB;
		/// <summary>
		/// テキストDBリソースのハンドル
		/// </summary>
		private ABResourceObjectHandler m_HndlTextDB;

		/// <summary>
		/// ADVプレイヤー.
		/// </summary>
		private ADVPlayer m_Player;

		/// <summary>
		/// 読み込み完了フラグが立っているかどうか.
		/// </summary>
		public bool IsDonePrepare { get { return m_IsDonePrepare; } }

		/// <summary>
		/// 全てのコマンドが終了してるかどうか.
		/// </summary>
		public bool IsEnd { get { return m_IsEnd; } }
		/// <summary>
		/// テキストDB.
		/// </summary>
		/// <returns></returns>
		public ADVTextDB TextDB { get { return m_TextDB; } }
		/// <summary>
		/// ADVプレイヤー.
		/// </summary>

		public ADVPlayer Player { set { m_Player = value; } }

		/// <summary>
		/// 今実行中のコマンドインデックス.
		/// </summary>
		public int NowCommandIdx { get { return m_NowCommandIdx; } }

		/// <summary>
		/// コマンドリスト.
		/// </summary>
		public System.Collections.Generic.List< ADVCommand> CommandList { get { return m_CommandList; } }

		/// <summary>
		/// 通信・読み込みエラーフラグが立っているか?
		/// </summary>
		public bool IsError { get { return m_IsError; } }


		/// <summary>
		/// 事前準備.
		/// </summary>
		/// <param name="scriptName">Script name.</param>
		/// <param name="textDBName">Text DB name.</param>
		public void Prepare( eADVCategory category, string scriptName, string textDBName )
		{
			// One builder is reused for both paths. It is emptied before each one by setting
			// Length to 0.
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			//バンドルパスを作成.
			string baseBundlePath = string.Empty;

			// The category picks the bundle folder and the name prefix. For example, Story with
			// scriptName "001" ends up as "adv/script/story/advscript_story_001.muast". Chara and
			// Cross share a folder and differ only in prefix.
			switch( category )
			{
			case eADVCategory.Story:	// ストーリー.
				baseBundlePath = "adv/script/story/";
				textDBName = "story_" + textDBName;
				scriptName = "story_" + scriptName;
				break;
			case eADVCategory.Event:	// イベント.
				baseBundlePath = "adv/script/event/";
				textDBName = "event_" + textDBName;
				scriptName = "event_" + scriptName;
				break;
			case eADVCategory.Chara:	// キャラストーリー
				baseBundlePath = "adv/script/chara/";
				textDBName = "charaevent_" + textDBName;
				scriptName = "charaevent_" + scriptName;
				break;
			case eADVCategory.Cross:	// クロスストーリー
				baseBundlePath = "adv/script/chara/";
				textDBName = "crossevent_" + textDBName;
				scriptName = "crossevent_" + scriptName;
				break;
			}
			// Paths are rebuilt only for the four listed categories. For any other category,
			// m_ScriptPath and m_TextDBPath keep their previous values, and PrepareWithPath starts
			// no load.
			switch( category )
			{
				case eADVCategory.Story:
				case eADVCategory.Event:
				case eADVCategory.Chara:
				case eADVCategory.Cross:
			// リソースパスを作成.
			sb.Length = 0;
			sb.Append(baseBundlePath);
			sb.Append("advscript_");
			sb.Append(scriptName);
			sb.Append(".muast");
			m_ScriptPath = sb.ToString();
			sb.Length = 0;
			sb.Append(baseBundlePath);
			sb.Append("advscripttext_");
			sb.Append(textDBName);
			sb.Append(".muast");
			m_TextDBPath = sb.ToString();

			break;
			}

			PrepareWithPath( category, m_ScriptPath, m_TextDBPath );
		}

		/// <summary>
		/// Prepare the specified scriptPath and textDBPath.
		/// </summary>
		/// <param name="scriptPath">Script path.</param>
		/// <param name="textDBPath">Text DBP ath.</param>
		private void PrepareWithPath( eADVCategory category, string scriptPath, string textDBPath )
		{
			m_ScriptPath = scriptPath;
			m_TextDBPath = textDBPath;

			// ADV用のコマンド群作成.
			m_ADVCommandInherited = new ADVScriptCommandInherited();
			// A fresh command object is made on every prepare and receives whatever m_Player holds
			// at this moment.
			m_ADVCommandInherited.Setup( m_Player );

			// Cleared so IsDonePrepare reads false until UpdatePrepare has both assets again.
			m_IsDonePrepare = false;

			switch( category )
			{
				case eADVCategory.Story:
				case eADVCategory.Event:
				case eADVCategory.Chara:
				case eADVCategory.Cross:
					// パッケージバンドルのローダー作成.
					m_Loader = new ABResourceLoader(-1);

					// ロード.
					m_HndlScript = this.m_Loader.Load(scriptPath);
					// Both assets come through the same loader, and their handles are polled in
					// UpdatePrepare. Nulling the two databases makes UpdatePrepare pick up the
					// newly loaded assets instead of old ones.
					m_HndlTextDB = this.m_Loader.Load(textDBPath);
					m_TextDB = null;
					m_ScriptDB = null;
					break;
			}
		}

		/// <summary>
		/// Advances the loader once per call. It returns false while a handle is still loading or
		/// when a load fails, and true once both steps are passed. On failure it shows the error
		/// window, drops that handle and sets m_IsError, so callers should check IsError when this
		/// returns false.
		/// </summary>
		public bool UpdatePrepare()
		{
			if (this.m_Loader != null)
			{
				this.m_Loader.Update();
			}

			// テキストDBの取得.
			if (this.m_TextDB == null)
			{
				if (this.m_HndlTextDB != null)
				{
					if (this.m_HndlTextDB.IsDone() == true)
					{
						if (this.m_HndlTextDB.IsError() == false)
						{
							// The asset is taken as the first object of the handle. A null result
							// is only logged, not treated as an error.
							this.m_TextDB = (ADVTextDB)this.m_HndlTextDB.Objs[0];

							if (this.m_TextDB == null)
							{
								UnityEngine.Debug.LogError(" ADVTextDB not found : path=" + m_TextDBPath);
							}
						}
						else
						{
							// 通信エラー
							APIUtility.ShowErrorWindowTitle( null, "通信エラーが発生しました。");
							// ハンドラーを外す
							m_HndlTextDB = null;
							// 通信エラーが発生したことを覚えておく
							m_IsError = true;
							return false;
						}
					}
					else
					{
						return false;
					}
				}
			}

			// スクリプトを取得.
			if (this.m_ScriptDB == null)
			{
				if (this.m_HndlScript != null)
				{
					if (this.m_HndlScript.IsDone() == true)
					{
						if (this.m_HndlScript.IsError() == false)
						{
							// Because this sits inside the m_ScriptDB == null branch, the script
							// is parsed only once per prepare, using its first entry.
							this.m_ScriptDB = (ScriptData)this.m_HndlScript.Objs[0];

							if (this.m_ScriptDB == null)
							{
								UnityEngine.Debug.LogError(" ScriptDB not found : path=" + m_ScriptPath);
							}
							// 読み込んだscriptをパースする.
							ParseScript();
						}
						else
						{
							//通信エラー
							APIUtility.ShowErrorWindowTitle( null, "通信エラーが発生しました。");
							// ハンドラーを外す
							m_HndlScript = null;
							// 通信エラーが発生したことを覚えておく
							m_IsError = true;
							return false;
						}
					}
					else
					{
						return false;
					}
				}
			}

			// 全ての準備できてる.
			m_IsDonePrepare = true;
			return true;
		}

		/// <summary>
		/// scriptをコマンドリストにパースします.
		/// </summary>
		public void ParseScript(int scriptId = -1)
		{
			// With the default -1, the first entry is used. Otherwise entries are searched in
			// order and the first matching ScriptID wins. If nothing matches, a warning is logged
			// and the existing command list is kept.
			int length = this.m_ScriptDB.m_Params.Length;

			int index = -1;

			if (scriptId == -1)
			{
				index = 0;
			}
			else
			{
				for (int i = 0; i < length; ++i)
				{
					if (this.m_ScriptDB.m_Params[i].ScriptID == scriptId)
					{
						index = i;
						break;
					}
				}
			}

			if (index < 0)
			{
				UnityEngine.Debug.LogWarning("scriptID:" + scriptId + " not found ");
				return;
			}

			SetCommandList(this.m_ScriptDB.m_Params[index]);
		}

		/// <summary>
		/// パースした結果をコマンドリストにセットします.
		/// </summary>
		/// <param name="script"></param>
		private void SetCommandList(ScriptData_Param script)
		{
			// The list is replaced, and the player's needed stand-picture, sprite and effect sets
			// are cleared before being refilled from these commands.
			this.m_CommandList = new System.Collections.Generic.List<ADVCommand>();

			m_Player.ClearNeedStandPic();
			m_Player.ClearNeedSprite();
			m_Player.ClearNeedEffect();
		
			// The command index i is passed to AddNeedStandPic, so stand pictures are recorded
			// against the command that needs them.
			for (int i = 0, Num = script.FuncParam.Length; i < Num; ++i)
			{
				ADVCommand adv_command = new ADVCommand();
				ScriptData_FuncParam func_param = script.FuncParam[i];

				adv_command.param.FuncName  = func_param.funcName;
				adv_command.param.ArgNum    = func_param.argNum;

				// Six slots are filled whatever argNum says, copying argType1..6 and m_value1..6
				// in order.
				adv_command.param.argParam = new ADVCommand.ArgParam[ 6 ];

				adv_command.param.argParam[0].ArgType = func_param.argType1;
				adv_command.param.argParam[0].value   = func_param.m_value1;

				adv_command.param.argParam[1].ArgType = func_param.argType2;
				adv_command.param.argParam[1].value   = func_param.m_value2;

				adv_command.param.argParam[2].ArgType = func_param.argType3;
				adv_command.param.argParam[2].value   = func_param.m_value3;

				adv_command.param.argParam[3].ArgType = func_param.argType4;
				adv_command.param.argParam[3].value   = func_param.m_value4;

				adv_command.param.argParam[4].ArgType = func_param.argType5;
				adv_command.param.argParam[4].value   = func_param.m_value5;

				adv_command.param.argParam[5].ArgType = func_param.argType6;
				adv_command.param.argParam[5].value   = func_param.m_value6;

				this.m_CommandList.Add( adv_command );

				// リソース情報の取得.
				if(adv_command.param.FuncName == "PlayVOICE")
				{
					// 1.キャラIDが入る
					m_Player.SoundManager.LoadVOICECharaID(adv_command.param.argParam[0].value);
				}
			
				// For these two calls, every one of the ArgNum arguments is a character/pose name.
				if	(	adv_command.param.FuncName == "CharaShot" 
					|| 	adv_command.param.FuncName == "SetTarget"
				)
				{
					for( int j = 0;j < adv_command.param.ArgNum;j++)
					{
						// 2.キャラ・ポーズ名が入る
						m_Player.AddNeedStandPic(i, adv_command.param.argParam[j].value, null );
					}
				}
				else if( adv_command.param.FuncName == "CharaShotFade" )
				{
					// The last argument is not a name, so ArgNum 3 registers arguments 0 and 1
					// only.
					for( int j = 0;j < adv_command.param.ArgNum - 1;j++)
					{
						// 2.キャラ・ポーズ名が入る
						m_Player.AddNeedStandPic(i, adv_command.param.argParam[j].value, null );
					}

				}
				else if( adv_command.param.FuncName == "CharaIn" || adv_command.param.FuncName == "CharaInFade" )
				{
					m_Player.AddNeedStandPic(i, adv_command.param.argParam[0].value, null );
				}
				else if( adv_command.param.FuncName == "CharaPose" )
				{
					// The first argument is the character and the second is the pose.
					m_Player.AddNeedStandPic(i, adv_command.param.argParam[0].value, adv_command.param.argParam[1].value );
				}
				else if	(
						adv_command.param.FuncName == "Effect" 
					||  adv_command.param.FuncName == "EffectChara" 
					||  adv_command.param.FuncName == "EffectScreen"
					||  adv_command.param.FuncName == "EffectLoop"
					||  adv_command.param.FuncName == "EffectCharaLoop"
					||  adv_command.param.FuncName == "EffectScreenLoop"
						)
				{
					// 3.エフェクト名が入る
					m_Player.AddNeedEffect(adv_command.param.argParam[0].value);
				}
				else if	(
							adv_command.param.FuncName == "EffectLoopTarget"
						||  adv_command.param.FuncName == "EffectCharaLoopTarget"
						||  adv_command.param.FuncName == "EffectScreenLoopTarget"
						)
				{
					// 4.エフェクト名が入る
					m_Player.AddNeedEffect(adv_command.param.argParam[0].value);
					// 5.ターゲットが入る
					m_Player.AddNeedEffect(adv_command.param.argParam[1].value);
				}
				else if	(
						  adv_command.param.FuncName == "PresetEffectLoop"
						)
				{
					// All three of the first arguments are registered as needed effects.
					m_Player.AddNeedEffect(adv_command.param.argParam[0].value);
					m_Player.AddNeedEffect(adv_command.param.argParam[1].value);
					m_Player.AddNeedEffect(adv_command.param.argParam[2].value);
				}
				else if	(adv_command.param.FuncName == "CharaEmotion")
				{
					// The emotion is read from the second argument, not the first.
					m_Player.AddNeedEmo(adv_command.param.argParam[1].value);
				}
				else if	(adv_command.param.FuncName == "SpriteVisible")
				{
					// CG.
					m_Player.AddNeedSprite(adv_command.param.argParam[1].value, int.Parse(adv_command.param.argParam[0].value), null);
				}
				else if	(adv_command.param.FuncName == "BGVisible" )
				{
					// 背景.
					m_Player.BackGroundManager.Load( adv_command.param.argParam[1].value );
				}
				else if	(adv_command.param.FuncName == "CharaTalk" || adv_command.param.FuncName == "AddNovelText")
				{
					// Only CharaTalk carries an emotion in its third argument, and it is read only
					// when ArgNum is at least 3.
					if (adv_command.param.FuncName == "CharaTalk" )
					{
						if( adv_command.param.ArgNum >= 3 )
						{
							// 3.で<emo=EMO_***,XXXX>の3個目.
							m_Player.AddNeedEmo(adv_command.param.argParam[2].value);
						}
					}

					// ボイスIDが入っているならキャラID取得して、ボイスキャラを差し替える.
					string id = m_TextDB.m_Params[int.Parse( adv_command.param.argParam[0].value )].m_voiceLabel;
					// The first argument is a text ID indexing m_TextDB.m_Params. When that line
					// has a voice label other than empty or "-1", the talker's chara ID is looked
					// up and its voices are loaded.
					if( string.IsNullOrEmpty( id ) == false && id != "-1" )
					{
						string charaid = m_Player.GetTalkerADVCharaID(uint.Parse(adv_command.param.argParam[0].value));

						m_Player.SoundManager.LoadVOICECharaID(charaid);
					}

					// 一行毎に入っているTag情報を解析する.
					string text = m_TextDB.m_Params[int.Parse( adv_command.param.argParam[0].value )].m_text;
					// Scans the line's text for tags. Each pass looks at the first '<' and either
					// handles one recognised tag or drops one character and tries again, so the
					// loop ends when no '<' remains.
					while (text.Length > 0)
					{
						// Tag commands are read from the player by index, with 0..count-1 cast to
						// ADVParser.EventType.
						int commandsCount = m_Player.GetCommandsCount();

						int firstIndex = text.IndexOf("<");
						string result = null;

						if (firstIndex < 0)
						{
							break;
						}

						for (int j = 0; j < commandsCount; ++j)
						{
							// A tag is accepted only if the text's first occurrence of "<" plus
							// this name lies at firstIndex and the name is the emo, pose or voice
							// tag. Setting j to commandsCount then stops the search.
							result = m_Player.GetTagCommand((ADVParser.EventType)(j));
							if (firstIndex != text.IndexOf("<" + result))
							{
								result = null;
							}
							else if
								(
									result == m_Player.GetTagCommand(ADVParser.EventType.event_emo) ||
									result == m_Player.GetTagCommand(ADVParser.EventType.event_pose) ||
									result == m_Player.GetTagCommand(ADVParser.EventType.event_voice) ||
									result == m_Player.GetTagCommand(ADVParser.EventType.event_pose)
								)
							{
								// 探すのを終了する.
								j = commandsCount;
							}
							else
							{
								result = null;
							}
						}

						// No accepted tag starts at this '<', so one character is dropped and the
						// scan repeats.
						if (result == null)
						{ // 特殊メソッドを含んでいないなら1文字進める.
							text = text.Substring(1);
							continue;
						}

						// range is the position just past the first '>' after the '<'.
						int range = text.IndexOf(">", firstIndex) + 1;

						// こっから <k=xxx,yyy>を解析してる.
						string tagElem = text.Substring(firstIndex, range - firstIndex);
						// The key is taken between '=' and the first ',', and the param between
						// that ',' and '>'. For "<t=A,B>", '=' is at 2 and ',' at 4, so key is
						// "A". Then index is 5 and '>' is at 6, so param is "B".
						int index = tagElem.IndexOf("=") + 1;
						int endIndex = tagElem.IndexOf(",");
						string key = tagElem.Substring(index, endIndex - index);

						index = endIndex + 1;
						endIndex = tagElem.IndexOf(">");
						string param = tagElem.Substring(index, endIndex - index);
						//ここまで.
					
						if (result == m_Player.GetTagCommand(ADVParser.EventType.event_emo))
						{
							// Emotion tags register param, pose tags register key as the character
							// with param as the pose, and voice tags load voices for key.
							m_Player.AddNeedEmo(param);
						}
						else if (result == m_Player.GetTagCommand(ADVParser.EventType.event_pose))
						{
							m_Player.AddNeedStandPic(i, key, param );
						}
						else if (result == m_Player.GetTagCommand(ADVParser.EventType.event_voice))
						{
							m_Player.SoundManager.LoadVOICECharaID(key);
						}
						else if (result == m_Player.GetTagCommand(ADVParser.EventType.event_pose))
						{
							m_Player.AddNeedStandPic(i, key, param );
						}
						// Scanning resumes right after the tag's '>'.
						text = text.Substring(range);
					}
				}
			}

			// 現在読み込まれているものの中から、コマンドリストに不要なものを削除する.
			m_Player.DestroyAllNotNeedStandPics();
			// Items no longer needed are released first and unused assets are unloaded, before the
			// needed items are created and loaded. This keeps the new loads from being unloaded
			// straight away.
			m_Player.UnloadAllNotNeedEffect();
			m_Player.UnLoadAllNotNeedSprite();

			// 最後にアンロード.
			SingletonMonoBehaviour<GameSystem>.Inst.RequesetUnloadUnusedAssets(true);

			// 立ち絵生成.
			m_Player.CreateAllNeedStandPics();

			m_Player.LoadRecentNeedStandPics();
			m_Player.LoadAllNeedEffect();
			m_Player.LoadAllNeedSprite();
		}

		/// <summary>
		/// 破棄.
		/// </summary>
		public void Destroy()
		{
 			// Starts unloading everything this loader holds. UpdateDestroy reports when that
 			// unloading has finished.
 			m_Loader.UnloadAll(false);
		}

		/// <summary>
		/// Destroy.
		/// </summary>
		public bool UpdateDestroy()
		{
			// With no loader there is nothing to unload, so this reports done.
			if (this.m_Loader != null )
			{
				if(this.m_Loader.IsCompleteUnloadAll() == false)
				{
					this.m_Loader.Update();

					// アンロードが完了したか?
					return this.m_Loader.IsCompleteUnloadAll();
				}
				else
				{
					// すでにアンロード済み.
					return true;
				}
			}
			return true;
		}

		/// <summary>
		/// スクリプトを再生.
		/// </summary>
		/// <param name="startCommandIdx"></param>
		public void Play(int startCommandIdx = 0)
		{
			// Only sets the cursor and clears the end flag. Commands run through DoCommand calls.
			m_NowCommandIdx = startCommandIdx;
			m_IsEnd = false;
		}

		/// <summary>
		/// コマンド実行.
		/// </summary>
		public void DoCommand()
		{
			// Past the end of the list, this does nothing.
			if (m_NowCommandIdx >= m_CommandList.Count)
			{
				return;
			}

			// コマンドIndexを回す.
			ADVCommand command = m_CommandList[m_NowCommandIdx];
			// The cursor moves before the command runs, so IsEnd turns true as soon as the last
			// command is taken, ahead of its execution.
			++m_NowCommandIdx;

			// 全てのコマンドを実行し終わったか?
			if (m_NowCommandIdx >= m_CommandList.Count)
			{
				m_IsEnd = true;
			}

			// コマンド実行.
			int argNum = command.param.ArgNum;

			// With no arguments, the public method with this name and an empty parameter list is
			// looked up. A missing method is skipped without notice.
			if (argNum == 0)
			{
				System.Reflection.MethodInfo _method =
					m_ADVCommandInherited.GetType().GetMethod(command.param.FuncName, new System.Type[] { });

				if (_method != null)
				{
					_method.Invoke(m_ADVCommandInherited, null);
				}
			}
			else
			{
				// Builds matching arrays of parameter types and values, so the exact overload can
				// be found by its signature.
				object[] args = new object[argNum];
				System.Type[] type = new System.Type[argNum];

				for (int i = 0; i < argNum; ++i)
				{
					object convertedType = null;

					// Numeric types are parsed from the string with System.Convert, which throws
					// on text that is not a valid number for that type. Character, string and
					// boolean arguments are all passed as strings.
					switch (command.param.argParam[i].ArgType)
					{
						case (int)ArgumentType.SBYTE:
							type[i] = typeof(sbyte);
							convertedType = System.Convert.ToSByte(command.param.argParam[i].value);
							System.Convert.ChangeType(convertedType, typeof(sbyte));
							break;
						case (int)ArgumentType.SHORT:
							type[i] = typeof(short);
							convertedType = System.Convert.ToInt16(command.param.argParam[i].value);
							System.Convert.ChangeType(convertedType, typeof(short));
							break;
						case (int)ArgumentType.INT:
							type[i] = typeof(int);
							convertedType = System.Convert.ToInt32(command.param.argParam[i].value);
							System.Convert.ChangeType(convertedType, typeof(int));
							break;
						case (int)ArgumentType.LONG:
							type[i] = typeof(long);
							convertedType = System.Convert.ToInt64(command.param.argParam[i].value);
							System.Convert.ChangeType(convertedType, typeof(long));
							break;
						case (int)ArgumentType.BYTE:
							type[i] = typeof(byte);
							convertedType = System.Convert.ToByte(command.param.argParam[i].value);
							System.Convert.ChangeType(convertedType, typeof(byte));
							break;
						case (int)ArgumentType.USHORT:
							type[i] = typeof(ushort);
							convertedType = System.Convert.ToUInt16(command.param.argParam[i].value);
							System.Convert.ChangeType(convertedType, typeof(ushort));
							break;
						case (int)ArgumentType.UINT:
							type[i] = typeof(uint);
							convertedType = System.Convert.ToUInt32(command.param.argParam[i].value);
							System.Convert.ChangeType(convertedType, typeof(uint));
							break;
						case (int)ArgumentType.ULONG:
							type[i] = typeof(ulong);
							convertedType = System.Convert.ToUInt64(command.param.argParam[i].value);
							System.Convert.ChangeType(convertedType, typeof(ulong));
							break;
						case (int)ArgumentType.FLOAT:
							type[i] = typeof(float);
							convertedType = System.Convert.ToSingle(command.param.argParam[i].value);
							System.Convert.ChangeType(convertedType, typeof(float));
							break;
						case (int)ArgumentType.DOUBLE:
							type[i] = typeof(double);
							convertedType = System.Convert.ToDouble(command.param.argParam[i].value);
							System.Convert.ChangeType(convertedType, typeof(double));
							break;
						case (int)ArgumentType.CHARACTER:
						case (int)ArgumentType.STRING:
						case (int)ArgumentType.BOOLEAN:
							type[i] = typeof(string);
							convertedType = command.param.argParam[i].value;
							break;
						// An ArgType not listed here leaves both the type entry and the value
						// null.
						default:
							break;
					}

					args[i] = convertedType;
				}

				// Only a public method with exactly these parameter types matches. If the name or
				// signature differs, the command is silently skipped.
				System.Reflection.MethodInfo method = m_ADVCommandInherited.GetType().GetMethod(command.param.FuncName, type);

				if (method != null)
				{
					method.Invoke(m_ADVCommandInherited, args);
				}
			}
		}

		/// <summary>
		/// 指定したスクリプトに飛ぶ.
		/// </summary>
		/// <param name="scriptId"></param>
		public void Goto(int scriptId)
		{
			// Rebuilds the command list and resource needs for the given entry. The cursor is left
			// as is, so Play sets where playback resumes.
			ParseScript(scriptId);
		}

		/// <summary>
		/// スキップが入る可能性のあるテキストIDのリストを取得.
		/// </summary>
		/// <returns></returns>
		public System.Collections.Generic.List<int> GetSkipLogTextList()
		{
			// Covers every script entry in the asset, not just the one parsed. The first argument
			// of each CharaTalk or AddNovelText is parsed as a text ID, and duplicates are kept in
			// the order found.
			System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();

			list.Clear();

			for (int i = 0; i < m_ScriptDB.m_Params.Length; ++i)
			{
				ScriptData_Param script = m_ScriptDB.m_Params[i];

				for (int j = 0, Num = script.FuncParam.Length; j < Num; ++j)
				{
					ScriptData_FuncParam func_param = script.FuncParam[j];

					if (func_param.funcName == "CharaTalk" || func_param.funcName == "AddNovelText")
					{
						int textID = int.Parse(func_param.m_value1);
						list.Add(textID);
					}
				}
			}

			return list;
		}
	}
}
