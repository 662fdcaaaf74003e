/*
 * Builds a line mesh of an fsizex by fsizey tile grid and attaches it to the object with a mesh
 * filter and renderer.
 */
using UnityEngine;

namespace Star
{
	public class RoomGridRender : MonoBehaviour
	{
		Mesh		m_GridLine;
		Material	m_Material;
		MeshRenderer m_Render;

		/// <summary>
		/// グリッドタイル作成
		/// </summary>
		static public GameObject CreateGridTile( int fsizex , int fsizey )
		{
			GameObject pret = new GameObject("Grid");
			RoomGridRender mesh = pret.AddComponent<RoomGridRender>();

			mesh.CreateModel( fsizex , fsizey );

			return pret;
		}

		/// <summary>
		/// 配置グリッドモデル作成
		/// </summary>
		public void CreateModel( int fsizex , int fsizey )
		{
			m_GridLine = new Mesh();
			m_Material = new Material(Shader.Find("Room/GridLine"));

			MeshRenderer render;
			MeshFilter filter;

			// Vertices run row by row, so corner (x, y) sits at index x + y*(fsizex+1).
			Vector3[] vertices = new Vector3[ (fsizex + 1) * (fsizey + 1) ];
			Color[] colors= new Color[ (fsizex + 1) * (fsizey + 1) ];

			int cnt,cnt2;
			int mark = 0;
			for(cnt2 = 0;cnt2 <= fsizey;cnt2++)
			{
				for(cnt = 0;cnt <= fsizex;cnt++)
				{
					vertices[mark] = RoomUtility.GridToTilePos(cnt,cnt2);
					colors[mark] = Color.white;
					mark++;
				}
			}

			// Each segment takes two indices. Each of the fsizey+1 rows has fsizex horizontal
			// segments, and each of the fsizex+1 columns has fsizey vertical ones. A 2 by 1 grid
			// needs 4 plus 3 segments, which is 14 indices.
			int[] lines = new int[ (fsizex+1) * 2 * fsizey + ((fsizey+1) * 2 * fsizex) ];
			mark = 0;
			for(cnt2 = 0;cnt2 <= fsizey;cnt2++)
			{
				for(cnt = 0;cnt < fsizex;cnt++)
				{
					lines[mark] = cnt + (cnt2 * (fsizex+1));
					lines[mark+1] = (cnt+1) + (cnt2 * (fsizex+1));
					mark += 2;
				}
			}

			for(cnt2 = 0;cnt2 <= fsizex;cnt2++)
			{
				for(cnt = 0;cnt < fsizey;cnt++)
				{
					lines[mark] = cnt2 + (cnt * (fsizex+1));
					lines[mark+1] = cnt2 + ((cnt+1) * (fsizex+1));
					mark += 2;
				}
			}

			m_GridLine.vertices = vertices;
			m_GridLine.colors = colors;
			m_GridLine.SetIndices( lines , MeshTopology.Lines , 0 );

			filter = gameObject.AddComponent<MeshFilter>();
			filter.mesh = m_GridLine;

			render = gameObject.AddComponent<MeshRenderer>();
			render.material = m_Material;
		}
	}
}
