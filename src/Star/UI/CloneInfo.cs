/*
 * Holds serializable settings for instantiating a prefab so that the clone takes the position and
 * size of a placeholder RectTransform. BCloneInfo gives no-op or default virtual members, so
 * callers can hold different generic instances through one base type. CloneInfo<CloneType>
 * overrides Setup, which must run before the position setters because they act on the clone it
 * creates.
 */
using System;
using UnityEngine;

namespace Star.UI
{
    /// <summary>
    /// フィットしながらクローンを作る情報を持つクラス群.
    /// </summary>
    [Serializable]
    public class BCloneInfo
    {
        public virtual void Setup(Transform parent) { }

        public virtual bool IsExistPrefab() { return false; }

        public virtual void SetLocalPositionX(float x) { }

        public virtual void SetLocalPositionY(float y) { }

        public virtual float GetAxisRange() { return 0.0f; }

        public virtual int GetDepth() { return -1; }
    }

    [Serializable]
    public class CloneInfo<CloneType> : BCloneInfo where CloneType : MonoBehaviour
    {
        public CloneType m_Prefab;
        public RectTransform m_FitCloneRect;

        [HideInInspector]
        public CloneType m_Clone;

        public override void Setup(Transform parent)
        {
            if (m_Prefab == null) { return; }
            if (m_FitCloneRect == null) { return; }
            // The placeholder's rect size is read before its anchors change, so the resize below
            // keeps its width and height.
            var prefabRect = m_FitCloneRect.rect;

            // アンカーを止めた状態でサイズを変更するため、一時的に代用.
            m_FitCloneRect.anchorMin = m_Prefab.GetComponent<RectTransform>().anchorMin;
            m_FitCloneRect.anchorMax = m_Prefab.GetComponent<RectTransform>().anchorMax;
            m_FitCloneRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, prefabRect.width);
            m_FitCloneRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, prefabRect.height);

            // The clone is parented with worldPositionStays false and takes the placeholder's
            // local position and sizeDelta, which line up because both now use the prefab's
            // anchors.
            m_Clone = UnityEngine.Object.Instantiate(m_Prefab, parent, false);
            m_Clone.transform.localPosition = m_FitCloneRect.localPosition;
            m_Clone.GetComponent<RectTransform>().sizeDelta = m_FitCloneRect.sizeDelta;
        }

        public override bool IsExistPrefab()
        {
            return (m_Prefab != null);
        }

        public override void SetLocalPositionX(float x)
        {
            m_Clone.transform.localPosX(x);
        }

        public override void SetLocalPositionY(float y)
        {
            m_Clone.transform.localPosY(y);
        }
    }
}
