/*
 * Turns a raw service response into a neuron that the handlers can read. ErrorText holds any
 * error, ValidationResult holds a validation reply, and other results become child neurons. The
 * constructor stores the error and response text, marks an empty body with the fixed text
 * "Response was empty", and then picks JSON or XML parsing from the config's response child. The
 * success handlers in LEGOIDFacade treat that fixed text as no error, so the two strings must
 * match exactly.
 */
using System.IO;
using System.Xml;

using GamesEnvironment.Components.Actions;
using GamesEnvironment.Components.ActionAdapters;
using DeepThought.Extensions;

using DeepThought;

public class StateServiceEventData : Neuron
{
    private string _responseTextRaw = string.Empty;
    private string _errorText = string.Empty;
    private string _validationResult = string.Empty;
    private const string ERROR_TEXT = "ERROR_TEXT";
    private const string RESPONSE_TEXT = "SUCCESS_TEXT";
    private const string VALIDATION_RESULT = "ValidationResult";


    public StateServiceEventData(Neuron config, string errorText, string responseText)
        : base(null, new CreationParameters())
    {
        ErrorText = errorText;

        if (LEGOIDFacade.DO_DEBUG && errorText.Length > 0)
            UnityEngine.Debug.LogError("...ERROR TEXT [" + errorText + "]");


        // responseText must not be null, since the StringReader constructor throws on null.
        StringReader reader = new StringReader(responseText);
        ResponseText = reader.ReadToEnd();
        reader.Close();

        if (ResponseText.Length == 0)
        {
            // The fixed text is used only when no error was given, so a real error that comes with
            // an empty body keeps its own text.
            if (ErrorText.Length == 0)
                ErrorText = "Response was empty";
            return;
        }
		
		UnityEngine.Debug.LogWarning("RESPONSE DUMP: " + ResponseText);
		
		
        //If doc is xml or json, we have a config with an explicit 'response' node (which tells us what the response is supposed to be)
        Neuron responseType = (config == null)?null:config.tryGetChild("response");

        // No config, or no response child, means XML parsing. A response value of "JSON" uses the
        // JSON parser, "DT" only logs a warning and adds nothing, and any other value is parsed as
        // XML.
        if (responseType == null)
        {
            //Let's fall back on default behaviour and parse it as XML
            ParseXMLResponse();
            return;
        }



        switch (responseType.Text)
        {
            case "JSON":
                ParseJSONResponse();
                break;

            case "DT":
                UnityEngine.Debug.LogWarning("Can the entire response text ever be Deep Thought compatible XML?");
                break;
            default:
                ParseXMLResponse();
                break;

        }
    }

    


    /// <summary>
    /// Parses the JSON response into a Deep Thought consistent tree structure
    /// </summary>
    private void ParseJSONResponse()
    {
        UnityEngine.Debug.Log("JSON RESPONSE! --> " + ResponseText);

		// The parsed JSON is placed under a child named JSON, so readers must look there rather
		// than at the top level.
		Extensions.addJson(this, "JSON", ResponseText);
		
		UnityEngine.Debug.Log("Deep Thought Conversion to JSON node: " + getChild("JSON").serialize());		
    }

    private void ParseXMLResponse()
    {
        XmlDocument doc = new XmlDocument();
        // A null XmlResolver stops LoadXml from fetching external DTDs or entities. Malformed text
        // makes LoadXml throw, and the exception leaves the constructor.
        doc.XmlResolver = null;
        doc.LoadXml(ResponseText);

        // "//root" searches the whole document, so a root element nested at any depth matches, not
        // only the document element.
        XmlNode root = doc.SelectSingleNode("//root");
        XmlAttribute responseNodeMethod = null;

        //If we didn't find a root node - we may be dealing with
        //a <LEGO><ValidationResult>True</ValidationResult></LEGO>
        //validation request - check for that one and use it to 
        //populate predicates rather than nodes.
        if (root == null)
        {
            // This fallback fills only ValidationResult and adds no children. Each missing element
            // adds a prefix to ErrorText, which the handlers then treat as an error.
            root = doc.SelectSingleNode("//LEGO");
            if (root == null)
            {
                this.ErrorText = "LUFAPI-StateEventData(), Root + LEGO Node was NULL - " + ErrorText;
                return;
            }

            XmlNode textNode = root.SelectSingleNode("//ValidationResult");
            if (textNode == null)
            {
                this.ErrorText = "LUFAPI-StateEventData(), LEGO Node found, but ValidationResult was NULL - " + ErrorText;
                return;
            }

            ValidationResult = textNode.InnerText;
        }
        else
        {

            // The root must carry a method attribute. With method="error", the first child's text
            // becomes the whole error; for example, <root method="error"><msg>Bad</msg></root>
            // gives ErrorText "Bad".
            responseNodeMethod = root.Attributes["method"];

            if (responseNodeMethod == null)
            {
                ErrorText = "LUFAPI-StateEventData(), No Response attribute METHOD found - " + ErrorText;
                return;
            }

            if (responseNodeMethod.Value == "error")
            {
                ErrorText = root.FirstChild.InnerText;
                return;
            }

            XmlNode datas = root.SelectSingleNode("//data");

            // Uses the children of the first data element found anywhere in the document, or else
            // the root's own children. Each becomes a child neuron whose text is its inner XML,
            // which is how OnSuccessfulLoad gets the node child's markup.
            foreach (XmlNode n in (datas == null) ? root.ChildNodes : datas.ChildNodes)
            {
                if (LEGOIDFacade.DO_DEBUG)
                {
                    UnityEngine.Debug.LogError("ADDING NODE");
                    UnityEngine.Debug.Log(n.Name);
                    UnityEngine.Debug.Log(n.InnerXml);
                }

                Neuron ch = addChild(n.Name);

                ch.Text = n.InnerXml;

            }//end foreach
        }
    }
    public string ErrorText
    {
        get { return _errorText; }
        set { _errorText = value; }
    }

    private string ResponseText
    {
        get { return _responseTextRaw; }
        set { _responseTextRaw = value; }
    }

    public string ValidationResult
    {
        get { return _validationResult; }
        set { _validationResult = value; }
    }
}
