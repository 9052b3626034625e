/*
 * The game's texts by text id. On initialise it loads the Resources XML that its value names (one
 * child per text id, whose value is the text) and then sets the root's LocalisationLoaded, which
 * the boot waits for. GUI objects look their text ids up through GetText.
 */
using System.Collections.Generic;

using UnityEngine;

using DeepThought;

public class LocalisationFacade : Neuron
{
    static string s_languagePath = null;

    Dictionary<string, string> _texts = new Dictionary<string, string>();

    public LocalisationFacade(Neuron parent, CreationParameters parameters)
        : base(parent, parameters)
    {
        Facades<LocalisationFacade>.Register(this);
    }

    /// <summary>
    /// Registers the factory type; a language path given here replaces the one in the XML.
    /// </summary>
    public static void StaticInitialise(string languagePath)
    {
        s_languagePath = languagePath;
        NeuronFactoryStore.add<LocalisationFacade>("LocalisationFacade");
    }

    public override void onMessage(Neuron messageItem, Neuron resultItem)
    {
        if (messageItem.getName() == INITIALISE_STRING)
        {
            Load(s_languagePath ?? Text);
        }
    }

    void Load(string path)
    {
        var asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
        if (asset == null)
        {
            Debug.LogError("Could not find localisation " + path);
            return;
        }
        List<Neuron> entries = new List<Neuron>();
        Neuron.generate(asset.text).getChildren(entries);
        foreach (Neuron entry in entries)
        {
            _texts[entry.getName()] = entry.Text;
        }
        Debug.Log("Loaded " + _texts.Count + " texts from " + path);
        Facades<DeepThoughtRoot>.Instance.LocalisationLoaded = true;
    }

    /// <summary>
    /// The text for the id, or null when the id is unknown.
    /// </summary>
    public string GetText(string textId)
    {
        string text;
        return textId != null && _texts.TryGetValue(textId, out text) ? text : null;
    }
}
