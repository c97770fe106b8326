using UnityEngine;
using Quarotor.Foundation;
using Quarotor.GameMain;
using Quarotor.Common.GUI;
using Quarotor.Common.Resource;
using Quarotor.Utility;

/// <summary>
/// Holds only empty Start and Update methods.
/// </summary>
public class PromotionDirector : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
