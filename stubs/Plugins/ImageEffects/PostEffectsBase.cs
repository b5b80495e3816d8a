// Stand-in for Unity's standard image effects asset: PostEffectsBase.
using UnityEngine;

/// <summary>Base of the full-screen effects: support checks and material creation. Nothing is drawn.</summary>
public class PostEffectsBase : MonoBehaviour
{
	protected bool isSupported = true;

	public virtual bool CheckResources()
	{
		return isSupported;
	}

	protected bool CheckSupport()
	{
		return CheckSupport(false);
	}

	protected bool CheckSupport(bool needDepth)
	{
		isSupported = true;
		return isSupported;
	}

	/// <summary>The material if it already uses the shader, else a new one for it; with no shader
	/// the effect is unsupported and there is no material.</summary>
	protected Material CheckShaderAndCreateMaterial(Shader shader, Material material)
	{
		if (shader == null)
		{
			isSupported = false;
			return null;
		}
		if (material != null && material.shader == shader)
			return material;
		return new Material(shader);
	}

	protected void ReportAutoDisable()
	{
		Debug.LogWarning("The image effect " + GetType().Name + " on " + name + " is not supported here and is switched off.");
		enabled = false;
	}
}
