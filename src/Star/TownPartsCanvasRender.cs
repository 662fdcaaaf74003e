/*
 * A UI Graphic that draws any textured triangle mesh. SetMesh copies the caller's vertex, UV and
 * index arrays, a tint and a texture into fields. OnPopulateMesh rebuilds the VertexHelper from
 * those copies whenever the canvas regenerates geometry. Every vertex takes the Graphic's single
 * color, so SetColor retints the whole mesh at once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
	[RequireComponent(typeof(CanvasRenderer))]
	[RequireComponent(typeof(RectTransform))]
	public class TownPartsCanvasRender : Graphic
	{
        public Vector3[] m_Vertex;
        public Vector2[] m_UV;
        public int[] m_Index;
        public Texture m_SetTex;
        public int m_VertNum;
        public int m_TriNum;

		public void SetMesh(Vector3[] pvert,Vector2[] puv,int[] pindex,Color fcolor,Texture ptex)
        {
            int i;

            // Indices past the last full triple are dropped: seven indices give two triangles and
            // six copied indices.
            m_TriNum = pindex.Length/3;
            m_Index = new int[m_TriNum*3];
            for (i=0;i<m_TriNum*3;i++)
            {
                m_Index[i] = pindex[i];
            }
            this.color = fcolor;
            m_VertNum = pvert.Length;
            m_SetTex = ptex;

            m_Vertex = new Vector3[m_VertNum];
            m_UV = new Vector2[m_VertNum];

            // puv must hold at least as many entries as pvert, since both are read with the same
            // index.
            for (i=0;i<m_VertNum;i++)
            {
                m_Vertex[i] = pvert[i];
                m_UV[i] = puv[i];
            }
           
        }
        public void SetColor(Color fcol)
        {
            this.color = fcol;
        }
		protected override void OnPopulateMesh(VertexHelper vbo)
		{
			UIVertex tmpVert = UIVertex.simpleVert;

			vbo.Clear();

            for (int i = 0; i < m_VertNum; i++ )
            {
                tmpVert.position = m_Vertex[i];
                tmpVert.color   = this.color;
                // mainTexture returns m_SetTex, so these UVs sample the texture passed to SetMesh.
                tmpVert.uv0 = m_UV[i];
                vbo.AddVert(tmpVert);
            }
            for (int i = 0; i < m_TriNum; i++ )
            {
                vbo.AddTriangle(m_Index[(i * 3) +0], m_Index[(i * 3) +1], m_Index[(i * 3) +2]);
            }
		}

        public override Texture mainTexture
        {
            get 
            {
                return m_SetTex;
            }
        }
        
	}
}
