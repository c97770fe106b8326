/*
 * Draws an outline behind a TextMesh by creating eight child TextMesh copies in Start. Each
 * LateUpdate, every child copies the parent's text settings and color alpha and is placed at a
 * fixed pixel offset around the parent's screen position. Offsets are applied in screen space and
 * converted back to world space through the main camera, so the outline width stays constant in
 * pixels whatever the distance.
 */
using UnityEngine;

namespace Quarotor.Common.GUI {
	[RequireComponent(typeof(TextMesh))]
	public class TextMeshOutline : MonoBehaviour {
		[SerializeField] float pixelSize = 1.0f;
		[SerializeField] Color outlineColor = Color.black;
		/// <summary>
		/// One copy per compass direction: four straight offsets and four diagonals.
		/// </summary>
		const int NumOfOutLineObject = 8;
 
		TextMesh textMesh;
		MeshRenderer meshRenderer;
 
		void Awake () {
			textMesh = GetComponent<TextMesh>();
			meshRenderer = GetComponent<MeshRenderer>();
		}

		void Start () {
			for (int i = 0; i < NumOfOutLineObject; i++) {
				GameObject child = new GameObject("OutLine", new System.Type[]{typeof(TextMesh)});
				child.transform.parent = transform;
				child.transform.localScale = Vector3.one;
				child.transform.localEulerAngles = Vector3.zero;
				child.layer = gameObject.layer;

				MeshRenderer childMesh = child.GetComponent<MeshRenderer>();
				// Each child gets its own copy of the parent's material, so the children do not
				// share one material instance.
				childMesh.material= new Material(meshRenderer.material);
				childMesh.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
				childMesh.receiveShadows = false;
				// One below the parent's order, so the outline copies draw behind the main text
				// within the same sorting layer.
				childMesh.sortingOrder = transform.GetComponent<MeshRenderer>().sortingOrder - 1;
				childMesh.sortingLayerName = meshRenderer.sortingLayerName;
			}
		}

		void LateUpdate () {
			// The screen point's z keeps the parent's depth, so ScreenToWorldPoint returns points
			// on the same depth plane.
			Vector3 screenPoint = Camera.main.WorldToScreenPoint(transform.position);
			
			// The alpha is the square of the text alpha, so the outline fades faster. A text alpha
			// of 0.5 gives an outline alpha of 0.25.
			outlineColor.a = textMesh.color.a * textMesh.color.a;
			
			// This walks over every child. GetOffset wraps the index modulo 8, so any extra
			// children reuse the same eight directions.
			for (int i = 0; i < transform.childCount; i ++) {
				TextMesh tm = transform.GetChild(i).GetComponent<TextMesh>();
				tm.color = outlineColor;
				tm.text = textMesh.text;
				tm.alignment = textMesh.alignment;
				tm.anchor = textMesh.anchor;
				tm.characterSize = textMesh.characterSize;
				tm.font = textMesh.font;
				tm.fontSize = textMesh.fontSize;
				tm.fontStyle = textMesh.fontStyle;
				tm.richText = textMesh.richText;
				tm.tabSize = textMesh.tabSize;
				tm.lineSpacing = textMesh.lineSpacing;
				tm.offsetZ = textMesh.offsetZ;

				Vector3 offsetPosition = GetOffset(i) * pixelSize;
				Vector3 worldPoint = Camera.main.ScreenToWorldPoint(screenPoint + offsetPosition);
				tm.transform.position = worldPoint;

				MeshRenderer childMesh = transform.GetChild(i).GetComponent<MeshRenderer>();
				childMesh.sortingLayerID = meshRenderer.sortingLayerID;
				childMesh.sortingLayerName = meshRenderer.sortingLayerName;
			}
		}

		Vector3 GetOffset(int index) {
			switch (index % NumOfOutLineObject) {
			case 0: return new Vector3(0, 1, 0);
			// The diagonals use 0.75 on each axis rather than 1, which keeps them at about the
			// straight-offset distance (about 1.06 instead of 1.41).
			case 1: return new Vector3(0.75f, 0.75f, 0);
			case 2: return new Vector3(1, 0, 0);
			case 3: return new Vector3(0.75f, -0.75f, 0);
			case 4: return new Vector3(0, -1, 0);
			case 5: return new Vector3(-0.75f, -0.75f, 0);
			case 6: return new Vector3(-1, 0, 0);
			case 7: return new Vector3(-0.75f, 0.75f, 0);
			}
			return Vector3.zero;
		}

		/// <summary>
		/// The alpha of the given color is overwritten in the next LateUpdate by the value derived
		/// from the text alpha.
		/// </summary>
		public void SetOutLineColor (Color color) {
			this.outlineColor = color;
		}
	}
}
