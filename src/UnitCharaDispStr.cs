/*
 * When it starts, puts this object's renderer in the UI sorting layer at order 20.
 */
using UnityEngine;

public class UnitCharaDispStr : MonoBehaviour {


	void Start () {

        gameObject.GetComponent<Renderer>().sortingLayerName = "UI";
        gameObject.GetComponent<Renderer>().sortingOrder = 20;
	}
}
