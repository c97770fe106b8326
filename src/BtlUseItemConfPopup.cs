/*
 * Empty MonoBehaviour with no-op Start and Update.
 */
using UnityEngine;

public class BtlUseItemConfPopup : MonoBehaviour 
{
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
}
