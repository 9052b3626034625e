/*
 * Fills DeepThought's NeuronFactoryStore with the tag names that map neuron types for the
 * framework and the application. BindApplicationNeurons runs the static core registration first
 * and then adds the account, statistics and achievement facades. StaticInitialise registers the
 * built-in types directly, then has several facades register their own tags.
 */
using UnityEngine;

public class DeepThoughtApplicationBinder : MonoBehaviour
{
	/// <summary>
	/// Virtual so a subclass can register more neuron types. The base version always registers the
	/// core set first through StaticInitialise.
	/// </summary>
	protected virtual void BindApplicationNeurons()
	{
		 DeepThoughtApplicationBinder.StaticInitialise();

		if( Debug.isDebugBuild ) Debug.Log( "Base application Neurons added to Neuron Factory" );

		DeepThought.NeuronFactoryStore.add< LEGOIDFacade > ( "LEGOIDFacade" );
		DeepThought.NeuronFactoryStore.add< StatisticsFacade > ( "StatisticsFacade" );
		DeepThought.NeuronFactoryStore.add< AchievementsFacade > ( "AchievementsFacade" );
		DeepThought.NeuronFactoryStore.add< UserAccountFacade > ( "UserAccountFacade" );

		if( Debug.isDebugBuild ) Debug.Log( "SnS Neurons added to Neuron Factory" );
	}
	
	public static void StaticInitialise()
	{
		// "node" and "Neuron" both map to the base Neuron type, so either tag builds a plain
		// neuron.
		DeepThought.NeuronFactoryStore.add< DeepThought.Neuron > ( "node" );
		DeepThought.NeuronFactoryStore.add< DeepThought.Neuron > ( "Neuron" );
		DeepThought.NeuronFactoryStore.add< DeepThought.TimelineNeuron > ( "Timeline" );
		DeepThought.NeuronFactoryStore.add< Synapse >( "synapse" );
		DeepThought.NeuronFactoryStore.add< Sequence > ( "sequence" );
		DeepThought.NeuronFactoryStore.add< Relay > ( "relay" );
		DeepThought.NeuronFactoryStore.add< DeepThoughtRoot > ( "root" );
		DeepThought.NeuronFactoryStore.add< XMLLoader > ( "xml" );
		DeepThought.NeuronFactoryStore.add< DtUplink.UplinkNeuron > ( "UplinkFacade" );
		DeepThought.NeuronFactoryStore.add< GUILayoutFacade > ( "GUILayoutFacade" );
		DeepThought.NeuronFactoryStore.add< GUIRenderFacade > ( "GUIRenderFacade" );
		DeepThought.NeuronFactoryStore.add< VectorNeuron > ( "vector4" );
		DeepThought.NeuronFactoryStore.add< TransformNeuron > ( "transform" );
		
		// These classes register their own tags; BuildNumberWeb, for instance, adds
		// "build_number".
		BuildNumberWeb.StaticInitialise();
		LocalisationFacade.StaticInitialise( null );
		GUILayoutFacade.StaticInitialise();
		GUIRenderFacade.StaticInitialise();
		SaveDataFacade.StaticInitialise();
		TrackingFacade.StaticInitialise();
	}
}
