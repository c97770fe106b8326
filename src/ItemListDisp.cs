using UnityEngine;
using Quarotor.Common.LocalData;

/// <summary>
/// Shop view with no behaviour of its own beyond SHPBaseView.
/// </summary>
public class ItemListDisp : SHPBaseView {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
