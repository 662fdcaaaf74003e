/*
 * Runs callbacks at set frame times. Stack queues each callback with its key, converting frames to
 * seconds at 30 frames per second. Play sorts the queue by time and fixes how many entries will
 * run. PartsUpdate then fires every due entry in order as its clock advances, so Play must follow
 * the last Stack or later entries are never counted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Star
{
    public class TownPartsFrameEvent : ITownPartsAction
    {
        public delegate bool CallEvent(int fkeycode);

        public class StackQue
        {
            public float m_Time;
            public CallEvent m_Callback;
            public int m_KeyCode;

        }

        
        List<StackQue> m_Que;

        float m_Times;
        int m_PlayIndex;
        int m_PlayMax;

        

        public TownPartsFrameEvent()
		{
            m_Active = true;

            m_Que = new List<StackQue>();
        }

        public void Stack(int frame,CallEvent pcallback,int fkeyid)
        {
            StackQue pque = new StackQue();
            // Frame 45 becomes 1.5 seconds.
            pque.m_Time = (float)frame/30.0f;
            pque.m_Callback = pcallback;
            pque.m_KeyCode = fkeyid;
            m_Que.Add(pque);
        }

        public void Play()
        {
            int max,i;
            int j;

            max = m_PlayMax = m_Que.Count;
            // Bubble sort that swaps only strictly greater times, so entries with equal times keep
            // the order they were stacked in.
            for(i=0;i < max;i++)
            {
                for(j=1;j < (max - i);j++)
                {
                    if(m_Que[j - 1].m_Time > m_Que[j].m_Time)
                    {
                        StackQue swap;

                        swap = m_Que[j];
                        m_Que[j] = m_Que[j-1];
                        m_Que[j - 1] = swap;
                    }
                }
            }
        }

        public override bool PartsUpdate()
        {
            bool result = true;
            bool isloop;
            float times;

            // With no entries, or before Play, m_PlayMax is 0 and the first update ends the
            // action.
            isloop = m_PlayIndex < m_PlayMax;
            times = m_Times;


            while(isloop)
            {
                // Several entries can fire in one update when their times have all passed, e.g. at
                // 0.5 seconds entries at 0.1 and 0.4 both run.
                if(times >= m_Que[m_PlayIndex].m_Time)
                {
                    result = m_Que[m_PlayIndex].m_Callback(m_Que[m_PlayIndex].m_KeyCode);
                    if(result)
                    {
                        m_PlayIndex ++;
                        if(m_PlayIndex >= m_PlayMax)
                        {
                            isloop = false;
                        }
                    }
                    else
                    {
                        // A callback returning false stops dispatch for this frame only; the clock
                        // still advances, the same entry is retried next update, and the action
                        // stays active until it returns true.
                        result = true;
                        isloop = false;
                    }
                }
                else
                {
                    isloop = false;
                }
            }

            if(result)
            {
                m_Times += Time.deltaTime;
            }

            if(m_PlayIndex >= m_PlayMax)
            {
                m_Active = false;
            }

            return m_Active;
        }

	}
}
