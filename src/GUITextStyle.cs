using UnityEngine;
/// <summary>
/// GUI text style.
/// </summary>
public class GUITextStyle
{
	private GUIEd_TextStyle _textStyle;

	// all the materials relying on this style
	private BetterList<Material> _materials = new BetterList<Material>(16);

	/*
	 * Interface
	 *
	 **************************************************************************************/
	public GUITextStyle( GUIEd_TextStyle textStyle )
	{
		_textStyle = textStyle;
	}

	public string getName()
	{
		return _textStyle.name;
	}


	/*
	 * Materials
	 *
	 **************************************************************************************/
	// material carries a reference to it's parent style via it's render object. materials
	// are disposed by either text objects O/R the GUIRenderFacade. this function is only used
	// by GUIRenderFacade to keep track of all the materials that use this style. that
	// way, the text style can be re-configured if things change.
	public void AddMaterial( Material material )
	{
		// ensure no duplicates
		for (int i = _materials.Count - 1; i >= 0; i--)
		{
			if (_materials[i].name == material.name)
			{
				_materials.RemoveAt(i);
				break;
			}
		}
		// then add new material
		_materials.Add(material);
	}

	// you don't have to call this when a material gets destroyed, just some notification
	// that it is gone so the text style can keep track of things.
	public void RemoveMaterial( Material material )
	{
		_materials.Remove(material);
	}



	/*
	 * Helper Getters
	 *
	 **************************************************************************************/
	private Vector4 Edge
	{
		get
		{
			float e = _textStyle.edge;
			float s = e - _textStyle.aascale;
			return new Vector4(e, s, 0, 0);
		}
	}

	private Vector4 Outline
	{
		get
		{
			float i = _textStyle.outline * 0.1f;
			float o = 1 + _textStyle.outlinesize * 0.1f;
			float u = o;
			float iu = u - _textStyle.aascale;
			return new Vector4(i, o, u, iu);
		}
	}

	private Color OutlineColor
	{
		get
		{
			return _textStyle.outlineColor;
		}
	}

	private Vector4 Glow( Texture texture )
	{
		float x = _textStyle.glowx / (texture == null ? 1 : texture.width);
		float y = _textStyle.glowy / (texture == null ? -1 : -texture.height);
		float z = _textStyle.glowstart;
		float w = _textStyle.glowend;
		return new Vector4(x, y, z, w);
	}

	private Color GlowColor
	{
		get
		{
			return _textStyle.glowColor;
		}
	}


	/*
	 * Pas the style params onto a material
	 *
	 **************************************************************************************/
	public void ConfigureShaders()
	{
		if (_materials == null || _materials.Count == 0)
		{
			return;
		}

		int count = _materials.Count;
		// iterate forward - it doesn't really matter which order we iterate through this list.
		int i = 0;
		while (count > 0)
		{
			Material material = _materials[i];
			if (material != null)
			{
				ConfigureShader(material);
				i++;
			}
			else
			{
				_materials.RemoveAt(i);
			}
			count--;
		}
	}


	// configure a material with style parameters
	private void ConfigureShader(Material material)
	{
		// get texture to calc file properties
		Texture texture = material.GetTexture("_MainTex");

		Vector4 edge = Edge;
		Vector4 outline = Outline;
		Vector4 glow = Glow(texture);

		// build colors
		Color outlineColor = OutlineColor;
		Color glowColor = GlowColor;

		// set material properties
		material.SetVector("_Edge", edge);
		material.SetVector("_Outline", outline);
		material.SetVector("_Glow", glow);
		material.SetColor("_OutlineColor", outlineColor);
		material.SetColor("_GlowColor", glowColor);
	}
}
