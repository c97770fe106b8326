/*
 * Puts this object's renderer on the "MonitorDisp" sorting layer with order 6.
 */
using UnityEngine;

public class UnitNameStr : MonoBehaviour {

	// Use this for initialization
	void Start () {
		gameObject.GetComponent<Renderer>().sortingLayerName = "MonitorDisp";
		gameObject.GetComponent<Renderer>().sortingOrder = 6;

	}
}
