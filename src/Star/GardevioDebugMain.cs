/*
 * Times how long the effect pack "btl_always" takes to load. The step machine moves from Step_0
 * straight to Step_1, where it idles while OnGUI shows a Start button. Pressing the button sets
 * Step_2, which requests the pack and starts a stopwatch. Step_3 polls the effect manager until
 * nothing is loading, logs the elapsed time and returns to Step_1, so the test can be repeated.
 */
using UnityEngine;
using Master;
using Master.Table;

namespace Star
{
    public class GardevioDebugMain : MonoBehaviour
    {
        private enum eStep
        {
            None = -1,

            Step_0, // Initialize.
            Step_1,
            Step_2, // Start test.
            Step_3, // Wait test.
            Step_4,
        }

        private eStep m_Step = eStep.None;
        private System.Diagnostics.Stopwatch m_Stopwatch;

        void Start()
        {
            m_Step = eStep.Step_0;
        }

        void Update()
        {
            switch( m_Step )
            {
                case eStep.Step_0:
                {
                    if ( SingletonMonoBehaviour<GameSystem>.Inst != null 
                      && !SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable() )
                    {
                    }
                    
                    m_Step = eStep.Step_1;
                }
                break;

                case eStep.Step_1:
                {
                }
                break;

                case eStep.Step_2:
                {
                    SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.LoadPack("btl_always");

                    // A fresh stopwatch for each run, so every measurement starts at zero.
                    m_Stopwatch = new System.Diagnostics.Stopwatch();
                    m_Stopwatch.Start();

                    Debug.LogFormat(String_Ext.Cyan(" >>> Start."));

                    m_Step = eStep.Step_3;
                }
                break;

                case eStep.Step_3:
                {
                    // Polls each frame; the stopwatch keeps running until the effect manager
                    // reports that no loading is in progress.
                    if(SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.IsLoadingAny())
                    {
                        break;
                    }

                    m_Stopwatch.Stop();
                    // Logs both whole milliseconds and the TimeSpan form of the same duration.
                    Debug.LogFormat(String_Ext.Cyan(" >>> 経過時間:{0}ms ({1}s)"), m_Stopwatch.ElapsedMilliseconds, m_Stopwatch.Elapsed);

                    m_Step = eStep.Step_1;
                }
                break;
            }
        }

        void OnGUI()
        {
            if( m_Step == eStep.Step_1 )
            {
                // The button is drawn only while idle in Step_1, so a new run cannot start while a
                // load is being timed.
                if ( GUI.Button(new Rect(20, 20, 200, 50), "Start") )
                {
                    m_Step = eStep.Step_2;
                }
            }
        }
    }
}
