/*
 * Neuron registered under the "build_number" tag. When built, it logs its path and text in debug
 * builds and passes its Text to the hosting web page's SetBuildNumber JavaScript function.
 */
using UnityEngine;

public class BuildNumberWeb : DeepThought.Neuron
{
	public BuildNumberWeb( DeepThought.Neuron parent, DeepThought.CreationParameters parameters )
		: base( parent, parameters )
	{
		if( Debug.isDebugBuild ) Debug.Log( this.getPath() + " " + this.Text );
		// External interfaced method
		Application.ExternalCall( "SetBuildNumber", Text );
	}
	
	public static void StaticInitialise()
	{
		DeepThought.NeuronFactoryStore.add< BuildNumberWeb > ( "build_number" );
	}
}
