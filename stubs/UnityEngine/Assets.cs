// Stand-in for the Unity engine's assets (Resources, TextAsset, AudioClip, Texture2D, Sprite,
// Material, Mesh, MeshFilter). Resources load from the Resources folder copied beside the build;
// prefabs come from builders that the player registers under their paths.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		private static readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
		private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

		public static void RegisterPrefab(string path, GameObject prefab)
		{
			_prefabs[path] = prefab;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path) as T;
		}

		/// <summary>
		/// A prefab, a WAV file as an AudioClip, or any other file as a TextAsset; a missing
		/// resource loads as null. A loaded asset is kept until it is unloaded.
		/// </summary>
		public static Object Load(string path)
		{
			GameObject prefab;
			if (_prefabs.TryGetValue(path, out prefab))
			{
				return prefab;
			}
			Object asset;
			if (_loaded.TryGetValue(path, out asset))
			{
				return asset;
			}
			string directory = Path.Combine(folder, Path.GetDirectoryName(path));
			string file = Directory.Exists(directory)
				? Directory.GetFiles(directory).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
				: null;
			if (file == null)
			{
				return null;
			}
			byte[] bytes = File.ReadAllBytes(file);
			asset = Path.GetExtension(file) == ".wav" ? (Object)new AudioClip(bytes) : new TextAsset(bytes);
			asset.name = Path.GetFileName(path);
			_loaded[path] = asset;
			return asset;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			_loaded.Clear();
			return new AsyncOperation { progress = 1, isDone = true };
		}

		public static void UnloadAsset(Object asset)
		{
			foreach (string path in _loaded.Where(p => ReferenceEquals(p.Value, asset)).Select(p => p.Key).ToArray())
			{
				_loaded.Remove(path);
			}
		}
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; private set; }

		public TextAsset(byte[] bytes)
		{
			this.bytes = bytes;
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}
	}

	/// <summary>
	/// A sound; its length comes from its WAV header.
	/// </summary>
	public class AudioClip : Object
	{
		public float length { get; private set; }

		internal AudioClip(byte[] wav)
		{
			int byteRate = 0;
			for (int at = 12; at + 8 <= wav.Length; at += 8 + BitConverter.ToInt32(wav, at + 4))
			{
				string chunk = Encoding.ASCII.GetString(wav, at, 4);
				if (chunk == "fmt ")
				{
					byteRate = BitConverter.ToInt32(wav, at + 16);
				}
				else if (chunk == "data" && byteRate > 0)
				{
					length = BitConverter.ToInt32(wav, at + 4) / (float)byteRate;
				}
			}
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public enum TextureFormat
	{
		RGBA32 = 4
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Takes a PNG's size from its header; anything else is refused.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
			{
				return false;
			}
			width = BigEndian(data, 16);
			height = BigEndian(data, 20);
			return true;
		}

		private static int BigEndian(byte[] data, int at)
		{
			return data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3];
		}
	}

	/// <summary>
	/// Art is not drawn here: a sprite is known by its name.
	/// </summary>
	public class Sprite : Object
	{
		public Sprite(string name)
		{
			this.name = name;
		}
	}

	public class Material : Object
	{
		public Material(string name)
		{
			this.name = name;
		}
	}

	public class Mesh : Object
	{
		private Vector3[] _vertices = new Vector3[0];

		/// <summary>
		/// A copy, as the engine hands out.
		/// </summary>
		public Vector3[] vertices
		{
			get { return (Vector3[])_vertices.Clone(); }
			set { _vertices = (Vector3[])value.Clone(); }
		}

		public int[] triangles { get; set; } = new int[0];

		/// <summary>
		/// Needs one entry a vertex, else the engine refuses it with an error; nothing here draws the
		/// mesh, so only the length is checked.
		/// </summary>
		public Vector2[] uv
		{
			set
			{
				if (value.Length != _vertices.Length)
				{
					Debug.LogError("Mesh.uv: " + value.Length + " entries for " + _vertices.Length + " vertices; not set");
				}
			}
		}

		/// <summary>
		/// The renderer's work: no renderer is rebuilt here, so nothing is done.
		/// </summary>
		public void RecalculateNormals()
		{
		}

		/// <summary>
		/// The renderer's work: no renderer is rebuilt here, so nothing is done.
		/// </summary>
		public void RecalculateBounds()
		{
		}

		/// <summary>
		/// Reorders the mesh for the graphics card; with no graphics card there is nothing to do.
		/// </summary>
		public void Optimize()
		{
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}
}
