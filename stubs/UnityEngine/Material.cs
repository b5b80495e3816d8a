// Stand-in for the Unity engine's API: Material.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Shader shader;
		private Dictionary<string, float> floats = new Dictionary<string, float>();
		private Dictionary<string, Color> colors = new Dictionary<string, Color>();
		private Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		private Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();
		private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		private Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			floats = new Dictionary<string, float>(source.floats);
			colors = new Dictionary<string, Color>(source.colors);
			vectors = new Dictionary<string, Vector4>(source.vectors);
			matrices = new Dictionary<string, Matrix4x4>(source.matrices);
			textures = new Dictionary<string, Texture>(source.textures);
			textureOffsets = new Dictionary<string, Vector2>(source.textureOffsets);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { Vector2 v; return textureOffsets.TryGetValue("_MainTex", out v) ? v : Vector2.zero; }
			set { textureOffsets["_MainTex"] = value; }
		}

		public Vector2 mainTextureScale
		{
			// The scale is dropped here; in Unity the setter changes the main texture's tiling.
			set { }
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) { textureOffsets[propertyName] = offset; }

		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }

		public float GetFloat(string propertyName)
		{
			float v;
			return floats.TryGetValue(propertyName, out v) ? v : 0f;
		}

		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }

		public Color GetColor(string propertyName)
		{
			Color v;
			return colors.TryGetValue(propertyName, out v) ? v : new Color(0f, 0f, 0f, 0f);
		}

		public void SetVector(string propertyName, Vector4 value) { vectors[propertyName] = value; }

		public void SetMatrix(string propertyName, Matrix4x4 value) { matrices[propertyName] = value; }

		public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }

		public Texture GetTexture(string propertyName)
		{
			Texture v;
			return textures.TryGetValue(propertyName, out v) ? v : null;
		}

		// No shader knows its properties here: a property exists once something stored it.
		public bool HasProperty(string propertyName)
		{
			return floats.ContainsKey(propertyName) || colors.ContainsKey(propertyName) || vectors.ContainsKey(propertyName)
				|| matrices.ContainsKey(propertyName) || textures.ContainsKey(propertyName);
		}

		public bool SetPass(int pass)
		{
			// Always true, and nothing is set up here; in Unity this activates the pass for
			// drawing with the material's shader.
			return true;
		}

		// Blends the float and colour properties that both materials hold.
		public void Lerp(Material start, Material end, float t)
		{
			foreach (KeyValuePair<string, float> p in start.floats)
			{
				float e;
				if (end.floats.TryGetValue(p.Key, out e)) floats[p.Key] = Mathf.Lerp(p.Value, e, t);
			}
			foreach (KeyValuePair<string, Color> p in start.colors)
			{
				Color e;
				if (end.colors.TryGetValue(p.Key, out e)) colors[p.Key] = Color.Lerp(p.Value, e, t);
			}
		}
	}
}
