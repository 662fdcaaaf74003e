using UnityEngine;

/// <summary>
/// 武器詳細表示
/// </summary>
public class WeaponDetailDisplay : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
