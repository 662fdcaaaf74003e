/*
 * Makes a model pulse in brightness. The constructor collects every MsbHandler under the given
 * node. Each update while active sets the mesh color of every handled object to a gray that
 * follows a cosine over m_BlinkMaxTime seconds. After SetEndMark, the next update resets every
 * mesh color to white with its alpha kept, drops the handlers and stops.
 */
using UnityEngine;

namespace Star
{
	public class TownPartsModelBlink :  ITownPartsAction
	{
        public enum eCalcStep
        {
            Init = 0,
            Calc,
            End,
        }

        eCalcStep m_CalcStep;

        MsbHandler[] m_MsbHndl;

        float m_Per;
        float m_Line;
        float m_BlinkTime;

        float m_BlinkMaxTime;


		/// <summary>
		/// fper scales the pulse and fline is its floor, so the gray runs from fline up to fline
		/// plus fper.
		/// </summary>
		public TownPartsModelBlink(GameObject phitnode,float fper,float fline,float fblinktime = 1.0f)
		{
            m_Active = true;
            
            m_CalcStep = eCalcStep.Init;

            m_Per = fper;
            m_Line = fline;

            m_BlinkMaxTime = fblinktime;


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
                        // The first update only advances the step; blinking begins on the second
                        // update.
                        m_CalcStep = eCalcStep.Calc;
                    }

                    break;
                case eCalcStep.Calc:
                    m_BlinkTime += Time.deltaTime;
                    // Wraps by subtraction to keep the phase, e.g. with a 1-second cycle, 1.2
                    // seconds becomes 0.2.
                    if (m_BlinkTime >= m_BlinkMaxTime)
                    {
                        m_BlinkTime -= m_BlinkMaxTime;
                    }
                    if (!m_Active)
                    {

                        m_BlinkTime = 0.0f;

                        //オブジェクトのブリンク復帰
                        ResetBlinkModel();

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
            // A non-positive fblinktime would make this division meaningless, so callers pass a
            // positive cycle length.
            float val = m_BlinkTime / m_BlinkMaxTime;     //0.0～1.0

            int i,j;
            int max;
            int nummax;
            Color color = Color.white;

            MsbObjectHandler handle;

            // The cosine term is 1 at the cycle's start and end and 0 at mid-cycle; e.g. fper 0.5
            // and fline 0.5 give 1.0 at val 0 and 0.5 at val 0.5.
            color.r = color.g = color.b = (Mathf.Cos(val * Mathf.PI * 2.0f) * 0.5f + 0.5f) * m_Per + m_Line;
            color.a = 1.0f;

            max = m_MsbHndl.Length;
            for (i = 0; i < max; i++)
            {
                nummax = m_MsbHndl[i].GetMsbObjectHandlerNum();
                for (j = 0; j < nummax; j++)
                {

                    handle = m_MsbHndl[i].GetMsbObjectHandler(j);
               

                    // Only RGB is driven; each object's current alpha is copied in, so the blink
                    // leaves transparency alone.
                    color.a = handle.GetWork().m_MeshColor.a;
                    handle.GetWork().m_MeshColor = color;


                }
            }

        }

        /// <summary>
        /// ブリンクしているモデルをブリンク復帰させる
        /// </summary>
        void ResetBlinkModel()
        {
            int i, j;
            int max;
            int nummax;
            Color color = Color.white;

            MsbObjectHandler handle;

            max = m_MsbHndl.Length;
            for (i = 0; i < max; i++)
            {
                nummax = m_MsbHndl[i].GetMsbObjectHandlerNum();
                for (j = 0; j < nummax; j++)
                {
                    handle = m_MsbHndl[i].GetMsbObjectHandler(j);

                    // Sets RGB back to white while keeping each object's current alpha.
                    color.a = handle.GetWork().m_MeshColor.a;
                    handle.GetWork().m_MeshColor = color;
                }
            }

        }

	}
}
