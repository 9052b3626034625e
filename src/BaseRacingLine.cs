/*
 * The base of a racing line: its nodes (built on first use by the derived line), the tending
 * sectors, and the lookups by percent along the line. Lines announce themselves to the tending
 * handlers when they start and go.
 */
using UnityEngine;

public class BaseRacingLine : MonoBehaviour
{
	/// <summary>
	/// In order of startPercent.
	/// </summary>
	public TrackSector[] _sectors;

	private RacingLineNode[] _nodes;

	/// <summary>
	/// Built on first use, so a manager may be handed the line before its Awake.
	/// </summary>
	internal RacingLineNode[] _pNodes
	{
		get
		{
			if ( _nodes == null )
			{
				_nodes = BuildNodes();
			}
			return _nodes;
		}
	}

	protected virtual RacingLineNode[] BuildNodes()
	{
		return new RacingLineNode[0];
	}

	/// <summary>
	/// The node at that percent (0-1) along the line, or null when the line has no nodes or the
	/// percent is outside it.
	/// </summary>
	public RacingLineNode GetNode( float percent )
	{
		RacingLineNode[] nodes = _pNodes;
		if ( nodes.Length == 0 || percent < 0f || percent > 1f )
		{
			return null;
		}
		return nodes[ Mathf.RoundToInt( percent * ( nodes.Length - 1 ) ) ];
	}

	internal TrackSector GetSector( float percent )
	{
		TrackSector sector = null;
		foreach ( TrackSector s in _sectors )
		{
			if ( s.startPercent <= percent )
			{
				sector = s;
			}
		}
		return sector;
	}

	// Lines that come and go with streamed level sections announce themselves to the tending handlers.
	private void Start()
	{
		foreach ( VehicleTendingHandler handler in FindObjectsOfType( typeof( VehicleTendingHandler ) ) )
		{
			handler.RacingLineCreated( this );
		}
	}

	private void OnDestroy()
	{
		foreach ( VehicleTendingHandler handler in FindObjectsOfType( typeof( VehicleTendingHandler ) ) )
		{
			handler.RacingLineDestroyed( this );
		}
	}
}
