using UnityEngine;

namespace Star.UI.GachaPlay
{
	/// <summary>
	/// 高レア出現時のカットイン. 絵は出さない.
	/// </summary>
	public class GachaAppearCutIn : MonoBehaviour
	{
		public void Destroy()
		{
			gameObject.SetActive(false);
		}
	}
}
