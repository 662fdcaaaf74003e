/*
 * A spawned filter option that reports its own Idx through OnClick when its click callback fires,
 * and shows selection through CustomButton.IsDecided.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Filter
{
    public class FilterButton : MonoBehaviour
    {
        [SerializeField]
        private CustomButton m_CustomButton;

        public int Idx { get; set; }

        public event Action<int> OnClick;

        public void OnClickCallBack()
        {
            Action_Ext.Call(OnClick, Idx);
        }

        public void SetDecided(bool flag)
        {
            m_CustomButton.IsDecided = flag;
        }
    }
}
