/*
 * Steers a vehicle that has a VehicleEngine by tracking its progress along a racing line and
 * turning that into a pull towards the line's border. FixedUpdate chooses a line index when none
 * is set and caches that line and its KD-tree. Update uses them to find the vehicle's node and a
 * look-ahead node, picks a side of the centre, stores border and wall points, and drops the line
 * when it is finished. GetTendingVectorAndWeight turns those points into a direction and a weight
 * at most once per frame. GetNearestInsideLinePos and GetNearestLinePos read the same points.
 */
using UnityEngine;

/**
 * This contains the info required to allow a vehicle to use the auto-tend functionality.
 */
public class VehicleTendingHandler : MonoBehaviour
{
	/// <summary>
	/// Height above the vehicle at which the centre and look-ahead points are placed, so every
	/// compared point lies in one horizontal plane.
	/// </summary>
	private const float _cRaisePointDist = 1.0f;

	/// <summary>
	/// World distance ahead of the vehicle for both look-ahead points. It also scales the
	/// end-of-line test in Update.
	/// </summary>
	public  float		    _lookAheadDist = 6f;
	/// <summary>
	/// The side weights start at 0.95 and are replaced by each new sector's weights, doubled.
	/// </summary>
	private float		    _influenceWeightRight = 0.95f;
	private float		    _influenceWeightLeft = 0.95f;
	[SerializeField]
	private bool		    _tendingEnabled = false;
	[SerializeField]
	private bool		    _consideredAccurate;
	[SerializeField]
	private bool		    _tendingDebugRendering = true;
	[SerializeField]
	private bool		    _dataAccurate = false;
	
	[SerializeField]
	private int			    _currentLineIndex;
	[SerializeField]
	private float		    _tendingWeight = 0f;
	
	private const float     MIN_POS_INDICATOR_X = 360f;
	private const float     MAX_POS_INDICATOR_X = 595f;
	
	
	private TrackSector     _currSector;
    private TrackSector     _prevSector;
    
    /// <summary>
    /// True when the look-ahead centre point lies to the right of the spline look-ahead point, or
    /// level with it. It picks the left border and left wall.
    /// </summary>
    private bool			_onRight;
	
	/// <summary>
	/// Fractions of the line reached by the look-ahead and actual nodes. Each can only grow until
	/// the line is dropped and both go back to 0.
	/// </summary>
	private float			_percentPrevLookAhead = 0f; // (0-1)
	private float			_percentPrevActual = 0f;
	/// <summary>
	/// Together with _lastRetrievalFrame, this lets GetTendingVectorAndWeight recompute only once
	/// per frame and only after an Update since its last computation.
	/// </summary>
	private bool			_hasUpdatedSinceRetrival = false;
	private int				_lastRetrievalFrame;
	/// <summary>
	/// Copied from GlobalInGameData in Start. In a free race a line is picked by nearest start
	/// without the raycast.
	/// </summary>
	private int				_routeNum = 0;
	
	private Vector3			_centralLinePosLookAhead;
	private Vector3			_centralLinePosActual;
	private Vector3			_influenceLinePos;
	private Vector3			_edgeLinePos;
	private Vector3			_otherEdgePos;
	private Vector3			_lookAheadPosSplineDir;
	private Vector3			_lookAheadPosMovement;
	private Vector3			_tendingPos;
	private Vector3			_tendingVec;
	private Quaternion		_currentPosRotation;

	private Vector3			_ourFlatPos;
	private Vector3			_ourPosToCentreLinePos;
	private Vector3			_ourDirection;
	private Vector3			_ourRight;
	private Vector3			_lastValidLinePos;
	private Quaternion		_lastValidLineDir;
	private Vector3			_lastValidDirection;

	private RacingLineManager _lineManager;	
    private VehicleEngine   _ourEngine;
	private BaseRacingLine  _currentLine;
	private KDTree          _currentLineNodeTree;
	private RacingLineNode	_currentLinePosData;
	
	
	// privates
	private bool			_pShouldUpdate
	{
		// Updating needs tending switched on and a line manager. _pIsInUse also needs accurate
		// data, and _pIsAccurate further needs _consideredAccurate.
		get { return _tendingEnabled && _lineManager != null; }
	}

	private bool			_pIsInUse
	{
		get { return _pShouldUpdate && _dataAccurate; }
	}
	
	public bool				_pIsAccurate
	{
		get { return _pIsInUse && _consideredAccurate; }
	}

	// public
	public Vector3			 _pCurrentSplinePositionActual
	{
		get { return _centralLinePosActual; }
	}
	
	public Vector3			 _pCurrentSplinePositionLookAhead
	{
		get { return _centralLinePosLookAhead; }
	}
	
	public Vector3			_pLastValidLinePos
	{
		get { return _lastValidLinePos; }
	}
	
	public Quaternion _pLastValidLineDir
	{
		get { return _lastValidLineDir; }
	}
	
	public Vector3  _pCurrentSplineDirection
	{
		// Forward axis of the current node's rotation. After Update this is the look-ahead node,
		// not the vehicle's own node.
		get { return _currentPosRotation * Vector3.forward; }
	}
	
	public void Awake()
	{
		// Must come before the resets below. It builds a manager filled with every RacingLine
		// found in the scene.
		AddLineManager();
		
		_consideredAccurate = true;
		_dataAccurate = false;
		_onRight = true;
		_hasUpdatedSinceRetrival = false;
		_currentLineIndex = RacingLineManager.invalidLineIndex;
		_lastRetrievalFrame = 0;
		_tendingWeight = 0f;
		_centralLinePosLookAhead = Vector3.zero;
    	_centralLinePosActual = Vector3.zero;
    	_influenceLinePos = Vector3.zero;
    	_edgeLinePos = Vector3.zero;
    	_otherEdgePos = Vector3.zero;
    	_lookAheadPosSplineDir = Vector3.zero;
    	_lookAheadPosMovement = Vector3.zero;
    	_tendingPos = Vector3.zero;
    	_tendingVec = Vector3.zero;
		_currentPosRotation = new Quaternion();

		_ourFlatPos = Vector3.zero;
		_ourPosToCentreLinePos = Vector3.zero;
		_ourDirection = Vector3.zero;
		_ourRight = Vector3.zero;
		_lastValidLinePos = Vector3.zero;

	}
	
	void Start()
	{
		// Without an engine, Start picks no line. Update then logs a warning and returns each
		// frame, and FixedUpdate returns early.
		_ourEngine = GetComponent<VehicleEngine>();
		if(_ourEngine == null)
		{
			return;
		}
		if(_currentLineIndex == RacingLineManager.invalidLineIndex)
		{
			_currentLineIndex = _lineManager.GetClosestRacingLineStartIndex(_ourEngine.transform.position);
		}
		_routeNum = GlobalInGameData._pRouteNum;
	}
	
	void Update()
	{
		_hasUpdatedSinceRetrival = true;
		// The first Update of a new frame clears the weight and stamps the frame. A
		// GetTendingVectorAndWeight call later in the same frame sees a matching frame and returns
		// the cached values. A fresh computation needs the call to come before Update in the
		// frame, as FixedUpdate does.
		if( _lastRetrievalFrame < Time.frameCount )
		{
			_lastRetrievalFrame = Time.frameCount;
			_tendingWeight = 0f;
		}
		if(!_pShouldUpdate) 
		{
			return;
		}
		if (_lineManager == null)
			return;
		
		if(_ourEngine == null)
		{
			Debug.LogWarning("VehicleTendingHandler::Update - " + name + " cant find our engine, wont update the Handler");
			_dataAccurate = false;
			return;
		}
		if(_currentLineIndex == RacingLineManager.invalidLineIndex)
		{
			_dataAccurate = false;
			return;
		}
		
		if(_currentLine == null)
		{
			Debug.LogWarning("VehicleTendingHandler::Update - " + name + " cant find our current racing line. Index: " + _currentLineIndex);
			_dataAccurate = false;
			return;
		}
		if(_currentLineNodeTree == null)
		{
			Debug.LogWarning("VehicleTendingHandler::Update - " + name + " our currently racing line has no node tree. Index: " + _currentLineIndex);
			_dataAccurate = false;
			return;
		}

		// find our own position against our current line.
		int closestNode = _currentLineNodeTree.FindNearest(transform.position);

		float percent = closestNode * _lineManager.GetStep(_currentLineIndex );
		// Progress never goes back. If the nearest node drops from 30 to 28, percent stays 0.3.
		if(percent < _percentPrevActual)
			percent = _percentPrevActual;
		_percentPrevActual = percent;


		// if we are back at the start, there is no need to tend!
		if(percent == 0f  )
		{
			_currentLineIndex = RacingLineManager.invalidLineIndex;
			_dataAccurate = false;
			return; 
		}
		
		Vector3 actualLinePos = Vector3.zero;
		_currentLinePosData = _currentLine.GetNode(percent);
		if(_currentLinePosData != null)
		{
			actualLinePos = _currentLinePosData.position;
			_centralLinePosActual = _currentLinePosData.position;
			// The vehicle's own line point, raised to the shared plane and later shown in gizmos
			// and used in the end-of-line test.
			_centralLinePosActual.y = transform.position.y + _cRaisePointDist;
		}
		else
		{
			_dataAccurate = false;
			return;
		}
		
		_currentPosRotation = _currentLinePosData.rotation;
		// Projected from the vehicle along the node's forward direction, not along the curve. On a
		// bend this point can leave the line.
		_lookAheadPosSplineDir = transform.position + (_currentPosRotation * Vector3.forward) * _lookAheadDist;
		_lookAheadPosSplineDir.y = transform.position.y + _cRaisePointDist;
		
		if(_currentLineIndex != RacingLineManager.invalidLineIndex)
		{
			_lastValidDirection = _lookAheadPosSplineDir;
		}
		
		// A second look-ahead point along the engine's move vector, scaled by _lookAheadDist. It
		// shows where the vehicle is heading rather than where the line goes.
		_lookAheadPosMovement = transform.position + (_ourEngine._pMoveVector) * _lookAheadDist;
		_lookAheadPosMovement.y = transform.position.y + _cRaisePointDist;
		
		// data we need to work out where we are within our datas
		closestNode = _currentLineNodeTree.FindNearest(_lookAheadPosSplineDir);
		percent = closestNode * 	_lineManager.GetStep(_currentLineIndex);
		if(percent < _percentPrevLookAhead)
			percent = _percentPrevLookAhead;
		_percentPrevLookAhead = percent;
		_currentLinePosData = _currentLine.GetNode(percent);
		if(_currentLinePosData == null)
		{
			Debug.LogWarning("VehicleTendingHandler::Update - " + name + "we cant find our position on our current spline.");
			_dataAccurate = false;
			return; // should always have a value for...
		}

		// work out our up position
		_ourFlatPos = transform.position;
		_ourFlatPos.y = _lookAheadPosSplineDir.y;
		_centralLinePosLookAhead = _currentLinePosData.position;
		_centralLinePosLookAhead.y = _lookAheadPosSplineDir.y;
		
		// work out what side we should be tending towards.
		_ourPosToCentreLinePos = _centralLinePosLookAhead - _lookAheadPosSplineDir;
		_ourPosToCentreLinePos.Normalize();
		
		_ourDirection = _lookAheadPosSplineDir - _ourFlatPos;
		_ourDirection.Normalize();
		
		// up × forward gives the horizontal right-hand axis. For forward (0,0,1) it gives (1,0,0).
		_ourRight = Vector3.Cross(Vector3.up, _ourDirection);
		
		// A zero offset from the centre normalises to zero and gives a dot of 0, which counts as
		// right.
		_onRight =  Vector3.Dot(_ourPosToCentreLinePos, _ourRight) >= 0f;
		
		// The border and wall chosen are those on the side where the look-ahead point is. The
		// opposite wall is only drawn in gizmos here.
		_influenceLinePos = _onRight ? _currentLinePosData.GetLeftBorderPosition() : _currentLinePosData.GetRightBorderPosition();
		_influenceLinePos.y = _lookAheadPosSplineDir.y;
		
		_edgeLinePos = _onRight ? _currentLinePosData.GetLeftWallPosition() : _currentLinePosData.GetRightWallPosition();
		_edgeLinePos.y = _lookAheadPosSplineDir.y;
		
		_otherEdgePos = _onRight ? _currentLinePosData.GetRightWallPosition() : _currentLinePosData.GetLeftWallPosition();
		_otherEdgePos.y = _lookAheadPosSplineDir.y;
		

		// say we are done
		_dataAccurate = true;
		// The last valid position and direction come from the vehicle's own node and the
		// look-ahead node's rotation.
		_lastValidLinePos = actualLinePos;
		_lastValidLineDir = _currentPosRotation;
		
		// The sector is found from the look-ahead fraction. The first sector found always differs
		// from the starting null and loads its weights.
		_currSector = _lineManager.GetSector(_currentLineIndex, percent);
		
		if( _currSector != _prevSector)
        {
       		OnSectorChanged(); 
        }
		_prevSector = _currSector;
		
		// clear out old path if race is finished.
		float lookaheadDistSqr = (_centralLinePosActual - _centralLinePosLookAhead).sqrMagnitude;
		if((percent > 0.5f && lookaheadDistSqr <= _lookAheadDist * _lookAheadDist * 0.25f) || percent + _lineManager.GetStep(_currentLineIndex) >= 1f )
		{
			// finished with this, lets get another!.
			if(percent + _lineManager.GetStep(_currentLineIndex) >= 1f)
			{
				_lineManager.RemoveRacingLine(_currentLine);
			}
			
			_currentLineIndex = RacingLineManager.invalidLineIndex;
			_percentPrevLookAhead = 0f;
			_percentPrevActual = 0f;
		}
	}
	
	void FixedUpdate()
	{
		if(!_pShouldUpdate) 
		{
			return;
		}
		if(_ourEngine == null)
		{
			return;
		}
		
		// Picks a line only when none is set. Outside a free race the pick goes through the
		// raycast variant with the route blocker tag.
		if (_currentLineIndex == RacingLineManager.invalidLineIndex) {
			if(_routeNum == GlobalDefines._cRouteNumFreeRace) {
				_currentLineIndex = _lineManager.GetClosestRacingLineStartIndex(_ourEngine.transform.position);
			} else {
				_currentLineIndex = _lineManager.GetClosestRacingLineStartIndexWithRayCast(_ourEngine.transform.position, GlobalDefines._cTagRouteBloacker);
			}
		}
		
		// The line and its tree are fetched again from the index at every fixed step. Until this
		// has run, Update finds them null and marks the data inaccurate.
		_currentLine = _lineManager.GetRacingLine(_currentLineIndex);
		_currentLineNodeTree = _lineManager.GetNodeTree(_currentLineIndex);
	}
	
	private void OnSectorChanged()
    {
        // Sector weights are doubled, so a sector value of 0.4 becomes 0.8.
        _influenceWeightRight = _currSector.influenceWeightRight;
        _influenceWeightLeft = _currSector.influenceWeightLeft;
		_influenceWeightRight *= 2f;
		_influenceWeightLeft *= 2f;
    }
	
	
	/**
	 * This gives you both the direction to tend towards as apposed to the magnitude of that direction.
	 */
	public float GetTendingVectorAndWeight(ref Vector3 tendingVec)
	{
		// Returns the cached vector and weight if no Update has run since the last computation, or
		// if the frame is already stamped.
		if(!_hasUpdatedSinceRetrival || _lastRetrievalFrame == Time.frameCount)
		{
			tendingVec = _tendingVec;
			return _tendingWeight;
		}
		_hasUpdatedSinceRetrival = false;
		_lastRetrievalFrame = Time.frameCount;
		// From here the defaults are a zero vector and a zero weight, which are returned on every
		// early exit.
		tendingVec = Vector3.zero;
		_tendingWeight = 0f; // we havent been updated
		
		// if we dont have a brain, we dont want to tend yet.
		if(!_pIsInUse) {
			return _tendingWeight;
		}
		
		float influenceLineDistSqr = (_influenceLinePos - _centralLinePosLookAhead).sqrMagnitude;
		float lookAheadMovementSqr = (_lookAheadPosMovement - _centralLinePosLookAhead).sqrMagnitude;
		
		// if they artificially pull on the opposite control... 
		if(lookAheadMovementSqr < influenceLineDistSqr)
		{
			return _tendingWeight;
		}
		
		// work out our current tending position, used in debug gizmo drawing
		Vector3 posFlatPos = transform.position;
		posFlatPos.y = _lookAheadPosMovement.y;
		
		_tendingPos = _influenceLinePos;
		
		// Flattened direction from the vehicle to the border point. It is stored before the later
		// early exits, so the cached vector can change while the weight stays zero.
		_tendingVec = _influenceLinePos - posFlatPos;
		_tendingVec.Normalize();
		
		
		if(_ourEngine == null)
		{
			Debug.LogWarning("VehicleTendingHandler::GetTendingVectorAndWeight - " + name + "cant find our engine, data is not accurate.");
			return _tendingWeight;
		}

		Vector3 playerInput = _ourEngine._pInputVector;
		Vector3 vecToMoveToPoint = _lookAheadPosMovement - posFlatPos;
		vecToMoveToPoint.Normalize();
		
		// This is in autocar mode, so tweening is allowed
		_consideredAccurate = true;
		
		// Horizontal axis perpendicular to the movement direction. For direction (0,0,1) it gives
		// (-1,0,0).
		Vector3 playerVertical = Vector3.Cross(vecToMoveToPoint, Vector3.up);
		
		// Gives zero weight when the input's sideways part exactly matches the tending vector's in
		// size and its forward part is no larger. The comparison is exact float equality.
		if(Mathf.Abs(Vector3.Dot(playerVertical, playerInput)) == Mathf.Abs(Vector3.Dot(playerVertical, _tendingVec)) && 
		   Mathf.Abs(Vector3.Dot(vecToMoveToPoint, playerInput)) <= Mathf.Abs(Vector3.Dot(vecToMoveToPoint, _tendingVec)))
		{
			return _tendingWeight;
		}
		
		// work out our tending weight based on how far from the center line we are
		float lookAheadInfluenceLineDist = (_influenceLinePos - _lookAheadPosMovement).sqrMagnitude;
		float lookAheadInfluenceEdgeDist = (_edgeLinePos - _influenceLinePos).sqrMagnitude;
		
		// Compares squared distances: look-ahead-to-border against border-to-wall. At or beyond
		// that distance the full side weight applies. A zero border-to-wall distance always lands
		// here, so the division below never sees zero.
		if(lookAheadInfluenceLineDist >= lookAheadInfluenceEdgeDist)
		{
			_tendingWeight = _onRight ? _influenceWeightRight : _influenceWeightLeft;
		}
		else
		{
			// Inside, the weight is the squared ratio doubled. For example, 4 / 16 = 0.25, times 2
			// is 0.5, so weight 0.95 gives 0.475. Near the wall the ratio nears 2, which is higher
			// than the full weight of the branch above.
			float portion = lookAheadInfluenceLineDist / lookAheadInfluenceEdgeDist;
			portion *= 2f;
			_tendingWeight = _onRight ? _influenceWeightRight * portion : _influenceWeightLeft * portion;
		}
        
		// The vector is written out only when a weight has been computed.
		tendingVec = _tendingVec;
		
		return _tendingWeight;
	}
	
	/**
	 * This gives you the nearest position to tend towards
	 */
	public Vector3 GetNearestInsideLinePos()
	{
		// Compares squared distances from the look-ahead centre point. It returns the centre when
		// the spline look-ahead point is nearer than the border, the border when it is nearer than
		// the wall, and the wall otherwise.
		float influenceLineDist = (_influenceLinePos - _centralLinePosLookAhead).sqrMagnitude;
		float lookAheadDist = (_lookAheadPosSplineDir - _centralLinePosLookAhead).sqrMagnitude;
		
		// if they artificially pull on the opposite control... 
		if(lookAheadDist < influenceLineDist)
		{
			return _centralLinePosLookAhead;
		}
		
		
		float influenceEdgeDist = (_edgeLinePos - _centralLinePosLookAhead).sqrMagnitude;
		if(lookAheadDist < influenceEdgeDist)
		{
			return _influenceLinePos;
		}
		return _edgeLinePos;
	}
	
	/**
	 * This gives the closest position to tend towards
	 */
	public Vector3 GetNearestLinePos()
	{
		// Returns whichever of the border, wall or last tending point is strictly nearest the
		// spline look-ahead point. Ties, or the centre being nearest, give the centre.
		float centralDistSqr = (_lookAheadPosSplineDir - _centralLinePosLookAhead).sqrMagnitude;
		float influenceDistSqr = (_lookAheadPosSplineDir - _influenceLinePos).sqrMagnitude;
		float edgeDistSqr = (_lookAheadPosSplineDir - _edgeLinePos).sqrMagnitude;
		float tendingDistSqr = (_lookAheadPosSplineDir - _tendingPos).sqrMagnitude;
		
		if(influenceDistSqr < centralDistSqr && influenceDistSqr < edgeDistSqr && influenceDistSqr < tendingDistSqr)
		{
			return _influenceLinePos;
		}
		if(edgeDistSqr < centralDistSqr && edgeDistSqr < influenceDistSqr && edgeDistSqr < tendingDistSqr)
		{
			return _edgeLinePos;
		}
		if(tendingDistSqr < centralDistSqr && tendingDistSqr < influenceDistSqr && tendingDistSqr < edgeDistSqr)
		{
			return _tendingPos;
		}
		return _centralLinePosLookAhead;
	}
	
	public void AddLineManager()
	{
		// Each handler gets its own manager, filled in SetLineManager.
		SetLineManager(new RacingLineManager());
	}
	
	public void SetLineManager(RacingLineManager manager)
	{
		_lineManager = manager;
		// A null manager makes _pShouldUpdate false, which stops Update, FixedUpdate and tending.
		if(_lineManager == null)
		{
			Debug.Log("VehicleTendingHandler::SetLineManager - " + name + " - we have just had a null line manger set, was this intentional, this Vehicle tending Handler is now turned off.");
		}
		else
		{
			// Only RacingLine objects present now are added. Lines created later have to arrive
			// through RacingLineCreated.
			RacingLine[] lines = FindObjectsOfType(typeof(RacingLine)) as RacingLine[];
			foreach(RacingLine line in lines)
			{
				_lineManager.AddRacingLine(line);
			}
		}
	}
	
	public void RacingLineCreated(BaseRacingLine racingLine)
	{
		// Line creation and destruction notices are ignored while no manager is set.
		if(_lineManager != null)
		{
			_lineManager.AddRacingLine(racingLine);
		}
	}
	
	public void RacingLineDestroyed(BaseRacingLine racingLine)
	{
		if(_lineManager != null)
		{
			_lineManager.RemoveRacingLine(racingLine);
		}
	}
	
	
	
	/**
	 * Gizmo Drawing 
	 */
	
	void OnDrawGizmos() {
		// Draws only when debug rendering is on and the last Update produced accurate data.
		if(!_tendingDebugRendering)
		{
			return;
		}
		if(!_pIsAccurate)
		{
			return;
		}
		
		float gizmoSize = 0.1f;
		Gizmos.color = Color.green;
		
		// all three positions
		Gizmos.DrawSphere(transform.position, gizmoSize);
		Gizmos.DrawSphere(_lookAheadPosSplineDir, gizmoSize );
		
		Gizmos.DrawLine(transform.position, _lookAheadPosSplineDir);
		
		Gizmos.color = Color.cyan;
		Gizmos.DrawSphere(_lookAheadPosMovement, gizmoSize);
		Gizmos.DrawLine(transform.position, _lookAheadPosMovement);
		
		
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(_centralLinePosLookAhead, gizmoSize );
		Gizmos.DrawRay(_centralLinePosLookAhead, Vector3.up);
		
		// edges
		Gizmos.color = Color.white;
		Gizmos.DrawSphere(_otherEdgePos, gizmoSize );
		Gizmos.DrawLine(_otherEdgePos, _centralLinePosLookAhead);
		Gizmos.DrawRay(_otherEdgePos, Vector3.up);
		
		// actuals
		Gizmos.DrawSphere(_centralLinePosActual, gizmoSize );
		Gizmos.DrawLine(_centralLinePosActual, _centralLinePosLookAhead);
		
		
		Gizmos.color = Color.red + Color.yellow;
		Gizmos.DrawSphere(_influenceLinePos, gizmoSize );
		Gizmos.DrawLine(_influenceLinePos, _centralLinePosLookAhead);
		Gizmos.DrawRay(_influenceLinePos, Vector3.up);
		
		
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(_edgeLinePos, gizmoSize );
		Gizmos.DrawLine(_edgeLinePos, _influenceLinePos);
		Gizmos.DrawRay(_edgeLinePos, Vector3.up);
		
		// The line to the tending point is drawn only while the current weight is positive.
		if(_tendingWeight > 0f)
		{
			Gizmos.color = Color.blue;
			Gizmos.DrawLine(transform.position, _tendingPos);
		}
		
	}
	
}
