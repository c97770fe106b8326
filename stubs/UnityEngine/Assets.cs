// Stand-in for Unity's asset types that src names: Texture, Texture2D, Sprite, Material, Mesh,
// AudioClip and Font. The art and sound are missing: each is a blank object named after its
// path; a texture knows only its size, a clip lasts no time.
namespace UnityEngine
{
	public class Texture : Object
	{
		internal Texture() { }

		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		internal Texture2D() { }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public sealed class Sprite : Object
	{
		Texture2D m_Texture;

		internal Sprite() { }

		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }

		/// <summary>The texture the sprite was cut from; a blank one named after the sprite if it was loaded blank.</summary>
		public Texture2D texture
		{
			get
			{
				if (m_Texture == null)
				{
					m_Texture = new Texture2D(0, 0);
					m_Texture.name = name;
				}
				return m_Texture;
			}
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite sprite = new Sprite();
			sprite.m_Texture = texture;
			sprite.rect = rect;
			sprite.pivot = pivot;
			if (texture != null)
			{
				sprite.name = texture.name;
			}
			return sprite;
		}
	}

	public class Material : Object
	{
		internal Material() { }

		/// <summary>A copy of source (its name only: there are no shader values here).</summary>
		public Material(Material source)
		{
			if (source != null)
			{
				name = source.name;
			}
		}
	}

	public sealed class Mesh : Object
	{
		public Mesh() { vertices = new Vector3[0]; triangles = new int[0]; }

		public Vector3[] vertices { get; set; }
		public int[] triangles { get; set; }
	}

	public sealed class AudioClip : Object
	{
		internal AudioClip() { }

		/// <summary>The sound is missing: every clip lasts no time.</summary>
		public float length { get { return 0f; } }
	}

	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
	}
}
