/*
 * Keeps a TextMesh's sorting order and color in line with inspector fields. OnValidate applies
 * both when values change in the editor, and Update reapplies the color every frame while
 * forceColorChange is set.
 */
using UnityEngine;

public class TextMeshEx : MonoBehaviour {

	[SerializeField]
	private int orderInLayer = 0;

	private TextMesh textSelf = null;
	private Renderer textRenderer = null;

	[SerializeField]
	private Color textColor = Color.white;

	[SerializeField]
	private bool forceColorChange = true;

	private TextMesh TextSelf
	{
		get
		{
			if (textSelf == null) {
				textSelf = GetComponent<TextMesh>();
			}

			return textSelf;
		}
	}

	private Renderer TextRenderer
	{
		get
		{
			if (textRenderer == null) {
				// The renderer is looked up once, on first access, and then reused.
				textRenderer = TextSelf.GetComponent<Renderer>();
			}

			return textRenderer;
		}
	}

	void Update() {
		// Because it is reapplied every frame, any color set elsewhere on the TextMesh is
		// overwritten.
		if (forceColorChange) {
			TextSelf.color = textColor;
		}
	}

	void OnValidate() {
		SetOrderInLayer();
		SetTextColor();
	}

	private void SetOrderInLayer() {
		TextRenderer.sortingOrder = orderInLayer;
	}

	private void SetTextColor() {
		TextSelf.color = textColor;
	}
}
