/*
 * Inspector values only: colour corrections default on, and bloom defaults off with zero threshold
 * offset, offset and intensity.
 */
using UnityEngine;

namespace Star
{
	// カメラのポストエフェクト設定(色調補正・ブルーム). 描画はしないので値を持つだけ.
	public class PostProcessRenderer : MonoBehaviour
	{
		public bool enableCorrectToneCurve = true;
		public bool enableCorrectContrast = true;
		public bool enableCorrectBrightness = true;
		public bool enableCorrectChroma = true;
		public bool enableCorrectColorBlend = true;
		public bool enableBloom = false;
		public float bloomBrightThresholdOffset = 0f;
		public float bloomOffset = 0f;
		public float bloomIntensity = 0f;
	}
}
