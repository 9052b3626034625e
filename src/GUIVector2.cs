using UnityEngine;
using DeepThought;

/// <summary>
/// GUI Vector2 param, allows transparent way to move from newGui to newerGui.
/// </summary>
public class GUIVector2 : Neuron
{
	// store a real vector
	private Vector2 _vector;
	private bool _refreshEnabled = true;

	/*
	 * Construction
	 *
	 **************************************************************************************/
	public GUIVector2( Neuron parent, CreationParameters parameters ) : base(parent, parameters)
	{
		RefreshVectorValue();
	}
	
	
	
	/*
	 * NewGuiParam interface
	 *
	 **************************************************************************************/
	public Vector2 vector
	{
		get
		{
			return _vector;
		}
		set
		{
			SetVectorValue(value);
		}
	}
	
	
	
	/*
	 * Getters & Setters
	 *
	 **************************************************************************************/
	// x coord
	public float x
	{
		get
		{
			return _vector.x;
		}
		set
		{
			setValue("x", value);
		}
	}


	// y coord
	public float y
	{
		get
		{
			return _vector.y;
		}
		set
		{
			setValue("y", value);
		}
	}

	// set the vector through its x and y params.
	private void SetVectorValue( Vector2 value )
	{
		_refreshEnabled = false;
		x = value.x;
		y = value.y;
		_refreshEnabled = true;
		_vector = value;
	}


	// read the vector from its x and y params.
	private void RefreshVectorValue()
	{
		_vector = new Vector2( getNumber("x"), getNumber("y"));
	}


	// on change refresh the vector.
	public override bool onChange( string changePath )
	{
		if (_refreshEnabled)
		{
			RefreshVectorValue();
		}
		return false; // don't bubble
	}
}
