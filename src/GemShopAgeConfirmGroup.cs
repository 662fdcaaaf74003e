using UnityEngine;

/// <summary>
/// Age confirmation group for the gem shop; it has no behaviour yet.
/// </summary>
public class GemShopAgeConfirmGroup : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
}
