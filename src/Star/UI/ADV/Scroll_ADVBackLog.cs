/*
 * Defines the data held for each log row, and the log scroll view that exposes the ADV player and
 * ruby pool its items use for character data and ruby labels.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Star.UI.ADV
{

    // 会話ログ１個ごとのデータ
    public class ADVBackLogScrollItemData : ScrollItemData
    {
		string m_ADVCharaID;
		string m_Talker;
		string m_Text;
		List<Star.ADV.ADVParser.RubyData> m_RubyList = new List<Star.ADV.ADVParser.RubyData>();

		public ADVBackLogScrollItemData()
		{
			m_ADVCharaID = string.Empty;
			m_Talker = string.Empty;
			m_Text = string.Empty;
			// The constructor leaves RubyList null, and ADVBackLogItem.ApplyData reads its Count,
			// so a list must be assigned before the row is shown.
			m_RubyList = null;
		}

		public string ADVCharaID {
			get { return m_ADVCharaID; }
			set { m_ADVCharaID = value; }
		}
		public string	Talker {
			get{ return m_Talker; } 
			set{ m_Talker = value;}
        }

        public string Text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }
		public List<Star.ADV.ADVParser.RubyData> RubyList {
			get {return m_RubyList;}
			set { m_RubyList = value;}
		}
	}

	public class ADVBackLogScroll : ScrollViewBase
	{
        [SerializeField]
        private Star.ADV.ADVPlayer m_Player;
        public Star.ADV.ADVPlayer Player
        {
            get { return m_Player; }
        }

        [SerializeField]
        private ADVRubyPool m_RubyPool;
        public ADVRubyPool RubyPool
        {
            get { return m_RubyPool; }
        }

        public override void Destroy()
        {
            // 親のデストロイメソッドを呼ぶ
            base.Destroy();

            // After the base teardown the list is refreshed, then each displayed item's icon
            // object is destroyed and the view is marked dirty.
            this.Refresh();

            for (int i = 0; i < m_DispItemList.Count; ++i)
            {
                GameObject.Destroy(m_DispItemList[i].m_ItemIconObject.gameObject);
            }
            m_IsDirty = true;
        }
    }    
}
