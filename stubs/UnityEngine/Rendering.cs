// Stand-in for the Unity engine: renderers, materials, meshes, lights, cameras and textures.
// Nothing is drawn: a renderer counts as visible while it is enabled on an active object.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;

		readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			_floats = new Dictionary<string, float>(source._floats);
		}

		public void SetFloat(string propertyName, float value) { _floats[propertyName] = value; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial = new Material();
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
		public bool receiveShadows = true;

		internal bool wasVisible;

		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

		/// <summary>
		/// As in Unity, the first access gives this renderer its own copy of the shared material.
		/// </summary>
		public Material material
		{
			get
			{
				if(!_ownsMaterial) {
					sharedMaterial = new Material(sharedMaterial);
					_ownsMaterial = true;
				}
				return sharedMaterial;
			}
		}

		bool _ownsMaterial;
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];

		public void RecalculateNormals() { }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh = new Mesh();

		bool _ownsMesh;

		public Mesh mesh
		{
			get
			{
				if(!_ownsMesh) {
					sharedMesh = new Mesh() { name = sharedMesh.name, vertices = (Vector3[])sharedMesh.vertices.Clone() };
					_ownsMesh = true;
				}
				return sharedMesh;
			}
		}
	}

	public class ParticleSystem : Component
	{
		bool _playing;

		public bool isStopped { get { return !_playing; } }

		public void Play() { _playing = true; }
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1;
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public RenderTexture targetTexture;

		/// <summary>
		/// The first enabled camera tagged "MainCamera" on an active object.
		/// </summary>
		public static Camera main
		{
			get
			{
				foreach(Camera camera in FindObjectsOfType<Camera>()) {
					if(camera.enabled && camera.CompareTag("MainCamera")) return camera;
				}
				return null;
			}
		}

		/// <summary>
		/// Nothing is drawn, so the target texture is left blank.
		/// </summary>
		public void Render()
		{
			if(targetTexture != null) targetTexture.clear();
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float height = 2 * position.z * Mathf.Sin(fieldOfView * Mathf.PI / 360) / Mathf.Cos(fieldOfView * Mathf.PI / 360);
			float width = height * Screen.width / Screen.height;
			Vector3 local = new Vector3((position.x / Screen.width - 0.5f) * width, (position.y / Screen.height - 0.5f) * height, position.z);
			return transform.position + transform.rotation * local;
		}
	}

	public enum TextureFormat { RGB24 }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class RenderTexture : Texture
	{
		internal readonly byte[] pixels;

		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			pixels = new byte[width * height * 3];
		}

		internal void clear() { System.Array.Clear(pixels, 0, pixels.Length); }
	}

	public class Texture2D : Texture
	{
		byte[] _pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
			_pixels = new byte[width * height * 3];
		}

		/// <summary>
		/// Copies a block of the active render texture into this texture at (destX, destY).
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture from = RenderTexture.active;
			for(int y = 0; y < (int)source.height; y++) {
				for(int x = 0; x < (int)source.width; x++) {
					int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
					if(sx >= from.width || sy >= from.height || dx >= width || dy >= height) continue;
					System.Array.Copy(from.pixels, (sy * from.width + sx) * 3, _pixels, (dy * width + dx) * 3, 3);
				}
			}
		}

		public void Apply() { }

		/// <summary>
		/// Rows are stored bottom-up as in Unity and written top-down, as a PNG is.
		/// </summary>
		public byte[] EncodeToPNG()
		{
			byte[] rows = new byte[_pixels.Length];
			int stride = width * 3;
			for(int y = 0; y < height; y++) System.Array.Copy(_pixels, y * stride, rows, (height - 1 - y) * stride, stride);
			using(System.IO.MemoryStream stream = new System.IO.MemoryStream()) {
				new StbImageWriteSharp.ImageWriter().WritePng(rows, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream);
				return stream.ToArray();
			}
		}
	}
}
