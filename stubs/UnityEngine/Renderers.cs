// Stand-in for Unity's renderer components: Renderer, MeshRenderer, MeshFilter, SpriteRenderer,
// TextMesh and ParticleSystem. Nothing is drawn; each keeps the values src sets and reads back.
namespace UnityEngine
{
	/// <summary>
	/// Values are only stored and nothing is drawn, and material returns the assigned object
	/// itself, whereas Unity's Renderer.material hands back a per-renderer copy of the shared
	/// material.
	/// </summary>
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material m_Material;
		[SerializeField] int m_SortingLayerID;
		[SerializeField] string m_SortingLayerName = "Default";
		[SerializeField] int m_SortingOrder;
		[SerializeField] bool m_ReceiveShadows = true;
		[SerializeField] Rendering.ShadowCastingMode m_ShadowCastingMode = Rendering.ShadowCastingMode.On;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Material material { get { return m_Material; } set { m_Material = value; } }
		public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
		public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		public bool receiveShadows { get { return m_ReceiveShadows; } set { m_ReceiveShadows = value; } }
		public Rendering.ShadowCastingMode shadowCastingMode { get { return m_ShadowCastingMode; } set { m_ShadowCastingMode = value; } }
	}

	public class MeshRenderer : Renderer { }

	public sealed class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;

		public Mesh mesh { get { return m_Mesh; } set { m_Mesh = value; } }
	}

	public sealed class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	[RequireComponent(typeof(MeshRenderer))]
	public sealed class TextMesh : Component
	{
		[SerializeField] string m_Text = "";
		[SerializeField] Font m_Font;
		[SerializeField] int m_FontSize;
		[SerializeField] FontStyle m_FontStyle;
		[SerializeField] float m_OffsetZ;
		[SerializeField] TextAlignment m_Alignment;
		[SerializeField] TextAnchor m_Anchor;
		[SerializeField] float m_CharacterSize = 1f;
		[SerializeField] float m_LineSpacing = 1f;
		[SerializeField] float m_TabSize = 4f;
		[SerializeField] bool m_RichText = true;
		[SerializeField] Color m_Color = Color.white;

		public string text { get { return m_Text; } set { m_Text = value; } }
		public Font font { get { return m_Font; } set { m_Font = value; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
		public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
		public float offsetZ { get { return m_OffsetZ; } set { m_OffsetZ = value; } }
		public TextAlignment alignment { get { return m_Alignment; } set { m_Alignment = value; } }
		public TextAnchor anchor { get { return m_Anchor; } set { m_Anchor = value; } }
		public float characterSize { get { return m_CharacterSize; } set { m_CharacterSize = value; } }
		public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
		public float tabSize { get { return m_TabSize; } set { m_TabSize = value; } }
		public bool richText { get { return m_RichText; } set { m_RichText = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	/// <summary>Particles are missing art: Play only marks the system playing until Stop or Pause.</summary>
	public sealed class ParticleSystem : Component
	{
		[SerializeField] bool m_Loop = true;
		[SerializeField] bool m_PlayOnAwake = true;
		[SerializeField] float m_StartSize = 1f;
		bool playing;

		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }
		public bool isPlaying { get { return playing; } }

		/// <summary>
		/// Play only sets the isPlaying flag and emits nothing, and Stop and Pause both just clear
		/// it.
		/// </summary>
		public void Play() { playing = true; }
		public void Pause() { playing = false; }
		public void Stop() { playing = false; }
	}
}
