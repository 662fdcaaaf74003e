namespace Star.UI
{
	using UnityEngine;

	/// <summary>
	/// 無限スクロールアイテム.
	/// </summary>
	public class InfiniteScrollItem : MonoBehaviour
	{
		#region 制御変数
		/// <summary>
		/// スクロールへの参照.
		/// </summary>
		protected InfiniteScroll m_Scroll;

		/// <summary>
		/// 項目データ.
		/// </summary>
		protected InfiniteScrollItemData m_Data;

		/// <summary>
		/// 位置指標.
		/// </summary>
		protected int m_PosIdx = 0;

		/// <summary>
		/// データ配列参照用の指標.
		/// </summary>
		protected int m_DataIdx = 0;
		#region 指標プロパティ
		/// <summary>
		/// 位置指標.
		/// </summary>
		public int PosIdx
		{
			// Slot position on the infinite strip; may be negative or beyond the data count, and
			// -1 marks a parked view.
			get{	return m_PosIdx; }
			set{	m_PosIdx = value; }
		}

		/// <summary>
		/// データ配列参照用の指標.
		/// </summary>
		public int DataIdx
		{
			// Index into the scroll's item list after wrapping; -1 means no data is applied.
			get{	return m_DataIdx; }
			set{	m_DataIdx = value; }
		}
		#endregion
		#endregion

		#region パーツ
		/// <summary>
		/// RectTransformインスタンス.
		/// </summary>
		private RectTransform m_RectTransform;
		/// <summary>
		/// RectTransformプロパティ.
		/// </summary>
		public RectTransform RectTransform
		{
			get
			{
				// Cached on first access to avoid a GetComponent lookup every frame during layout.
				if(m_RectTransform == null)
				{
					m_RectTransform = GetComponent<RectTransform>();
				}
				return m_RectTransform;
			}
		}

		/// <summary>
		/// GameObjectインスタンス.
		/// </summary>
		private GameObject m_GameObject;
		/// <summary>
		/// GameObjectプロパティ.
		/// </summary>
		public GameObject GameObject
		{
			get
			{
				if(m_GameObject == null)
				{
					m_GameObject = gameObject;
				}
				return m_GameObject;
			}
		}
		#endregion // パーツ


		#region マスタ参照用プロパティ
		/// <summary>
		/// 参照スクロール.
		/// </summary>
		public InfiniteScroll Scroll
		{
			get{	return m_Scroll; }
			set{	m_Scroll = value; }
		}
		#endregion // マスタ参照用プロパティ

		#region 継承用.
		/// <summary>
		/// インスタンス化したとき.通常はゲームオブジェクト使い回すので使える
		/// </summary>
		public virtual void Setup()
		{
		}

		/// <summary>
		/// データを割り当てたとき.
		/// </summary>
		public virtual void Apply(InfiniteScrollItemData data)
		{
			// Called only when a view takes different data; overrides should refresh all visuals
			// here.
			m_Data = data;
		}

		/// <summary>
		/// データが無くなるなど後処理.
		/// ※使い回すので毎回までしない方がいい
		/// </summary>
		public virtual void Destroy()
		{
		}
		#endregion // 継承用.
	}
}
