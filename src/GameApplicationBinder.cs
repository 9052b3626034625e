/*
 * Extends the DeepThought binder: after the base bindings it registers the game's own neuron types
 * with the factory under their names, then initialises the GUI fonts from the font packs assigned
 * in the inspector.
 */
using UnityEngine;
using DeepThought;

public class GameApplicationBinder : DeepThoughtApplicationBinder
{
	/// <summary>
	/// Font definitions to use.
	/// </summary>
	public FontPack[] fonts;

    protected override void BindApplicationNeurons()
    {
        base.BindApplicationNeurons();

        NeuronFactoryStore.add<AchievementUI>("AchievementUI");
        NeuronFactoryStore.add<ChimaUserAccountFacade>("ChimaUserAccountFacade");
		NeuronFactoryStore.add<ChimaFriendshipFacade>("ChimaFriendshipFacade");
		NeuronFactoryStore.add<SaveDataFacade>("SaveDataFacade");
		NeuronFactoryStore.add<GameDataFacade>("GameDataFacade");
        
        Debug.Log("Game application Neurons added to Neuron Factory");


		// Initialize fonts.
		GUIFont.StaticInitialise(-1,fonts);
    }
}
