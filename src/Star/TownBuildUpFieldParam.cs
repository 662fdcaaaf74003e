/*
 * One-shot command that creates the town field. It makes a TownField object under the builder,
 * sets up a Field handler with the resource ID and time category, prepares it and registers it on
 * the builder.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// 町のフィールド(地形モデルとビルドポイント)を作るコマンド
	/// </summary>
	public class TownBuildUpFieldParam : ITownEventCommand
	{
		public int m_ResourceID;
		public byte m_TimeCategory;
		private TownBuilder m_Builder;

		public TownBuildUpFieldParam(int fresid, byte ftimecategory, TownBuilder pbuilder)
		{
			m_Type = eTownRequest.BuildUp;
			m_ResourceID = fresid;
			m_TimeCategory = ftimecategory;
			m_Builder = pbuilder;
			m_Enable = true;
		}

		public override bool CalcRequest(TownBuilder pbuilder)
		{
			GameObject field = new GameObject("TownField");
			field.transform.SetParent(m_Builder.transform, false);
			ITownObjectHandler phandle = ITownObjectHandler.CreateHandler(field, TownUtility.eResCategory.Field, m_Builder);
			phandle.SetupHandle(m_ResourceID, 0, -1, 0, m_TimeCategory, true);
			// Prepare runs before SetFieldMap, so the builder receives a handler that has already
			// started preparing.
			phandle.Prepare();
			m_Builder.SetFieldMap(phandle);
			m_Enable = false;
			return m_Enable;
		}
	}
}
