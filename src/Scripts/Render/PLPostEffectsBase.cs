using UnityEngine;

// Desc: Base of the game's camera post-process effects: the support check and the effect material made from its shader.
public class PLPostEffectsBase : MonoBehaviour
{
	protected bool isSupported = true;

	public virtual bool CheckResources()
	{
		return isSupported;
	}

	protected bool CheckSupport(bool needDepth)
	{
		isSupported = true;
		if (needDepth)
		{
			GetComponent<Camera>().depthTextureMode |= DepthTextureMode.Depth;
		}
		return isSupported;
	}

	// the given material while it still uses the shader, else a new one from the shader (none without a shader)
	protected Material CreateMaterial(Shader s, Material m2Create)
	{
		if (s == null)
		{
			return null;
		}
		if (m2Create != null && m2Create.shader == s)
		{
			return m2Create;
		}
		return new Material(s);
	}
}
