// SKELETON: to be written for real by the race owner.
using UnityEngine;

public class BaseRacingLine : MonoBehaviour
{
	public RacingLineNode GetNode(float percent) { throw new System.NotImplementedException(); }
}

public class RacingLine : BaseRacingLine
{
}

public class RacingLineNode
{
	public Vector3 position;
	public Quaternion rotation;
	public Vector3 GetLeftBorderPosition() { throw new System.NotImplementedException(); }
	public Vector3 GetRightBorderPosition() { throw new System.NotImplementedException(); }
	public Vector3 GetLeftWallPosition() { throw new System.NotImplementedException(); }
	public Vector3 GetRightWallPosition() { throw new System.NotImplementedException(); }
}

public class TrackSector
{
	public float influenceWeightLeft;
	public float influenceWeightRight;
}

public class RacingLineManager
{
	public static int invalidLineIndex = -1;
	public void AddRacingLine(BaseRacingLine line) { throw new System.NotImplementedException(); }
	public void RemoveRacingLine(BaseRacingLine line) { throw new System.NotImplementedException(); }
	public BaseRacingLine GetRacingLine(int lineIndex) { throw new System.NotImplementedException(); }
	public KDTree GetNodeTree(int lineIndex) { throw new System.NotImplementedException(); }
	public float GetStep(int lineIndex) { throw new System.NotImplementedException(); }
	public TrackSector GetSector(int lineIndex, float percent) { throw new System.NotImplementedException(); }
	public int GetClosestRacingLineStartIndex(Vector3 position) { throw new System.NotImplementedException(); }
	public int GetClosestRacingLineStartIndexWithRayCast(Vector3 position, string blockerTag) { throw new System.NotImplementedException(); }
}
