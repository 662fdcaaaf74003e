/*
 * Combines the pointer marker with a model blink. Like the marker action, it takes a marker from
 * the builder and places it at the parent. The first update activates the marker and sets every
 * child renderer's sorting order. Each later update pulses the mesh color of every MsbHandler
 * object under phitnode. After SetEndMark, the next update hides and returns the marker, writes
 * one final color computed at blink time 0 and stops.
 */
using UnityEngine;

namespace Star
{
	public class TownPartsModelMaker : ITownPartsAction
	{
        private TownBuilder m_Builder;
        private GameObject m_Maker;

        public enum eCalcStep
        {
            Init = 0,
            Calc,
            End,
        }

        eCalcStep m_CalcStep;

        int m_LayerID;

        MsbHandler[] m_MsbHndl;

        float m_BlinkTime;

        const float BlinkTime = 1.5f;


		public TownPartsModelMaker(TownBuilder pbuilder,Transform parent,GameObject phitnode,int flayer)
		{
            m_Builder = pbuilder;

            m_Active = true;
            
            m_CalcStep = eCalcStep.Init;

             //指差しマーク            
            m_Maker = m_Builder.GetMakerGauge();
            //マーカーはルートの場所にして、位置補正をマーカーに持たせる    
            m_Maker.transform.position = parent.position;
            
            //描画順
            m_LayerID = flayer;

            //UI上でのブリンク
            m_MsbHndl = phitnode.GetComponentsInChildren<MsbHandler>();         
		}
        public void SetEndMark()
        {
            m_Active = false;
        }

        public override bool PartsUpdate()
        {
            switch (m_CalcStep)
            {
                case eCalcStep.Init:
                    {
                        m_CalcStep = eCalcStep.Calc;
                        m_Maker.SetActive(true);

                        TownMakerPoint maker = m_Maker.GetComponent<TownMakerPoint>();
                        if (maker != null)
                        {
                            maker.SetEnable(true);
                        }

                        Renderer[] markerender = m_Maker.GetComponentsInChildren<Renderer>();
                        for (int i = 0; i < markerender.Length; i++)
                        {
                            markerender[i].sortingOrder = m_LayerID;
                        }
                    }

                    break;
                case eCalcStep.Calc:
                    m_BlinkTime += Time.deltaTime;
                    // Same 1.5-second wrap as the marker action, keeping the overshoot.
                    if (m_BlinkTime >= BlinkTime)
                    {
                        m_BlinkTime -= BlinkTime;
                    }
                    if (!m_Active)
                    {
                        TownMakerPoint maker = m_Maker.GetComponent<TownMakerPoint>();
                        if (maker != null)
                        {
                            maker.SetEnable(true);
                        }

                        //さしおわり
                        m_Maker.SetActive(false);
                        m_Builder.ReleaseMakerGauge(m_Maker);

                        // Resetting the time to 0 makes the SetBlinkModel call below produce full
                        // white, because the cosine term is 1, which returns the models to full
                        // brightness.
                        m_BlinkTime=0.0f;

                        //オブジェクトのブリンク復帰
                        SetBlinkModel();


                        // Handlers are dropped after the final write, so SetBlinkModel must not
                        // run again; End never calls it.
                        this.m_MsbHndl = null;

                        m_CalcStep = eCalcStep.End;

                    }
                    else
                    {
                        //オブジェクトをブリンク     
                        SetBlinkModel();

                    }

                    break;
                case eCalcStep.End:
                    break;


            }

            return m_Active;
        }


        void SetBlinkModel()
        {
            

            float val = m_BlinkTime / BlinkTime;     //0.0～1.0
            int i,j;
            int max;
            int nummax;
            Color color = Color.white;

            MsbObjectHandler handle;

            // Brightness stays between 0.6 and 1: it is 1 at the cycle's start and end, and at val
            // 0.5 cos π = −1 gives a term of 0, so 1 − 0.4 = 0.6.
            color.r = color.g = color.b = 1.0f - ((1.0f - (Mathf.Cos(val * Mathf.PI * 2.0f) * 0.5f + 0.5f))*0.4f);
            color.a = 1.0f; //ここで１にしないとメッシュカラーを０にしない場合時々見えなくなってしまう

            
            max = m_MsbHndl.Length;
            for (i = 0; i < max; i++)
            {
                nummax = m_MsbHndl[i].GetMsbObjectHandlerNum();
                for (j = 0; j < nummax; j++)
                {

                    handle = m_MsbHndl[i].GetMsbObjectHandler(j);

                    // Unlike the blink action, the full color with alpha 1 is written, replacing
                    // any alpha these objects had.
                    handle.GetWork().m_MeshColor = color;

                }
            }

        }

	}
}
