/*
 * In Start, moves the attached Renderer to the Popup sorting layer at order.
 */
using UnityEngine;

//オーダーを決めるだけ
public class PopupParticleSort : MonoBehaviour
{
	public  int order;

	// Use this for initialization
	void Start()
	{
		gameObject.GetComponent<Renderer>().sortingLayerName = "Popup";
		gameObject.GetComponent<Renderer>().sortingOrder = order;
	}
}
