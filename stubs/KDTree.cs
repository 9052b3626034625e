// SKELETON: to be written for real by the race owner.
using UnityEngine;

public class KDTree
{
	public int FindNearest(Vector3 position) { throw new System.NotImplementedException(); }
}
