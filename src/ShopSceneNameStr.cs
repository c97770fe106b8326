/*
 * Puts this object's renderer on the UI sorting layer at order 1.
 */
using UnityEngine;

public class ShopSceneNameStr : MonoBehaviour {
    void Start () {
        gameObject.GetComponent<Renderer> ().sortingLayerName = "UI";
        gameObject.GetComponent<Renderer> ().sortingOrder = 1;
    }
}
