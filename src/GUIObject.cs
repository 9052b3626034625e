/*
 * A GUI object of a screen's data ("uiobj" in XML): its state lives in child nodes (active,
 * visible, alpha, textid, image, imagerot, zdepth, interactive, textscale, bounds/xoffset,
 * yoffset, width, height, anchor), so code and data change the same values. Bounds are fractions
 * of the parent object's rectangle (the screen for top-level objects), from its top left.
 * Each object has a GUIEd_Object twin on a GameObject under its screen's GameObject, made
 * on first use; an object with an image gets an image GameObject with a renderer for it.
 * Text ids go through the LocalisationFacade; an unknown id shows as written.
 */
using System.Collections.Generic;

using UnityEngine;

using DeepThought;

public class GUIObject : Neuron, IGUIObject
{
	private GUIEd_Object _editor;
	private GUIRect _bounds;
	private GUIImageData _imageData;
	private GUITextData _textData;
	private Color _uniformColor = Color.white;

	public GUIObject(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
	}

	/*
	 * Tree and screen
	 *
	 **************************************************************************************/
	public IGUIObject	uiGroup				{ get { return getParent() as IGUIObject; } }
	public GameObject	gameObject			{ get { return editor == null ? null : editor.gameObject; } }
	public float		depth				{ get { return getNumber("zdepth"); } }
	public string		localisationRoot	{ get { return Dock == null ? string.Empty : Dock.localisationRoot; } }
	public bool			overlay				{ get { return Dock != null && Dock.overlay; } }
	public bool			modal				{ get { return Dock != null && Dock.modal; } }
	public bool			solo				{ get { return Dock != null && Dock.solo; } }

	public IGUIAnchor anchor
	{
		get { return uiGroup == null ? null : uiGroup.anchor; }
	}

	/// <summary>
	/// The screen dock this object belongs to, or null for an object outside any screen.
	/// </summary>
	public GUIScreenDock Dock
	{
		get
		{
			Neuron n = getParent();
			while (n != null && !(n is GUIScreenDock))
			{
				n = n.getParent();
			}
			return n as GUIScreenDock;
		}
	}

	/// <summary>
	/// The editor twin, made on first use.
	/// </summary>
	public GUIEd_Object editor
	{
		get
		{
			CreateEditor();
			return _editor;
		}
	}

	/// <summary>
	/// Makes the editor twin, once, under the parent object's GameObject (or the screen's).
	/// </summary>
	public void CreateEditor()
	{
		if (_editor != null)
		{
			return;
		}
		GameObject parentObject = null;
		if (getParent() is GUIObject)
		{
			parentObject = ((GUIObject)getParent()).gameObject;
		}
		else if (Dock != null)
		{
			parentObject = Dock.gameObject;
		}
		if (parentObject == null)
		{
			return;
		}
		GameObject go = new GameObject(getName());
		go.transform.parent = parentObject.transform;
		_editor = go.AddComponent(getType() == "textfield" ? typeof(GUIEd_Textfield) : typeof(GUIEd_Object)) as GUIEd_Object;
		_editor._object = this;
		Neuron clip = tryGetChild("animation");
		if (clip != null)
		{
			Animation animation = go.AddComponent<Animation>();
			animation[clip.Text].wrapMode = getText("animloop") == "true" ? WrapMode.Loop : WrapMode.Default;
		}
		Refresh(true);
	}

	/*
	 * State
	 *
	 **************************************************************************************/
	private bool Flag(string name)
	{
		Neuron flag = tryGetChild(name);
		return flag == null || flag.Boolean;
	}

	private void SetFlag(string name, bool value)
	{
		getChild(name, true).Boolean = value;
	}

	public bool active			{ get { return Flag("active"); }		set { SetFlag("active", value); } }
	public bool visible			{ get { return Flag("visible"); }		set { SetFlag("visible", value); } }
	public bool interactive		{ get { return Flag("interactive"); }	set { SetFlag("interactive", value); } }

	public float alphaInShader
	{
		get { Neuron alpha = tryGetChild("alpha"); return alpha == null ? 1 : alpha.Number; }
		set { getChild("alpha", true).Number = value; }
	}

	public float textScale
	{
		get { Neuron scale = tryGetChild("textscale"); return scale == null ? 1 : scale.Number; }
		set { getChild("textscale", true).Number = value; }
	}

	public Color uniformColor
	{
		get { return _uniformColor; }
		set { _uniformColor = value; Refresh(true); }
	}

	/// <summary>
	/// Active and visible here and in every parent object, with the screen dock active.
	/// </summary>
	public bool IsShown
	{
		get
		{
			for (Neuron n = this; n != null; n = n.getParent())
			{
				GUIObject o = n as GUIObject;
				if (o != null && (!o.active || !o.visible))
				{
					return false;
				}
				if (n is GUIScreenDock)
				{
					return ((GUIScreenDock)n).active;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// The alpha as drawn: this object's alpha times its parents'.
	/// </summary>
	public float ShownAlpha
	{
		get
		{
			float alpha = 1;
			for (GUIObject o = this; o != null; o = o.getParent() as GUIObject)
			{
				alpha *= o.alphaInShader;
			}
			return alpha;
		}
	}

	/*
	 * Bounds
	 *
	 **************************************************************************************/
	public GUIRect bounds
	{
		get
		{
			if (_bounds == null && editor != null)
			{
				_bounds = new GUIRect(editor);
			}
			return _bounds;
		}
	}

	/// <summary>
	/// The bound value, with the whole parent as default (offsets 0, sizes 1).
	/// </summary>
	public float GetBound(string name)
	{
		Neuron value = tryGetNeuron("bounds/" + name);
		return value != null ? value.Number : (name == "width" || name == "height" ? 1 : 0);
	}

	public void SetBound(string name, float value)
	{
		getChild("bounds/" + name, true).Number = value;
	}

	/// <summary>
	/// Pixels on the screen, from its top left.
	/// </summary>
	public Rect screenBounds
	{
		get
		{
			IGUIObject group = uiGroup;
			Rect parent = group == null ? GUIRect.FullScreenBounds() : group.screenBounds;
			return new Rect(parent.x + GetBound("xoffset") * parent.width,
							parent.y + GetBound("yoffset") * parent.height,
							GetBound("width") * parent.width,
							GetBound("height") * parent.height);
		}
	}

	/*
	 * Text and image
	 *
	 **************************************************************************************/
	public string guiText
	{
		get { return getText("textid"); }
		set { getChild("textid", true).Text = value; }
	}

	public bool HasTextData()
	{
		return tryGetChild("textid") != null;
	}

	public GUITextData textData
	{
		get
		{
			if (_textData == null && HasTextData())
			{
				_textData = new GUITextData(this);
			}
			return _textData;
		}
	}

	public GUIImageData imageData
	{
		get
		{
			if (_imageData == null && tryGetChild("image") != null && gameObject != null)
			{
				_imageData = new GUIImageData(this);
			}
			return _imageData;
		}
	}

	/// <summary>
	/// Pushes the node's image, rotation, alpha and colour onto the image's renderer.
	/// </summary>
	public void Refresh(bool force)
	{
		if (imageData != null)
		{
			imageData.Apply();
		}
	}

	/// <summary>
	/// Lets go of the rendering parts; the object itself stays in its screen.
	/// </summary>
	public void Dispose()
	{
		if (_imageData != null)
		{
			Object.Destroy(_imageData._imageGameObject);
			_imageData = null;
		}
	}

	public override bool onChange(string changePath)
	{
		if (changePath == "image" || changePath == "alpha" || changePath == "imagerot")
		{
			Refresh(true);
		}
		return false;
	}

	/*
	 * Search
	 *
	 **************************************************************************************/
	/// <summary>
	/// The first descendant at the path, its first name searched at any depth.
	/// </summary>
	public Neuron tryFind(string path)
	{
		return tryGetNeuron("++" + path);
	}

	/// <summary>
	/// Every GUI object below the node, depth first.
	/// </summary>
	public static void Collect(Neuron node, List<GUIObject> into)
	{
		foreach (Neuron child in node)
		{
			if (child is GUIObject)
			{
				into.Add((GUIObject)child);
			}
			Collect(child, into);
		}
	}

	/// <summary>
	/// The object at the path in the named screen, or null.
	/// </summary>
	public static GUIObject Find(string path, string screenName)
	{
		GUIScreenDock dock = Facades<GUILayoutFacade>.Instance == null ? null : Facades<GUILayoutFacade>.Instance.GetDock(screenName);
		return dock == null ? null : dock.tryGetNeuron(path) as GUIObject;
	}

	/// <summary>
	/// Finds the object named at any depth of the screen; result is only set when found.
	/// </summary>
	public static bool SearchAndAssign(string path, ref GUIObject result, string screenName)
	{
		GUIObject found = Find("++" + path, screenName);
		if (found != null)
		{
			result = found;
		}
		return found != null;
	}
}

/// <summary>
/// The image of a GUI object: a GameObject with a renderer whose material shows the texture that
/// the object's "image" child names (a Resources path; missing art is a blank placeholder).
/// </summary>
public class GUIImageData
{
	public GameObject _imageGameObject;

	private GUIObject _owner;
	private string _materialPath;

	public GUIImageData(GUIObject owner)
	{
		_owner = owner;
		_imageGameObject = new GameObject("image");
		_imageGameObject.transform.parent = owner.gameObject.transform;
		_imageGameObject.AddComponent<MeshRenderer>();
	}

	public void Apply()
	{
		string path = _owner.getText("image");
		Renderer renderer = _imageGameObject.renderer;
		if (_materialPath != path)
		{
			// The image's material is shared by every object showing it; the colour below is this object's own copy.
			_materialPath = path;
			Texture texture = Resources.Load(path, typeof(Texture2D)) as Texture2D;
			renderer.sharedMaterial = Facades<GUIRenderFacade>.Instance.GetSharedGuiMaterial(path, texture);
		}
		Color color = _owner.uniformColor;
		color.a *= _owner.alphaInShader;
		renderer.material.color = color;
		_imageGameObject.transform.localEulerAngles = new Vector3(0, 0, _owner.getNumber("imagerot"));
	}
}

/// <summary>
/// The text of a GUI object: its text id, looked up in the localisation.
/// </summary>
public class GUITextData
{
	private GUIObject _owner;

	public GUITextData(GUIObject owner)
	{
		_owner = owner;
	}

	public string GetLocalisedText()
	{
		string id = _owner.guiText;
		LocalisationFacade localisation = Facades<LocalisationFacade>.Instance;
		string text = localisation == null ? null : localisation.GetText(id);
		return text ?? id;
	}
}
