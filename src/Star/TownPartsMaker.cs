/*
 * Shows a pointer marker at a town object while the action is alive. The constructor takes a
 * marker from the builder and puts it at the parent's position. The first update activates the
 * marker, enables its TownMakerPoint and gives every child renderer the requested sorting order.
 * After SetEndMark, the next update hides the marker, hands it back to the builder and moves to
 * End. PartsUpdate returns false from the SetEndMark call onward.
 */
using UnityEngine;

namespace Star
{
	public class TownPartsMaker : ITownPartsAction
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

        Renderer[] m_MarkRender;

        float m_BlinkTime;

        /// <summary>
        /// Length of one blink cycle in seconds; m_BlinkTime wraps to stay between 0 and 1.5.
        /// </summary>
        const float BlinkTime = 1.5f;

		public TownPartsMaker(TownBuilder pbuilder,Transform parent,GameObject phitnode,int flayer)
		{
            m_Builder = pbuilder;

            m_Active = true;
            
            // Marker setup waits for the first update, so until then the marker stays as the
            // builder returned it.
            m_CalcStep = eCalcStep.Init;

             //指差しマーク            
            m_Maker = m_Builder.GetMakerGauge();
            //マーカーはルートの場所にして、位置補正をマーカーに持たせる    
            m_Maker.transform.position = parent.position;
            
            //描画順
            m_LayerID = flayer;

            m_BlinkTime = 0.0f;

            m_MarkRender = null;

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
                            // Sorting order follows flayer, so markers on higher layers draw over
                            // lower ones.
                            markerender[i].sortingOrder = m_LayerID;
                        }
                    }

                    break;
                case eCalcStep.Calc:
                    // Wraps by subtraction to keep the overshoot, e.g. 1.6 seconds becomes 0.1.
                    m_BlinkTime += Time.deltaTime;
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
                        // The marker is handed back to the builder, so m_Maker must not be used
                        // after this step.
                        m_Builder.ReleaseMakerGauge(m_Maker);

                        m_BlinkTime=0.0f;

                        //オブジェクトのブリンク復帰
                        SetBlinkHitModel();

                        // Disables and clears any renderers held in m_MarkRender before finishing.
                        if (this.m_MarkRender != null)
                        {

                            for (int i = 0; i < m_MarkRender.Length; i++)
                            {
                                if (m_MarkRender[i] != null)
                                {
                                    m_MarkRender[i].enabled = false;
                                    this.m_MarkRender[i] = null;
                                }
                            }
                            m_MarkRender = null;
                        }

                        // End does nothing, so later updates only keep returning false.
                        m_CalcStep = eCalcStep.End;

                    }
                    else
                    {
                        //オブジェクトをブリンク     
                        SetBlinkHitModel();

                    }

                    break;
                case eCalcStep.End:
                    break;


            }

            return m_Active;
        }


        void SetBlinkHitModel()
        {
            return;
        }

	}
}
