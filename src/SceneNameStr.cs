/*
 * When it starts, puts this object's renderer in the UI sorting layer at order 5.
 */
using UnityEngine;

public class SceneNameStr : MonoBehaviour {

	void Start () {
        gameObject.GetComponent<Renderer>().sortingLayerName = "UI";
        gameObject.GetComponent<Renderer>().sortingOrder = 5;
    }
}
