using UnityEngine;

//オーダーを決めるだけ
public class ParticleSort : MonoBehaviour {

	public  int order;

	// Use this for initialization
	void Start () {
		// Puts the renderer on the "UI" sorting layer; order only sorts within that layer.
		gameObject.GetComponent<Renderer>().sortingLayerName = "UI";
		gameObject.GetComponent<Renderer>().sortingOrder = order;
	}
}
