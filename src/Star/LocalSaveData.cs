/*
 * Holds the game's local options in one SaveData object behind a singleton and exposes each
 * setting as a property over that object. Save packs the object with MsgPack, copies the previous
 * file to a backup and encrypts the bytes with AES under a fresh random IV. It writes an int that
 * carries the save version, then the IV with its characters shifted per index and a masked length,
 * then the ciphertext. Load reads the same layout, falls back to the backup when reading fails,
 * and deletes both files when the stored version differs from m_LatestVersion.
 */
using UnityEngine;
using System;
using System.IO;				
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;


namespace Star
{
    public class LocalSaveData
    {
        /// <summary>
        /// Two 16-bit values per UI, a sort value and an order type; both start at 0 and Clear puts
        /// them back there.
        /// </summary>
        public class UISortParam
        {
            public ushort m_Value;
            public ushort m_OrderType;

            public UISortParam()
            {
                m_Value = 0;
                m_OrderType = 0;
            }

            public void Clear()
            {
                m_Value = 0;
                m_OrderType = 0;
            }
        }

        /// <summary>
        /// Holds FILTER_TYPE_MAX long bit masks; a flag is addressed by a type index that picks the
        /// mask and a bit index inside that mask.
        /// </summary>
        public class UIFilterParam
        {
            public const int FILTER_TYPE_MAX = 12;
            long[] m_BitFlgs;

            /// <summary>
            /// Every mask starts as flg, so passing -1 sets every bit and 0 clears them all.
            /// </summary>
            public UIFilterParam(long flg)
            {
                m_BitFlgs = new long[FILTER_TYPE_MAX];
                for (int i = 0; i < m_BitFlgs.Length; i++)
                {
                    m_BitFlgs[i] = flg;
                }
            }

            public UIFilterParam()
            {
                m_BitFlgs = new long[FILTER_TYPE_MAX];
                for (int i = 0; i < m_BitFlgs.Length; i++)
                {
                    m_BitFlgs[i] = 0;
                }
            }

            public void Clear()
            {
                for (int i = 0; i < m_BitFlgs.Length; i++)
                {
                    m_BitFlgs[i] = 0;
                }
            }

            /// <summary>
            /// A typeIndex outside 0..FILTER_TYPE_MAX-1 reports true for any bit. Inside the range,
            /// bitIndex 3 tests the mask against 8.
            /// </summary>
            public bool HasFlag(int typeIndex, int bitIndex)
            {
                if (typeIndex >= 0 && typeIndex < m_BitFlgs.Length)
                {
                    if ( (m_BitFlgs[typeIndex] & (1 << bitIndex)) != 0)
                    {
                        return true;
                    }

                    return false;
                }

                return true;
            }

            /// <summary>
            /// An out-of-range typeIndex is ignored, which matches HasFlag reporting true for it.
            /// </summary>
            public void SetFlag(int typeIndex, int bitIndex, bool isOn)
            {
                if (typeIndex >= 0 && typeIndex < m_BitFlgs.Length)
                {
                    if (isOn)
                    {
                        m_BitFlgs[typeIndex] |= (uint)(1 << bitIndex);
                    }
                    else
                    {
                        m_BitFlgs[typeIndex] &= ~(1 << bitIndex);
                    }
                }
            }

            /// <summary>
            /// Flips the bit and reads it back, so the new state is returned: a clear bit becomes
            /// set and true comes back. For an out-of-range type nothing changes and true is
            /// returned.
            /// </summary>
            public bool ToggleFlg(int typeIndex, int bitIndex)
            {
                SetFlag( typeIndex, bitIndex , ! HasFlag(typeIndex, bitIndex) );

                return HasFlag(typeIndex, bitIndex );
            }

            /// <summary>
            /// Always FILTER_TYPE_MAX, since both constructors allocate that many masks.
            /// </summary>
            public int GetTypeNum()
            {
                return m_BitFlgs.Length;
            }
        }

        //セーブデータバージョン種別
        public enum SaveDataVersion
        {
            _170203 = 17,   //オプション効果更新
            _170209 = 18,	//のんびりプレイON
		    _170307 = 19,	//のんびりプレイON削除
		    _170311 = 20,	//ADVの会話をスキップする項目を追加	
		    _170331 = 21,	//バトルでのスキップ入力を追加
		    _170404 = 22,	//ストアレビュー
            _170420 = 23,   //ロードスレッドの完成
		    _170608 = 24,	//ストアレビューの完成
		    _170805 = 25,   //ブラックリスト削除
            _170905 = 26,	//BuildInfo.Json追加
            _170906 = 27,	//BagNumMax追加
            _170914 = 28,   //SelectedPartyType削除
            _171027= 29,	//グリモア→スキル化に伴う変更
            _171028= 30,	//春の水着情報削除
            _171111 = 31,	//イベントガチャ育成支援選択可能、聖域キャラ選択可能
            _171122 = 32,	//共闘招待表示
            _171130 = 33,	//お知らせ日付フラグ削除
		    /// <summary>
		    /// Only the value chosen for m_LatestVersion goes into the file header, in bits 8-15,
		    /// so version values must fit in one byte.
		    /// </summary>
		    _latest = 34,	//1つ前のヴァージョンを記述しておく
        }

        /// <summary>
        /// Indexes m_BattleSpeedLvs, one level each for PL, EN and UniqueSkill; Num is the entry
        /// count (3), not a selectable kind.
        /// </summary>
        public enum eBattleSpeedLv
        {
            PL = 0,
            EN,
            UniqueSkill,
            Num,
        }
        public enum eAmount
        {
            High,
            Middle,
            Low,
        }

        /// <summary>
        /// Number of speed levels for each kind; a level is kept in 0..1 and indexes
        /// BATTLE_SPEED_LV_SCALE, which must have this many entries.
        /// </summary>
        public const int BATTLE_SPEED_LV_NUM = 2;

        //シングルトン
        private static readonly LocalSaveData instance = new LocalSaveData();
        /// <summary>
        /// The static initializer creates the single instance; the protected constructor stops
        /// other classes from making more, apart from subclasses.
        /// </summary>
        public static LocalSaveData Inst { get { return instance; } }

        /// <summary>
        /// デバッグ用セーブデータ破棄フラグ
        /// </summary>
        public bool SaveDataAutoDelete { get; set; }

        /// <summary>
        /// セーブデータ
        /// </summary>
        SaveData m_SaveData = new SaveData();


        protected LocalSaveData()
        {
        }

        //変数アクセス--------------------------------------

        /// <summary>
        /// BGMボリューム
        /// </summary>
        public float BgmVolume 
        {
            // Each property below only forwards to its field in m_SaveData; nothing reaches the
            // disk until Save is called.
            get
            {
                return m_SaveData.m_BgmVolume;
            }
            set
            {
                m_SaveData.m_BgmVolume = value;
            }
        }

        /// <summary>
        /// SEボリューム
        /// </summary>
        public float SeVolume
        {
            get
            {
                return m_SaveData.m_SeVolume;
            }
            set
            {
                m_SaveData.m_SeVolume = value;
            }
        }

        /// <summary>
        /// ボイスボリューム
        /// </summary>
        public float VoiceVolume
        {
            get
            {
                return m_SaveData.m_VoiceVolume;
            }
            set
            {
                m_SaveData.m_VoiceVolume = value;
            }
        }

        /// <summary>
        /// バトル演出
        /// </summary>
        public eAmount BattleEffect
        {
            get
            {
                return m_SaveData.m_BattleEffect;
            }
            set
            {
                m_SaveData.m_BattleEffect = value;
            }
        }

        /// <summary>
        /// バトルオート
        /// </summary>
        public bool BattleAutoMode
        {
            get
            {
                return m_SaveData.m_BattleAutoMode;
            }
            set
            {
                m_SaveData.m_BattleAutoMode = value;
            }
        }

        public static float[] BATTLE_SPEED_LV_SCALE = new float[BATTLE_SPEED_LV_NUM]
        {
            1.0f,
            1.8f,
        };

        /// <summary>
        /// 進行倍率取得
        /// </summary>
        public float GetBattleSpeedScale(eBattleSpeedLv type)
        {
            // Maps the stored level to a multiplier: level 0 gives 1.0 and level 1 gives 1.8.
            return BATTLE_SPEED_LV_SCALE[ GetBattleSpeedLv(type) ];
        }

        /// <summary>
        /// 進行倍率取得
        /// </summary>
        public int GetBattleSpeedLv(eBattleSpeedLv type)
        {
            return m_SaveData.m_BattleSpeedLvs[(int)type];
        }

        /// <summary>
        /// 進行倍率セット
        /// </summary>
        public void SetBattleSpeedLv(eBattleSpeedLv type, int lv)
        {
            // Wraps a non-negative level into range: 2 becomes 0 and 3 becomes 1.
            lv %= BATTLE_SPEED_LV_NUM;

            m_SaveData.m_BattleSpeedLvs[(int)type] = lv;
        }

        /// <summary>
        /// 進行倍率
        /// </summary>
        public int ToggleBattleSpeedLv( eBattleSpeedLv type)
        {
            // Cycles the level 0 -> 1 -> 0 and returns the value stored after the change.
            int next = ( m_SaveData.m_BattleSpeedLvs[(int)type] + 1) % BATTLE_SPEED_LV_NUM;

            SetBattleSpeedLv(type, next);

            return m_SaveData.m_BattleSpeedLvs[(int)type];
        }

        /// <summary>
        /// 主人公と敵の合体スキル攻撃の入力をスキップするか
        /// </summary>
        public bool BattleSkipTogetherAttackInput
        {
            get
            {
                return m_SaveData.m_BattleSkipTogetherAttackInput;
            }
            set
            {
                m_SaveData.m_BattleSkipTogetherAttackInput = value;
            }
        }

        /// <summary>
        /// ユニークスキルの入力をスキップするか
        /// </summary>
        public bool BattleSkipUniqueSkill
        {
            get
            {
                return m_SaveData.m_BattleSkipUniqueSkill;
            }
            set
            {
                m_SaveData.m_BattleSkipUniqueSkill = value;
            }
        }

        /// <summary>
        /// バトル中のADVスキップ設定（有効状態から始めるか
        /// </summary>
        public bool ADVSkipOnBattle
        {
            get
            {
                return m_SaveData.m_ADVSkipOnBattle;
            }
            set
            {
                m_SaveData.m_ADVSkipOnBattle = value;
            }
        }

        /// <summary>
        /// 内部フィールドでの挨拶スキップ設定（有効状態から始めるか
        /// </summary>
        public bool TownSkipGreet
        {
            get
            {
                return m_SaveData.m_RoomSkipGreet;
            }
            set
            {
                m_SaveData.m_RoomSkipGreet = value;
            }
        }

        /// <summary>
        /// レビュー対象として記録したアプリバージョン
        /// </summary>
        public string StoreReviewAppVersion
        {
            get
            {
                return m_SaveData.m_StoreReviewAppVersion;
            }
            set
            {
                m_SaveData.m_StoreReviewAppVersion = value;
            }
        }

        /// <summary>
        /// もっとも進んでいる章を再生する処理で止まっている章ID(決定済み)
        /// </summary>
        public int PlayedOpenChapterId
        {
            get
            {
                return m_SaveData.m_PlayedOpenChapterId;
            }
            set
            {
                m_SaveData.m_PlayedOpenChapterId = value;
            }
        }

        public int SelectedPartyIndex
        {
            get
            {
                return m_SaveData.m_SelectedPartyIndex;
            }
            set
            {
                m_SaveData.m_SelectedPartyIndex = value;
            }
        }
        public int RetireTipsIdx
        {
            get
            {
                return m_SaveData.m_RetireTipsIdx;
            }
            set
            {
                m_SaveData.m_RetireTipsIdx = value;
            }
        }

        public bool OccurredTrainingPrepare
        {
            get
            {
                return m_SaveData.m_OccurredTrainingPrepare;
            }
            set
            {
                m_SaveData.m_OccurredTrainingPrepare = value;
            }
        }

        public bool Agreement
        {
            get
            {
                return m_SaveData.m_Agreement;
            }
            set
            {
                m_SaveData.m_Agreement = value;
            }
        }

        /// <summary>
        /// UI毎のソートパラメータ
        /// </summary>
        public List<UISortParam> UISortParams
        {
            get
            {
                // SaveData never creates this list or the filter list, so on fresh save data both
                // are null until assigned here.
                return m_SaveData.m_UISortParams;
            }
            set
            {
                m_SaveData.m_UISortParams = value;
            }
        }

        /// <summary>
        /// UI毎のフィルターパラメータ
        /// </summary>
        public List<UIFilterParam> UIFilterParams
        {
            get
            {
                return m_SaveData.m_UIFilterParams;
            }
            set
            {
                m_SaveData.m_UIFilterParams = value;
            }
        }

        //内部処理--------------------------------------

        //Save処理
        /// <summary>
        /// セーブデータ書き込み
        /// </summary>
        public void Save()
        {
			MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
			byte[] data = packer.Pack(m_SaveData);

            //セーブデータバックアップ
            if (File.Exists(SaveFile))
            {
                // The previous file is copied to the backup before FileMode.Create truncates it,
                // so if the write below fails the backup still holds the last save and Load can
                // fall back to it.
                File.Copy(SaveFile, SaveFileBak, true);
            }
            try
            {
                string pw;
                byte[] encode;
                // Each save draws a new 16-character IV, so the same settings give different bytes
                // every time, and the IV must be stored next to the data for Load.
                EncryptAes(data, EncryptKey, EncryptPasswordCount, out pw, out encode);
                using (FileStream fs = new FileStream(SaveFile, FileMode.Create, FileAccess.Write))
                {
                    using (BinaryWriter writer = new BinaryWriter(fs))
                    {
                        //暗号化方法が異なるのでセーブヴァージョン変更で初期化させることができるように
                        //暗号化バージョンをランダムで指定した桁数取得して暗号化する
                        //取得した暗号化バージョンをバージョンデコード時の指定桁数で取る
                        int version = UnityEngine.Random.Range(int.MinValue + 1, int.MaxValue);
						// Only the low 7 bits (0..127) are kept, so adding the 16-byte IV length
						// later still fits in one byte, at most 143.
						byte encodeVersionByte = (byte)(version & 0x7f);

                        //バージョンを記録
						version = (int)(version & 0xFFFF00FF) | (((int)m_LatestVersion << 8) & 0xFF00);
						// Bits 8-15 of the written int now hold m_LatestVersion and the low byte
						// keeps its random value, so Load recovers both: a random low byte of 0x85
						// gives a key byte of 0x05.
						writer.Write(version);

                        byte[] pwBytes = Encoding.UTF8.GetBytes(pw);

                        //簡易簡易 の 暗号化
                        for (int i = 0; i < pwBytes.Length; i++)
                        {
                            // Each IV byte is raised by 96 plus its index and wraps past 255; Load
                            // subtracts the same amounts. Index 0 gets +96, index 15 gets +111.
                            pwBytes[i] += (byte)(96 + (byte)i);
                        }

                        //パスワードの暗号化
						writer.Write((byte)(pwBytes.Length + encodeVersionByte));
						// The length byte is the IV length plus the random key byte, for example
						// 16 + 5 = 21, and Load gets 16 back by subtracting the same 5 read from
						// the int.
						writer.Write(pwBytes);

                        //データ本体を書き込み
                        writer.Write(encode.Length);
                        // The ciphertext is preceded by its length as a 4-byte int, so Load reads
                        // exactly that many bytes.
                        writer.Write(encode);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// ロードルート作成
        /// </summary>
        public void Load()
        {
            // The bool result is dropped, so a caller of this overload can't tell a missing file
            // from a successful load.
            Load(SaveFile);
        }
        public bool Load(string path)
        {
            // A missing file returns false and leaves m_SaveData as it is; the backup is not tried
            // in that case.
            if (!File.Exists(path))
            {
                return false;
            }

            string pw = null;
            byte[] data = null;

            bool isMoreOldVersion = false;
            int savedDataVersion = 0;
            try
            {
                using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    using (var reader = new System.IO.BinaryReader(fs))
                    {
                        //バージョン解読 デコードバージョンの値と違うときはシーン読込時セーブデータ初期化
						int version = reader.ReadInt32();
						// The key byte comes from the low 7 bits, which Save left alone when it
						// stored the version in bits 8-15.
						byte decodeVersion = (byte)(version & 0x7f);
						savedDataVersion = (version & 0xFF00) >> 8;
						// Any difference, newer or older, counts as a mismatch, and the rest of
						// the file is not read.
						if (savedDataVersion != (int)m_LatestVersion)
                        {
                            isMoreOldVersion = true;
                        }
                        else
                        {
                            //パスワードの暗号化解除
                            int len = reader.ReadByte() - decodeVersion;
                            // The subtraction undoes the key byte Save added, leaving the IV
                            // length, here 16.
                            data = reader.ReadBytes(len);
                            //簡易簡易 の 暗号化解除
                            for (int i = 0; i < data.Length; i++)
                            {
                                data[i] -= (byte)(96 + (byte)i);
                            }
                            pw = Encoding.UTF8.GetString(data);

                            // 中身の取得
                            len = reader.ReadInt32();
                            data = reader.ReadBytes(len);
                        }
                    }

                    // Decryption runs after the reader is disposed but still inside the try, so a
                    // bad IV, a wrong key or broken MsgPack data also ends up in the catch.
                    if (!isMoreOldVersion)
                    {
                        //読み出した値で上書き
						MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
						byte[] decode;
						DecryptAes(data, EncryptKey, pw, out decode);
						// m_SaveData is replaced only after a full decode; any earlier failure
						// leaves the current object in place.
						m_SaveData = packer.Unpack<SaveData>(decode);
                    }
                }
            }
            catch {
                bool loadSuccession = false;
                // The path check stops recursion: when the backup itself fails to read, false is
                // returned and the backup is not tried again.
                if (path != SaveFileBak)
                {
                    // 特殊処理：セーブファイルが読み込めない場合はバックアップファイルが読み込む.
                    loadSuccession = Load(SaveFileBak);
                }

                if (loadSuccession == false)
                {
                    return false;
                }
            }

            //セーブデータバージョンが違うやつの処理をデカデカと書いておく
            if (isMoreOldVersion)
            {
                //データの破棄
                DeleteAllSaveData();
                // Both files are gone and m_SaveData keeps its current values; the flag records
                // that the data was discarded, and true is still returned.
                SaveDataAutoDelete = true;

                return true;
            }

            AfterLoad();

            return true;
        }

        public void DeleteAllSaveData()
        {
            // Removes the main file and the backup; DeleteSaveData skips a file that doesn't
            // exist.
            DeleteSaveData(SaveFile);
            DeleteSaveData(SaveFileBak);
        }

        public void DeleteSaveData(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        //ロード直後処理
        private void AfterLoad()
        {
        }


        /// <summary>
        /// 全セーブ破棄
        /// </summary>
        public void ResetSave()
        {
            // Reset restores the option defaults and Save writes them at once, so the previous
            // file becomes the backup. Reset leaves m_StoreReviewAppVersion, the UI lists and
            // reserve untouched.
            m_SaveData.Reset();
            Save();
        }

        /// <summary>
        /// Turned into the AES key by UTF-8 encoding, so it must encode to exactly 32 bytes to
        /// match the 256-bit key size.
        /// </summary>
        static readonly string EncryptKey = "YOUR_32_BYTE_SAVE_ENCRYPTION_KEY";
        /// <summary>
        /// IV length in characters; the password alphabet is ASCII, so 16 characters give the 16
        /// bytes that one 128-bit AES block needs.
        /// </summary>
        static readonly int EncryptPasswordCount = 16;
        static readonly string FilePrefix = string.Empty;
        /// <summary>
        /// Both paths are fixed when the class's static fields are first initialised, under
        /// Application.persistentDataPath.
        /// </summary>
        static readonly string SaveFile = Application.persistentDataPath + "/" + FilePrefix + "s.d";
        static readonly string SaveFileBak = Application.persistentDataPath + "/" + FilePrefix + "s.d2";

        /// <summary>
        /// The object that Save packs and Load unpacks as a whole.
        /// </summary>
        public class SaveData
        {
            public SaveData()
            {
                // Field initializers run before this constructor body, so m_BattleSpeedLvs already
                // exists when Reset loops over it.
                Reset();
            }

            public void Reset()
            {
                m_BgmVolume = 1.0f;
                m_SeVolume = 1.0f;
                m_VoiceVolume = 1.0f;
                m_BattleEffect = eAmount.High;
                m_BattleAutoMode = false;
                for(int i = 0; i < m_BattleSpeedLvs.Length; ++ i)
                {
                    m_BattleSpeedLvs[i] = 0;
                }
                m_BattleSkipTogetherAttackInput = true;
                m_BattleSkipUniqueSkill = false;
                m_ADVSkipOnBattle = true;
                m_RoomSkipGreet = false;
                m_PlayedOpenChapterId = 0;
                m_SelectedPartyIndex = 0;
                m_RetireTipsIdx = -1;

                m_OccurredTrainingPrepare = false;
                m_Agreement = false;
            }

            public float m_BgmVolume = 1.0f;
            public float m_SeVolume = 1.0f;
            public float m_VoiceVolume = 1.0f;
            public eAmount m_BattleEffect;
            public bool m_BattleAutoMode;
            public int[] m_BattleSpeedLvs = new int[(int)eBattleSpeedLv.Num];
			public bool m_BattleSkipTogetherAttackInput;
            public bool m_BattleSkipUniqueSkill;
            public bool m_ADVSkipOnBattle;
            public bool m_RoomSkipGreet;
            public string m_StoreReviewAppVersion = "0.0.0";
            public int m_PlayedOpenChapterId;
            public int m_SelectedPartyIndex;
            public int m_RetireTipsIdx = -1;
            public bool m_OccurredTrainingPrepare;
            public bool m_Agreement;
            public List<UISortParam> m_UISortParams;
            public List<UIFilterParam> m_UIFilterParams;
            public byte[] reserve = new byte[96];
        };

        //暗号字符を定義
        private static readonly string PasswordChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        private static void EncryptAes(byte[] src, string encryptKey, int pwSize, out string pw, out byte[] dst)
        {
            // A fresh random password doubles as the IV, and it is returned through pw so Save can
            // store it.
            pw = CreatePassword(pwSize);
            dst = null;
            using (RijndaelManaged rijndael = new RijndaelManaged())
            {
                rijndael.Padding = PaddingMode.PKCS7;
                rijndael.Mode = CipherMode.CBC;
                // With a 256-bit key and a 128-bit block, encryptKey must encode to 32 bytes and
                // pw to 16.
                rijndael.KeySize = 256;
                rijndael.BlockSize = 128;
                byte[] key = Encoding.UTF8.GetBytes(encryptKey);
                byte[] iv = Encoding.UTF8.GetBytes(pw);
                using (ICryptoTransform encryptor = rijndael.CreateEncryptor(key, iv))
                using (MemoryStream msEncrypt = new MemoryStream())
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                {
                    csEncrypt.Write(src, 0, src.Length);
                    // FlushFinalBlock writes the PKCS7 padding, so the output is a multiple of 16
                    // bytes and longer than src: 40 bytes in give 48 out, and 48 in give 64.
                    csEncrypt.FlushFinalBlock();
                    dst = msEncrypt.ToArray();
                }
            }
        }

        private static void DecryptAes(byte[] src, string encryptKey, string pw, out byte[] dst)
        {
            // The buffer is sized to the ciphertext, which is longer than the plain data by the
            // padding, so the bytes past the decrypted data stay zero.
            dst = new byte[src.Length];
            using (RijndaelManaged rijndael = new RijndaelManaged())
            {
                rijndael.Padding = PaddingMode.PKCS7;
                rijndael.Mode = CipherMode.CBC;
                rijndael.KeySize = 256;
                rijndael.BlockSize = 128;
                byte[] key = Encoding.UTF8.GetBytes(encryptKey);
                byte[] iv = Encoding.UTF8.GetBytes(pw);
                using (ICryptoTransform decryptor = rijndael.CreateDecryptor(key, iv))
                using (MemoryStream msDecrypt = new MemoryStream(src))
                using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                {
                    // With throwOnEndOfStream false, ReadAtLeast reads until dst is full or the
                    // stream ends, so a plaintext shorter than dst raises no error.
                    csDecrypt.ReadAtLeast(dst, dst.Length, false);
                }
            }
        }

        /// <summary>
        /// 作りたい文字列の長さを指定すれば、暗号化されたパスワードが作られる
        /// </summary>
        /// <param name="count">作りたい文字列の長さ</param>
        /// <returns>生成したパスワード</returns>
        private static string CreatePassword(int count)
        {
            StringBuilder builder = new StringBuilder(count);

            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                byte[] randomByte = new byte[1];
                // Builds count characters, each picked by one random byte modulo the 62-character
                // alphabet: a byte of 200 picks index 200 % 62 = 14.
                for (int i = count - 1; i >= 0; i--)
                {
                    rng.GetBytes(randomByte);
                    char c = PasswordChars[randomByte[0] % PasswordChars.Length];
                    builder.Append(c);
                }
            }

            return builder.ToString();
        }

		//セーブデータバージョン
        private readonly SaveDataVersion m_LatestVersion = SaveDataVersion._171130;
    }
}
