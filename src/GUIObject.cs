// SKELETON: to be written for real by the GUI owner.
using UnityEngine;
using DeepThought;

public class GUIObject : Neuron, IGUIObject
{
	public GUIObject(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }
	public IGUIObject uiGroup { get { throw new System.NotImplementedException(); } }
	public GameObject gameObject { get { throw new System.NotImplementedException(); } }
	public IGUIAnchor anchor { get { throw new System.NotImplementedException(); } }
	public GUIRect bounds { get { throw new System.NotImplementedException(); } }
	public Rect screenBounds { get { throw new System.NotImplementedException(); } }
	public float depth { get { throw new System.NotImplementedException(); } }
	public string localisationRoot { get { throw new System.NotImplementedException(); } }
	public bool overlay { get { throw new System.NotImplementedException(); } }
	public bool modal { get { throw new System.NotImplementedException(); } }
	public bool solo { get { throw new System.NotImplementedException(); } }
	public bool active { get; set; }
	public bool interactive { get; set; }
	public bool visible { get; set; }
	public float alphaInShader { get; set; }
	public string guiText { get; set; }
	public Color uniformColor { get; set; }
	public float textScale { get; set; }
	public GUIImageData imageData { get { throw new System.NotImplementedException(); } }
	public GUITextData textData { get { throw new System.NotImplementedException(); } }
	public void Refresh(bool force) { throw new System.NotImplementedException(); }
	public bool HasTextData() { throw new System.NotImplementedException(); }
	public Neuron tryFind(string path) { throw new System.NotImplementedException(); }
	public void Dispose() { throw new System.NotImplementedException(); }
	public static GUIObject Find(string path, string screenName) { throw new System.NotImplementedException(); }
	public static bool SearchAndAssign(string path, ref GUIObject result, string screenName) { throw new System.NotImplementedException(); }
}

public class GUIImageData
{
	public GameObject _imageGameObject;
}

public class GUITextData
{
	public string GetLocalisedText() { throw new System.NotImplementedException(); }
}
