// Stand-in for the game engine (not the engine): rendering is only recorded as state: materials and
// their colours, widths, line points, lights, cameras, particle systems playing or not.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader named after it in this stub, unlike Unity, where a shader
		/// that cannot be found gives null.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object { }

	public sealed class MovieTexture : Texture
	{
		public bool loop;

		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
	}

	public sealed class Sprite : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Texture mainTexture;

		public Material(Shader shader) { name = shader == null ? "" : shader.name; }

		public Material(Material source)
		{
			name = source.name;
			CopyPropertiesFromMaterial(source);
		}

		/// <summary>
		/// True only for colours set on or copied into this material, unlike Unity, where the
		/// properties the shader declares decide.
		/// </summary>
		public bool HasProperty(string propertyName) { return colors.ContainsKey(propertyName); }

		public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : Color.clear; }

		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }

		public void CopyPropertiesFromMaterial(Material mat)
		{
			colors.Clear();
			foreach (KeyValuePair<string, Color> pair in mat.colors) colors[pair.Key] = pair.Value;
			mainTexture = mat.mainTexture;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];
		public string sortingLayerName = "Default";
		public int sortingOrder;
		[System.NonSerialized] Material[] instances;

		internal override bool IsEnabled { get { return enabled; } }

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { sharedMaterials = new[] { value }; instances = null; }
		}

		// This renderer's own copies of its materials, made on first read.
		public Material[] materials
		{
			get
			{
				if (instances == null)
				{
					if (sharedMaterials.Length == 0) sharedMaterials = new[] { new Material(Shader.Find("Default-Material")) };
					instances = System.Array.ConvertAll(sharedMaterials, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });
				}
				return (Material[])instances.Clone();
			}
			set
			{
				sharedMaterials = (Material[])value.Clone();
				instances = null;
			}
		}

		public Material material { get { return materials[0]; } set { sharedMaterial = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
		public float startWidth = 1f;
		public float endWidth = 1f;
	}

	public class LineRenderer : Renderer
	{
		[System.NonSerialized] Vector3[] points = new Vector3[2];

		public int positionCount { get { return points.Length; } set { System.Array.Resize(ref points, value); } }

		public void SetVertexCount(int count) { positionCount = count; }

		public void SetPosition(int index, Vector3 position) { points[index] = position; }

		public Vector3 GetPosition(int index) { return points[index]; }
	}

	public class ParticleSystem : Component
	{
		public bool loop = true;
		public float duration = 5f;
		public bool playOnAwake = true;
		public bool enableEmission = true;
		[System.NonSerialized] bool playing, paused;
		[System.NonSerialized] float elapsed;

		public bool isPlaying { get { return playing && !paused; } }

		/// <summary>
		/// IsAlive is just the playing flag in this stub; in Unity a system that has stopped
		/// emitting stays alive while any of its particles remain.
		/// </summary>
		public bool IsAlive() { return playing; }

		public void Play()
		{
			if (!paused) elapsed = 0f;
			playing = true;
			paused = false;
		}

		public void Pause() { paused = playing; }

		public void Stop()
		{
			playing = false;
			paused = false;
		}

		internal override void EngineEnable() { if (playOnAwake) Play(); }

		internal override void EngineDisable() { Stop(); }

		internal override void EngineTick(float deltaTime, float unscaledDeltaTime)
		{
			if (!isPlaying || loop) return;
			elapsed += deltaTime;
			if (elapsed >= duration) Stop();
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
		public float range = 10f;
	}

	[System.Flags]
	public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

	public class Camera : Behaviour
	{
		public DepthTextureMode depthTextureMode;

		// The first enabled camera on an active object tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Component c in World.LiveComponents(typeof(Camera)))
					if (((Camera)c).enabled && c.gameObject.tag == "MainCamera") return (Camera)c;
				return null;
			}
		}
	}

	public static class Gizmos
	{
		// Stand-in only: the segments drawn, for the host part to read.
		public static readonly List<KeyValuePair<Vector3, Vector3>> lines = new List<KeyValuePair<Vector3, Vector3>>();

		public static void DrawLine(Vector3 from, Vector3 to) { lines.Add(new KeyValuePair<Vector3, Vector3>(from, to)); }
	}
}
