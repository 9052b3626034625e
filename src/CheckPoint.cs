// SKELETON: to be written for real by the race owner.
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
	public class CheckpointCrossInfo
	{
		public CheckPoint _checkpoint;
	}
}

public class RipPoint : CheckPoint
{
	public float _countDownLength;
	public float _ripDistance;
}
