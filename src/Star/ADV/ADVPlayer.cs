/*
 * Runs one ADV scenario as a per-frame state machine: it waits for GameSystem, loads the ADV
 * database, sets up the managers and the script, then executes commands until the end or a skip.
 * Commands call back into the public Talk, Wait, Fade, shake and resource methods, which set the
 * flags that UpdatePlay checks before running the next command. Afterwards it registers the
 * scenario as seen if needed, reports success for an ADV-only quest, tears down the script and
 * database, and picks the next scene. When the player is not a root object, Start leaves the step
 * at None, so only outside calls do anything.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Star.UI.ADV;

namespace Star.ADV
{
	/// <summary>
	/// ADVシーンのメイン. GlobalParam.AdvID のスクリプトを読み込んで1コマンドずつ実行し,
	/// 会話はタップで送る. 終わるかスキップで既読を登録し, AdvNextSceneID へ戻る.
	/// シーンの親にいない時(デバッグビューアの部品)は自分では再生せず, 呼ばれた処理だけ行う.
	/// </summary>
	public class ADVPlayer : MonoBehaviour
	{
		/// <summary>
		/// AdvAddWait and QuestSuccessWait have no case in Update; the step stays there until the
		/// matching response callback moves it on.
		/// </summary>
		private enum eStep
		{
			None = -1,
			First,
			PrepareDB,
			Prepare,
			Play,
			End,
			AdvAddWait,
			QuestSuccess,
			QuestSuccessWait,
			Destroy,
			DestroyWait,
		}

		[SerializeField]
		private ADVTalkWindow m_TalkWindow;
		[SerializeField]
		private ADVBackLog m_BackLog;
		[SerializeField]
		private ADVSystemPanel m_SystemPanel;
		[SerializeField]
		private ADVBackGroundManager m_BackGroundManager;
		[SerializeField]
		private StandPicManager m_StandPicManager;
		[SerializeField]
		private ADVSpriteManager m_SpriteManager;
		[SerializeField]
		private ADVEffectManager m_EffectManager;
		[SerializeField]
		private ADVFade m_Fade;
		[SerializeField]
		private ADVShake m_ScreenShake;
		[SerializeField]
		private Button m_ScreenButton;
		[SerializeField]
		private Button m_SkipButton;
		[SerializeField]
		private Button m_BackLogButton;

		private eStep m_Step = eStep.None;
		private ADVDataBase m_DataBase;
		private ScriptPlayer m_ScriptPlayer;
		private ADVParser m_Parser = new ADVParser();
		private ADVSoundManager m_SoundManager = new ADVSoundManager();
		private ADVTalkCustomWindow m_TalkCustomWindow;
		private ADVAPI m_API = new ADVAPI();
		private int m_AdvID = -1;
		private bool m_IsDonePrepare;
		private bool m_IsSkip;
		private bool m_IsHideUI;

		// 会話の待ち.
		private bool m_IsWaitTalk;
		/// <summary>
		/// Seconds left to wait, reduced by one frame's deltaTime per UpdatePlay, so Wait(0.5) at
		/// 60 fps holds for about 30 frames.
		/// </summary>
		private float m_WaitTime;
		/// <summary>
		/// Set only for fades that have a duration; cleared in UpdatePlay once the fade is over.
		/// </summary>
		private bool m_IsWaitFade;
		private string m_TalkADVCharaID;
		private string m_Talker;
		/// <summary>
		/// Parsed text of the current line, kept for the backlog and null once logged.
		/// </summary>
		private string m_TalkText;

		/// <summary>
		/// Latest random x and y offsets, at index 0 and 1, handed out through the
		/// Get...RandomParameter methods.
		/// </summary>
		private float[] m_ShakeAllRandom = new float[2];
		private float[] m_ShakeCharaRandom = new float[2];
		/// <summary>
		/// Shakes are added once and never removed; destroyed entries are skipped wherever the list
		/// is read.
		/// </summary>
		private List<ADVShake> m_CharaShakes = new List<ADVShake>();

		public bool IsDonePrepare { get { return m_IsDonePrepare; } }
		public ADVBackGroundManager BackGroundManager { get { return m_BackGroundManager; } }
		public StandPicManager StandPicManager { get { return m_StandPicManager; } }
		public ADVSpriteManager SpriteManager { get { return m_SpriteManager; } }
		public ADVEffectManager ADVEffectManager { get { return m_EffectManager; } }
		public ADVSoundManager SoundManager { get { return m_SoundManager; } }
		public ADVTalkWindow TalkWindow { get { return m_TalkWindow; } }
		public ADVTalkCustomWindow TalkCustomWindow { get { return m_TalkCustomWindow; } }
		public ScriptPlayer ScriptPlayer { get { return m_ScriptPlayer; } }
		public bool IsEnableAuto { get { return m_TalkWindow.IsEnableAuto; } }

		private void Start()
		{
			m_ScreenButton.onClick.AddListener(OnClickScreen);
			m_SkipButton.onClick.AddListener(OnClickSkip);
			m_BackLogButton.onClick.AddListener(OnClickBackLog);
			if (transform.parent == null)
			{
				m_Step = eStep.First;
			}
		}

		private void Update()
		{
			switch (m_Step)
			{
				case eStep.First:
					// Stays in First, checking every frame, until GameSystem exists and reports
					// itself available.
					if (GameSystem.Inst == null || !GameSystem.Inst.IsAvailable())
					{
						break;
					}
					m_AdvID = GameSystem.Inst.GlobalParam.AdvID;
					PrepareDB();
					m_Step = eStep.PrepareDB;
					break;

				case eStep.PrepareDB:
					UpdatePrepareDB();
					// Error is checked before completion; on error PrepareScript never runs, which
					// is why Destroy allows a null m_ScriptPlayer.
					if (m_DataBase.IsError)
					{
						m_Step = eStep.Destroy;
					}
					else if (IsDonePrepareDB())
					{
						// PrepareScript reads the ADV list entry for the ID taken in First.
						Prepare();
						PrepareScript();
						m_Step = eStep.Prepare;
					}
					break;

				case eStep.Prepare:
					UpdatePrepare();
					if (m_ScriptPlayer.IsError)
					{
						m_Step = eStep.Destroy;
					}
					else if (m_IsDonePrepare)
					{
						GameSystem.Inst.LoadingUI.Close();
						// Clears the backlog before the first command, so it holds only lines from
						// this run.
						m_BackLog.RemoveText();
						m_ScriptPlayer.Play();
						m_Step = eStep.Play;
					}
					break;

				case eStep.Play:
					UpdatePlay();
					break;

				case eStep.End:
					m_TalkWindow.Close();
					m_BackLog.Close();
					m_SoundManager.StopAllVOICE();
					m_SoundManager.StopAllSE();
					// A scenario already seen skips the server request and goes straight to the
					// quest step.
					if (!GameSystem.Inst.UserDataMng.UserAdvData.IsOccurredAdv(m_AdvID))
					{
						m_API.Request_AdvAdd(m_AdvID, OnResponseAdvAdd);
						m_Step = eStep.AdvAddWait;
					}
					else
					{
						m_Step = eStep.QuestSuccess;
					}
					break;

				case eStep.QuestSuccess:
					// Only an ADV-only quest is reported to the server here; otherwise teardown
					// starts at once.
					if (GameSystem.Inst.GlobalParam.IsAdvOnlyQuest)
					{
						GameSystem.Inst.QuestMng.Request_QuestSuccessAdvOnly(OnResponseQuestSuccess);
						m_Step = eStep.QuestSuccessWait;
					}
					else
					{
						m_Step = eStep.Destroy;
					}
					break;

				case eStep.Destroy:
					if (m_ScriptPlayer != null)
					{
						m_ScriptPlayer.Destroy();
					}
					m_DataBase.Destroy();
					m_Step = eStep.DestroyWait;
					break;

				case eStep.DestroyWait:
					// Polls every frame until both teardowns report done; a missing script player
					// counts as done.
					if ((m_ScriptPlayer == null || m_ScriptPlayer.UpdateDestroy()) && m_DataBase.UpdateDestroy())
					{
						SceneDefine.eSceneID next = GameSystem.Inst.GlobalParam.AdvNextSceneID;
						// The step becomes None first, so Update stops whichever transition
						// follows.
						m_Step = eStep.None;
						// チュートリアル: ガチャ前のADVの後はガチャへ, ガチャ後のADVの後は終了を通知して街へ
						TutorialManager tutorialMng = GameSystem.Inst.TutorialMng;
						if (tutorialMng.GetTutoarialSeq() == eTutorialSeq.PresentGot_NextIsADVGachaPrevPlay)
						{
							tutorialMng.ApplyNextTutorialSeq();
							next = SceneDefine.eSceneID.Gacha;
						}
						else if (tutorialMng.GetTutoarialSeq() == eTutorialSeq.GachaDecided_NextIsADVGachaAfterPlay)
						{
							// The scene change happens in the finish callback, so this branch
							// leaves without reaching the direct TransitSceneAsync below.
							tutorialMng.Request_TutorialFinish(() => SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Town));
							break;
						}
						SceneLoader.Inst.TransitSceneAsync(next == SceneDefine.eSceneID.None ? SceneDefine.eSceneID.Town : next);
					}
					break;
			}
		}

		/// <summary>
		/// 待ちがなくなるまでコマンドを進める.
		/// </summary>
		private void UpdatePlay()
		{
			// The window, sound and sprite loading update on every Play frame, including frames
			// where commands wait.
			m_TalkWindow.ManualUpdate();
			m_TalkWindow.ManualUpdate2();
			m_SoundManager.Update();
			m_SpriteManager.UpdateLoad();

			// Once skip is set the loop does not run at all, so the step moves to End with the
			// remaining commands never executed.
			while (!m_IsSkip)
			{
				// Waits are checked in a fixed order: talk text, timed wait, fade, then stand
				// pictures and background; any one still pending ends this frame.
				if (m_IsWaitTalk)
				{
					if (m_TalkWindow.TextState != ADVTalkCustomWindow.eTextState.None)
					{
						return;
					}
					m_IsWaitTalk = false;
				}
				// The first frame that sees zero or less goes on; any overshoot is dropped when
				// the next Wait overwrites the value.
				if (m_WaitTime > 0f)
				{
					m_WaitTime -= Time.deltaTime;
					return;
				}
				if (m_IsWaitFade && m_Fade.IsFade)
				{
					return;
				}
				m_IsWaitFade = false;
				if (m_StandPicManager.IsLoading() || !m_StandPicManager.IsDoneApplyPose() || !m_BackGroundManager.IsDonePrepare())
				{
					return;
				}
				if (m_ScriptPlayer.IsEnd)
				{
					break;
				}
				// A command may call Talk, Wait or Fade, which set the flags checked at the top of
				// the next pass; commands that set no wait all run within one frame.
				m_ScriptPlayer.DoCommand();
			}
			m_Step = eStep.End;
		}

		public void PrepareDB()
		{
			m_DataBase = new ADVDataBase();
			m_DataBase.Init();
			m_DataBase.Prepare();
		}

		public void UpdatePrepareDB()
		{
			m_DataBase.UpdatePrepare();
		}

		public bool IsDonePrepareDB()
		{
			return m_DataBase.IsDoneLoad;
		}

		/// <summary>
		/// 各マネージャと会話ウィンドウの準備. PrepareDBの完了後に呼ぶ.
		/// </summary>
		public void Prepare()
		{
			// Reset so that UpdatePrepare must report completion again.
			m_IsDonePrepare = false;
			m_SoundManager.Prepare(this);
			m_StandPicManager.Prepare(this);
			m_SpriteManager.Prepare(this);
			m_EffectManager.Prepare(this);
			m_TalkWindow.Setup();
			// Fetched after Setup and before the parser setup that needs it; the true argument
			// also searches inactive children.
			m_TalkCustomWindow = m_TalkWindow.GetComponentInChildren<ADVTalkCustomWindow>(true);
			m_Parser.Setup(this, m_TalkCustomWindow);
			m_TalkWindow.SetupParser(m_Parser);
			m_BackLog.Setup();
			// The screen starts fully covered in black.
			m_Fade.Set(Color.black);
		}

		private void PrepareScript()
		{
			ADVListDB_Param param = GameSystem.Inst.DbMng.ADVListDB.GetParam(m_AdvID);
			m_ScriptPlayer = new ScriptPlayer();
			m_ScriptPlayer.Player = this;
			m_ScriptPlayer.Prepare(GetCategory(param), param.m_ScriptName, param.m_ScriptName);
		}

		/// <summary>
		/// ライブラリに載っていればその分類, 載っていなければ登場キャラの数でキャラ/クロス.
		/// </summary>
		private eADVCategory GetCategory(ADVListDB_Param param)
		{
			ADVLibraryListDB_Param lib = GameSystem.Inst.DbMng.ADVLibraryListDB.GetParam(param.m_LibraryID);
			// The library entry is used only if its ID matches the one asked for and that ID is
			// positive, so an ID of 0 or less always falls back.
			if (lib.m_LibraryListID == param.m_LibraryID && param.m_LibraryID > 0)
			{
				return (eADVCategory)lib.m_Category;
			}
			return ADVUtility.IsCrossScenario(param.m_AdvID) ? eADVCategory.Cross : eADVCategory.Chara;
		}

		public void UpdatePrepare()
		{
			// Managers are not checked until the script reports itself prepared; with no script
			// player, as when driven from outside, it goes straight to them.
			if (m_ScriptPlayer != null && !m_ScriptPlayer.IsDonePrepare && !m_ScriptPlayer.UpdatePrepare())
			{
				return;
			}
			m_SpriteManager.UpdateLoad();
			// All four conditions must hold in the same call for preparation to count as done.
			m_IsDonePrepare = m_SoundManager.IsDonePrepare() && m_EffectManager.IsDonePrepare()
				&& m_BackGroundManager.IsDonePrepare() && !m_StandPicManager.IsLoading();
		}

		public int GetCurrentCommandIdx()
		{
			// Returns 0 when no script player exists.
			return m_ScriptPlayer == null ? 0 : m_ScriptPlayer.NowCommandIdx;
		}

		public ADVTextDB_Param GetText(uint textID)
		{
			// The text ID is used directly as the array index, so IDs must be below the table
			// length.
			return m_ScriptPlayer.TextDB.m_Params[textID];
		}

		//---------------------------------------------
		// マスター参照

		public ADVCharacterListDB_Param GetADVCharacterParam(string advCharaID)
		{
			int idx;
			// The null check keeps a missing ID away from the index lookup; an unknown ID yields
			// the default value instead of an error.
			if (advCharaID != null && m_DataBase.m_CharaDBIndices.TryGetValue(advCharaID, out idx))
			{
				return m_DataBase.m_CharaList.m_Params[idx];
			}
			return default(ADVCharacterListDB_Param);
		}

		public ADVEmotionListDB_Param GetADVEmotionParam(string emotionID)
		{
			int idx;
			if (emotionID != null && m_DataBase.m_EmotionDBIndices.TryGetValue(emotionID, out idx))
			{
				return m_DataBase.m_EmotionList.m_Params[idx];
			}
			return default(ADVEmotionListDB_Param);
		}

		/// <summary>
		/// そのテキストを話すCharaTalkのキャラ.
		/// </summary>
		public string GetTalkerADVCharaID(uint textID)
		{
			// Compares against the decimal form, so text ID 12 matches a CharaTalk whose first
			// argument is "12"; the first such command wins.
			string id = textID.ToString();
			List<ScriptPlayer.ADVCommand> list = m_ScriptPlayer.CommandList;
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].param.FuncName == "CharaTalk" && list[i].param.argParam[0].value == id)
				{
					return list[i].param.argParam[1].value;
				}
			}
			return null;
		}

		public int GetCommandsCount()
		{
			return m_Parser.GetCommandsCount();
		}

		public string GetTagCommand(ADVParser.EventType eventType)
		{
			return m_Parser.GetTagCommand(eventType);
		}

		//---------------------------------------------
		// 使うリソースの管理

		public void AddNeedStandPic(int commandIdx, string advCharaID, string poseName)
		{
			m_StandPicManager.AddNeedList(commandIdx, advCharaID, poseName);
		}

		public void ClearNeedStandPic()
		{
			m_StandPicManager.ClearNeedList();
		}

		public void DestroyAllNotNeedStandPics()
		{
			m_StandPicManager.DestroyAllNotNeedStandPic();
		}

		public void CreateAllNeedStandPics()
		{
			m_StandPicManager.CreateAllNeedStandPic();
		}

		public void LoadRecentNeedStandPics()
		{
			m_StandPicManager.LoadRecentPicMax();
		}

		public void ClearNeedEffect()
		{
			m_EffectManager.ClearNeedList();
		}

		public void AddNeedEffect(string effectID)
		{
			m_EffectManager.AddNeedList(effectID);
		}

		public void AddNeedEmo(string emotionID)
		{
			m_EffectManager.AddNeedListByEmotionID(emotionID);
		}

		public void UnloadAllNotNeedEffect()
		{
			m_EffectManager.UnloadAllNotNeedEffect();
		}

		public void LoadAllNeedEffect()
		{
			m_EffectManager.LoadAllNeedEffect();
		}

		public void ClearNeedSprite()
		{
			m_SpriteManager.ClearNeedList();
		}

		public void AddNeedSprite(string fileName, int instId, Image destination)
		{
			m_SpriteManager.AddNeedList(fileName, instId, destination);
		}

		public void UnLoadAllNotNeedSprite()
		{
			m_SpriteManager.UnLoadAllNotNeedSprite();
		}

		public void LoadAllNeedSprite()
		{
			m_SpriteManager.LoadAllNeedSprite();
		}

		//---------------------------------------------
		// 演出

		/// <summary>
		/// 会話. 話し手を明るくし, 文章をタップで送り終わるまでコマンドを止める.
		/// </summary>
		public void Talk(string advCharaID, string text)
		{
			m_TalkADVCharaID = advCharaID;
			m_Talker = GetADVCharacterParam(advCharaID).m_DisplayName;
			List<ADVParser.RubyData> rubyList = new List<ADVParser.RubyData>();
			// The parsed text and the talker name are held for AddBackLogText.
			m_TalkText = m_Parser.ParseAll(text, false, false, m_TalkCustomWindow.CalcTextObj, ref rubyList);
			m_StandPicManager.HighlightTalker(advCharaID);
			OpenTalk();
			m_TalkWindow.SetTalker(m_Talker);
			m_TalkWindow.SetText(text);
			// UpdatePlay runs no further command until the window's text state returns to None.
			m_IsWaitTalk = true;
		}

		public void AddBackLogText()
		{
			if (m_TalkText == null)
			{
				return;
			}
			// The ruby list is copied, so later lines in the window do not change this log entry.
			m_BackLog.AddText(m_TalkADVCharaID, m_Talker, m_TalkText, new List<ADVParser.RubyData>(m_TalkWindow.GetRubyList()));
			// Cleared so that a second call does not log the same line twice.
			m_TalkText = null;
		}

		public void Wait(float sec)
		{
			// Overwrites any remaining wait rather than adding to it.
			m_WaitTime = sec;
		}

		public void OpenTalk()
		{
			m_TalkWindow.Open();
		}

		public void CloseTalk()
		{
			m_TalkWindow.Close();
		}

		public void Fade(Color color, float sec = 0f)
		{
			m_Fade.Fade(color, sec);
			// A zero duration sets no wait, so the next command runs at once.
			m_IsWaitFade = sec > 0f;
		}

		public void PlayEmotion(string advCharaID, string emotionID, eADVEmotionPosition position)
		{
			m_EffectManager.PlayEmo(emotionID, m_StandPicManager.GetCharaEmoPosition(advCharaID, position), Quaternion.identity);
		}

		public void PlayVoice(string advCharaID, string cue)
		{
			ADVCharacterListDB_Param param = GetADVCharacterParam(advCharaID);
			// With m_NamedType at -1, the cue is played through m_CueSheet instead of the named
			// type.
			if (param.m_NamedType != -1)
			{
				m_SoundManager.PlayVOICE((eCharaNamedType)param.m_NamedType, cue);
			}
			else
			{
				m_SoundManager.PlayVOICE(param.m_CueSheet, cue);
			}
		}

		/// <summary>
		/// 画面全体を揺らす.
		/// </summary>
		public void ShakeAll(float radius, float cycle, float time)
		{
			// Draws fresh offsets before shaking, each uniform in the range from -radius to
			// radius.
			NextRandom(m_ShakeAllRandom, radius, radius);
			m_ScreenShake.UpdateTransform();
			m_ScreenShake.Shake(this, true, false, ADVShake.eShakeType.Random, radius, ADVShake.eShakeType.Random, radius, cycle, time);
		}

		/// <summary>
		/// 立ち絵を揺らす. 同時に揺らすキャラは同じ動きをする.
		/// </summary>
		public void ShakeChara(string advCharaID, float radius, float cycle, float time)
		{
			ADVStandPic pic = m_StandPicManager.GetStandPic(advCharaID);
			if (pic == null)
			{
				return;
			}
			ADVShake shake = pic.GetComponent<ADVShake>();
			if (shake == null)
			{
				// The shake component is added on first use and reused afterwards.
				shake = pic.CacheGameObject.AddComponent<ADVShake>();
			}
			if (!m_CharaShakes.Contains(shake))
			{
				m_CharaShakes.Add(shake);
			}
			NextRandom(m_ShakeCharaRandom, radius, radius);
			shake.UpdateTransform();
			shake.Shake(this, false, true, ADVShake.eShakeType.Random, radius, ADVShake.eShakeType.Random, radius, cycle, time);
		}

		private static void NextRandom(float[] values, float radiusX, float radiusY)
		{
			// Random.value lies between 0 and 1 inclusive, so each result lies between -radius and
			// radius; radius 10 with value 0.75 gives 5.
			values[0] = radiusX * (Random.value * 2f - 1f);
			values[1] = radiusY * (Random.value * 2f - 1f);
		}

		public float GetShakeAllRandomParameter(int axis)
		{
			// Axis 0 is x and axis 1 is y; any other index throws.
			return m_ShakeAllRandom[axis];
		}

		public float GetCharaRandomParameter(int axis)
		{
			return m_ShakeCharaRandom[axis];
		}

		public void MoveToNextPosition()
		{
			// Redraws the offsets with the screen shake's own radii before restarting it.
			NextRandom(m_ShakeAllRandom, m_ScreenShake.GetRadiusX(), m_ScreenShake.GetRadiusY());
			m_ScreenShake.RestartShake();
		}

		/// <summary>
		/// 揺れている立ち絵が全て次の移動を待っていたら, 同じ乱数で次へ動かす.
		/// </summary>
		public void MoveToNextPositionChara()
		{
			for (int i = 0; i < m_CharaShakes.Count; i++)
			{
				// Any live shake still moving stops the whole step, so all shakes restart on the
				// same frame; destroyed entries do not block it.
				if (m_CharaShakes[i] != null && !m_CharaShakes[i].IsNeedMoveToNext())
				{
					return;
				}
			}
			for (int i = 0; i < m_CharaShakes.Count; i++)
			{
				if (m_CharaShakes[i] != null)
				{
					// The shared pair is redrawn before each restart, using that shake's own
					// radii.
					NextRandom(m_ShakeCharaRandom, m_CharaShakes[i].GetRadiusX(), m_CharaShakes[i].GetRadiusY());
					m_CharaShakes[i].RestartShake();
				}
			}
		}

		public void Goto(int scriptID)
		{
			m_ScriptPlayer.Goto(scriptID);
			m_ScriptPlayer.Play();
		}

		//---------------------------------------------
		// 操作

		public void EnableAuto(bool flag, bool immediate)
		{
			m_TalkWindow.EnableAuto(flag);
			if (flag)
			{
				m_SystemPanel.Auto(immediate);
			}
			else
			{
				m_SystemPanel.StopAuto(immediate);
			}
		}

		public void ToggleShowUI()
		{
			m_IsHideUI = !m_IsHideUI;
			// Hides both the talk window and the system panel; a screen tap brings them back.
			m_TalkWindow.GameObject.SetActive(!m_IsHideUI);
			m_SystemPanel.GameObject.SetActive(!m_IsHideUI);
		}

		/// <summary>
		/// 画面タップ: 隠したUIを戻す, ログを閉じる, または会話を送る.
		/// </summary>
		public void OnClickScreen()
		{
			// Each tap does only one action, in this order, so a tap that restores the UI or
			// closes the log never advances the talk.
			if (m_IsHideUI)
			{
				ToggleShowUI();
			}
			else if (m_BackLog.IsOpenOrIn())
			{
				m_BackLog.Close();
			}
			else if (m_Step == eStep.Play)
			{
				m_TalkWindow.OnClickScreen();
			}
		}

		public void OnClickSkip()
		{
			if (m_Step == eStep.Play)
			{
				// Takes effect in the next UpdatePlay, and End still registers the scenario as
				// seen.
				m_IsSkip = true;
			}
		}

		public void OnClickBackLog()
		{
			if (m_Step == eStep.Play)
			{
				m_BackLog.Open();
			}
		}

		private void OnResponseAdvAdd()
		{
			// Moves on as soon as the request calls back.
			m_Step = eStep.QuestSuccess;
		}

		private void OnResponseQuestSuccess(Galvitia.MeigewwwParam wwwParam, PlayerResponseTypes.Questlogset response)
		{
			// The response is not read; the callback only starts teardown.
			m_Step = eStep.Destroy;
		}
	}
}
