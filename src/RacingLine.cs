/*
 * Racing lines: the centre line of a route that VehicleTendingHandler steers the player's vehicle
 * along. A RacingLine samples its child transforms (the control points, in order) into nodes every
 * _nodeSpacing metres; each node knows its direction and the inner border (influence) and wall
 * positions on both sides. TrackSectors give the tending weights from a percent along the line on.
 * RacingLineManager (one per tending handler) indexes the lines it was given, builds a KDTree
 * over each line's nodes, and finds the line whose start is nearest. Percent along a line is the
 * node index times GetStep.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TrackSector
{
	/// <summary>
	/// Percent (0-1) along the line where this sector begins; it runs up to the next sector.
	/// </summary>
	public float startPercent;
	public float influenceWeightLeft = 0.5f;
	public float influenceWeightRight = 0.5f;
}

public class RacingLineNode
{
	public Vector3 position;
	/// <summary>
	/// Faces along the line.
	/// </summary>
	public Quaternion rotation;
	public float borderDistance;
	public float wallDistance;

	public Vector3 GetLeftBorderPosition() { return position - rotation * Vector3.right * borderDistance; }
	public Vector3 GetRightBorderPosition() { return position + rotation * Vector3.right * borderDistance; }
	public Vector3 GetLeftWallPosition() { return position - rotation * Vector3.right * wallDistance; }
	public Vector3 GetRightWallPosition() { return position + rotation * Vector3.right * wallDistance; }
}

public class RacingLine : BaseRacingLine
{
	public float _nodeSpacing = 2f;
	public float _borderDistance = 3f;
	public float _wallDistance = 6f;

	protected override RacingLineNode[] BuildNodes()
	{
		List<Vector3> points = new List<Vector3>();
		for ( int i = 0; i + 1 < transform.childCount; i++ )
		{
			Vector3 from = transform.GetChild( i ).position;
			Vector3 to = transform.GetChild( i + 1 ).position;
			int steps = Mathf.Max( 1, (int)Mathf.Ceil( Vector3.Distance( from, to ) / _nodeSpacing ) );
			for ( int s = 0; s < steps; s++ )
			{
				points.Add( from + ( to - from ) * ( (float)s / steps ) );
			}
		}
		if ( transform.childCount > 0 )
		{
			points.Add( transform.GetChild( transform.childCount - 1 ).position );
		}

		RacingLineNode[] nodes = new RacingLineNode[ points.Count ];
		for ( int i = 0; i < points.Count; i++ )
		{
			Vector3 direction = points[ Mathf.Min( i + 1, points.Count - 1 ) ] - points[ Mathf.Max( i - 1, 0 ) ];
			nodes[ i ] = new RacingLineNode();
			nodes[ i ].position = points[ i ];
			nodes[ i ].rotation = direction.sqrMagnitude > 0f ? Quaternion.LookRotation( direction ) : transform.rotation;
			nodes[ i ].borderDistance = _borderDistance;
			nodes[ i ].wallDistance = _wallDistance;
		}
		return nodes;
	}
}

public class RacingLineManager
{
	public static int invalidLineIndex = -1;

	/// <summary>
	/// A removed line leaves a null slot, so the indexes handed out stay valid.
	/// </summary>
	private List<BaseRacingLine> _lines = new List<BaseRacingLine>();
	private List<KDTree> _trees = new List<KDTree>();

	public void AddRacingLine( BaseRacingLine line )
	{
		if ( line == null || _lines.Contains( line ) )
		{
			return;
		}
		_lines.Add( line );
		_trees.Add( null );
	}

	public void RemoveRacingLine( BaseRacingLine line )
	{
		int index = _lines.IndexOf( line );
		if ( index >= 0 )
		{
			_lines[ index ] = null;
			_trees[ index ] = null;
		}
	}

	public BaseRacingLine GetRacingLine( int lineIndex )
	{
		return IsValid( lineIndex ) ? _lines[ lineIndex ] : null;
	}

	public KDTree GetNodeTree( int lineIndex )
	{
		if ( !IsValid( lineIndex ) )
		{
			return null;
		}
		if ( _trees[ lineIndex ] == null )
		{
			RacingLineNode[] nodes = _lines[ lineIndex ]._pNodes;
			Vector3[] positions = new Vector3[ nodes.Length ];
			for ( int i = 0; i < nodes.Length; i++ )
			{
				positions[ i ] = nodes[ i ].position;
			}
			_trees[ lineIndex ] = KDTree.MakeFromPoints( positions );
		}
		return _trees[ lineIndex ];
	}

	public float GetStep( int lineIndex )
	{
		int count = IsValid( lineIndex ) ? _lines[ lineIndex ]._pNodes.Length : 0;
		return count > 1 ? 1f / ( count - 1 ) : 1f;
	}

	public TrackSector GetSector( int lineIndex, float percent )
	{
		return IsValid( lineIndex ) ? _lines[ lineIndex ].GetSector( percent ) : null;
	}

	public int GetClosestRacingLineStartIndex( Vector3 position )
	{
		return GetClosestStart( position, null );
	}

	/// <summary>
	/// As GetClosestRacingLineStartIndex, skipping lines whose start is hidden behind a collider
	/// with the blocker tag.
	/// </summary>
	public int GetClosestRacingLineStartIndexWithRayCast( Vector3 position, string blockerTag )
	{
		return GetClosestStart( position, blockerTag );
	}

	private int GetClosestStart( Vector3 position, string blockerTag )
	{
		int closest = invalidLineIndex;
		float closestDist = float.MaxValue;
		for ( int i = 0; i < _lines.Count; i++ )
		{
			if ( !IsValid( i ) || _lines[ i ]._pNodes.Length == 0 )
			{
				continue;
			}
			Vector3 start = _lines[ i ]._pNodes[ 0 ].position;
			float dist = Vector3.Distance( position, start );
			if ( dist >= closestDist )
			{
				continue;
			}
			RaycastHit hit;
			if ( blockerTag != null && Physics.Raycast( position, start - position, out hit, dist, -1 ) && hit.collider != null && hit.collider.tag == blockerTag )
			{
				continue;
			}
			closest = i;
			closestDist = dist;
		}
		return closest;
	}

	private bool IsValid( int lineIndex )
	{
		return lineIndex >= 0 && lineIndex < _lines.Count && _lines[ lineIndex ] != null;
	}
}
