/*
 * Loads an XML document from a URL or from a Resources text asset, adds it as a child of a target
 * neuron, notifies that neuron and then starts any XMLLoader children. Loading starts from the
 * constructor when the "create" child reads "self", or from the initialise message when it reads
 * "init". A loader whose parent is itself an XMLLoader skips both and waits for the parent's
 * LoadChildren. In play mode, URLs go through the loader held by DeepThoughtRoot. Outside play
 * mode, a hidden temporary object runs a blocking load, and OnLoadComplete, or a timeout, destroys
 * that object.
 */
using UnityEngine;
using System.Collections;
using DeepThought;
using System.Collections.Generic;

public class XMLLoader : Neuron {
	private static string PREPEND_FILE_PATH = Application.isWebPlayer ? string.Empty : "file:///";
	private static string FULL_DATA_PATH = PREPEND_FILE_PATH + Application.dataPath;

	private GameObject _tempEditorLoaderObject = null;
	
	public XMLLoader(Neuron parent, CreationParameters parameters) : base(parent, parameters) {
		// Nested loaders return here and are started later by their parent's LoadChildren, after
		// the parent's XML has been added.
		if (getParent() is XMLLoader) {
			return;
		}
		if(Create == "self"){
			Initialise();	
		}
	}
	
	/// <summary>
	/// With no "create" child this is the empty string, so neither the constructor nor the
	/// initialise message starts a load.
	/// </summary>
	public string Create { get { var createNeuron = tryGetChild("create"); return createNeuron == null ? string.Empty : createNeuron.Text; } }
	public bool NodesAsNames { get { var nodesAsNamesNeuron = tryGetChild("nodesAsNames"); return nodesAsNamesNeuron == null ? false : nodesAsNamesNeuron.Boolean; } }
	/// <summary>
	/// With no "parent" child, the XML is added under this loader's own parent.
	/// </summary>
	public Neuron Parent { get { var parentNeuron = tryGetChild("parent"); return parentNeuron == null ? getParent() : parentNeuron.NeuronRef; } }	
	private string Location { get { string val = string.Empty; Extensions.GetRefValue(this, out val); return val; } }
	

	/// <summary>
	/// Outside the web player this always returns null. Otherwise the first matching query key
	/// wins: srcValue "game.unity3d?xml=data/a.xml&amp;x=1" with value "xml" returns
	/// ValidateURL("data/a.xml").
	/// </summary>
	public string GetBootParam(string value) {
		if (!Application.isWebPlayer) {
			return null;
		}
		var parts = Application.srcValue.Split('?');
		if (parts.Length <= 1) {
			return null;
		}

		parts = parts[1].Split('&');
		foreach (string part in parts) {
			var kvp = part.Split('=');
			if (kvp[0] == value && kvp.Length > 1) {
				return ValidateURL(kvp[1]);
			}
		}

		return null;
	}

	/// <summary>
	/// Values that don't start with "http" are joined to the data path, with "%20" turned back into
	/// spaces, so "data/a.xml" becomes FULL_DATA_PATH + "/data/a.xml".
	/// </summary>
	public static string ValidateURL(string url) {
		url = WWW.UnEscapeURL(url);
		
		if (!url.StartsWith("http")){
			Debug.Log("Boot Param Validation Returning: " + string.Format("{0}/{1}", FULL_DATA_PATH.Replace("%20", " "), url));
			return string.Format("{0}/{1}", FULL_DATA_PATH.Replace("%20", " "), url);
		}else{
			return url;
		}
	}
	
	#region events
	public override void onMessage(Neuron messageItem, Neuron resultItem) {
		base.onMessage(messageItem, resultItem);
		var message = messageItem.getName();

		switch(message){
		case INITIALISE_STRING:
			if(Create == "init") {
				Initialise();	
			}
			break;
		default:
			break;
		}
	}
	#endregion
	
	#region initialisation
	public void Initialise(){
		LoadUnder(Parent);
	}
	
	public void LoadUnder(Neuron neuron){
		var location = Location;
		Debug.Log (">>>>>>>>>>> LOADING XML: " + location);
		// Only these three schemes go through WWW; any other location is treated as a Resources
		// path.
		if (location.StartsWith("http://") || location.StartsWith("https://") || location.StartsWith("file:///")) {
			LoadXMLURLUnder(location, neuron);
		}else {
			LoadXMLResourceUnder(location, neuron);
		}
	}
	
	private void LoadXMLURLUnder(string xmlLocation, Neuron neuron) {
		if (Application.isPlaying) {
			Facades<DeepThoughtRoot>.Instance.DeepThought.XMLLoader.LoadXML(xmlLocation, neuron, OnLoadComplete);
		}else {
			// The field is set before LoadXML runs because, in edit mode, the callback can run
			// synchronously inside that call and needs the field to destroy the object.
			_tempEditorLoaderObject = new GameObject("_tempEditorLoaderObject");
			_tempEditorLoaderObject.hideFlags = HideFlags.HideInHierarchy;
			var behaviour = _tempEditorLoaderObject.AddComponent<XMLLoaderBehaviour>();
			behaviour.LoadXML(xmlLocation, neuron, OnLoadComplete);
			// A timed-out load skips OnLoadComplete, so the object is destroyed here.
			if (_tempEditorLoaderObject != null) {
				UnityEngine.Object.DestroyImmediate(_tempEditorLoaderObject);
			}
		}
	}

	private void OnLoadComplete(Neuron parameter, string xml)
	{
		if (!Application.isPlaying) {
			if (_tempEditorLoaderObject != null) {
				UnityEngine.Object.DestroyImmediate(_tempEditorLoaderObject);
			}
		}
		// The preprocessed XML becomes a new child of the target neuron, and that child is sent in
		// the completion message.
		var resultNode = parameter.add(Preprocess(xml));
		HandleLoadComplete(parameter, resultNode);
		// Child loaders start only after this loader's own XML is in place.
		LoadChildren();
	}

	private void LoadXMLResourceUnder(string xmlLocation, Neuron neuron) {
		var asset = Resources.Load(xmlLocation, typeof(TextAsset)) as TextAsset;
		// A missing asset logs an error and stops, so no completion message is sent and no child
		// loaders start.
		if (asset == null) {
			Debug.LogError("Could not find XML asset " + xmlLocation);
			return;
		}
		var resultNode = neuron.add(Preprocess(asset.text));
		HandleLoadComplete(neuron, resultNode);
		LoadChildren();
	}

	/// <summary>
	/// Sends "xmlLoadComplete" to the neuron that received the XML, with the new node stored under
	/// "xml".
	/// </summary>
	protected virtual void HandleLoadComplete(Neuron parent, Neuron child) {
		var message = Extensions.CreateMessage("xmlLoadComplete", null);
		message.setValue("xml",child);
		parent.message(message);
	}

	private string Preprocess(string xml) {
		if (NodesAsNames) {
			var parser = new Mono.Xml.SecurityParser();
			parser.LoadXml(xml, false);
			
			return PreprocessElement(parser.ToXml()).ToString();
		}
		return xml;
	}

	/// <summary>
	/// Builds a "node" element named after the tag for each element, recursively, so &lt;item
	/// id="3"&gt;&lt;sub/&gt;&lt;/item&gt; becomes &lt;node name="item" id="3"&gt;&lt;node
	/// name="sub"/&gt;&lt;/node&gt;. Only tags, attributes and children are copied, so element text
	/// is dropped.
	/// </summary>
	private Mono.Xml.SecurityElement PreprocessElement(Mono.Xml.SecurityElement parent) {
		var newParent = new Mono.Xml.SecurityElement("node");
		newParent.AddAttribute("name", parent.Tag);

		if (parent.Attributes != null && parent.Attributes.Count > 0) {
			foreach (System.Collections.DictionaryEntry att in parent.Attributes) {
				newParent.AddAttribute(att.Key as string, att.Value as string);	
			}
		}
		if (parent.Children != null && parent.Children.Count > 0) {
			foreach (Mono.Xml.SecurityElement child in parent.Children) {
				newParent.AddChild(PreprocessElement(child));
			}
		}
		return newParent;
	}

	/// <summary>
	/// Collects this loader's children into a list and initialises each child that is an XMLLoader.
	/// </summary>
	private void LoadChildren()
	{
		var children = new List<Neuron>();
		getChildren(children);
		foreach (var child in children) {
			if(child is XMLLoader){
				(child as XMLLoader).Initialise();	
			}
		}
	}
	#endregion
}




[ExecuteInEditMode]
public class XMLLoaderBehaviour : MonoBehaviour {
	/// <summary>
	/// A null or empty location, or a null callback, does nothing.
	/// </summary>
	public void LoadXML(string location, Neuron parameter, OnXMLLoadComplete callback) {
		if (location != null && location != string.Empty && callback != null) {
			if (Application.isPlaying) {
				StartCoroutine(LoadXMLCoroutine(location, parameter, callback));
			}else {
				WWW www = new WWW(location);
				System.DateTime startTime = System.DateTime.Now;

				// In edit mode this waits in a busy loop on the request. After 45 seconds it logs
				// an error and returns without calling the callback.
				while (!www.isDone) {
					if ((System.DateTime.Now - startTime).TotalSeconds > 45.0) {
						Debug.LogError("Editor: XML Load Timeout!");
						return;
					}
				}

				callback(parameter, www.text);
			}
		}
	}
	/// <summary>
	/// Yields until the request finishes, then passes its text to the callback.
	/// </summary>
	private IEnumerator LoadXMLCoroutine(string location, Neuron parameter, OnXMLLoadComplete callback) {
		WWW xmlRequest = new WWW(location);
		yield return xmlRequest;
		callback(parameter, xmlRequest.text);
	}
}
