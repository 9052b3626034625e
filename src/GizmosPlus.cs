/*
 * Static helpers that draw wireframe shapes with Gizmos.DrawLine: a horizontal arc, a flat arrow
 * outline and a rotated box. They only issue line draws, so they belong in Unity's gizmo drawing
 * callbacks.
 */
using UnityEngine;

public static class GizmosPlus 
{
		    public static void DrawArc(Vector3 center, Vector3 dir, float angle, float distance)
    {
        // The arc length sets the point count, at about 0.25 units per segment and at least 2.
        // For example, distance 2 and angle 90 give a length of about 3.14 and 12 iterations,
        // joined by 11 segments.
        float pathMetric = distance * 2.0f * Mathf.PI * (angle / 360.0f);
        int iterations = Mathf.Max((int)(pathMetric / 0.25f), 2);
        // The arc is centred on dir and rotates about the world Y axis, starting at -angle/2 and
        // stepping by angle/(iterations-1).
        Quaternion rotationBegin = Quaternion.Euler(0, -angle / 2.0f, 0);
        Quaternion rotationIterate = Quaternion.Euler(0, angle / (iterations - 1), 0);
        Vector3 prevVect = dir * distance;
        prevVect = rotationBegin * prevVect;
        for (int i = 0; i < iterations - 1; i++)
        {
            Vector3 vect = rotationIterate * prevVect;
            Gizmos.DrawLine(center + prevVect, center + vect);
            prevVect = vect;
        }
    }
	
	/// <summary>
	/// Draws the outline in the plane of forward and right. shaftWidth and headWidth act as
	/// half-widths because they are offset to both sides. The head runs from length-headLen to
	/// length, so length 2 with headLen 0.5 puts the head's base 1.5 along forward.
	/// </summary>
	public static void DrawArrow(Vector3 position, Vector3 forward, Vector3 right, float shaftWidth, float headWidth, float headLen, float length)
	{
		var headBack = (length-headLen) * forward;
		var arrowHead = position + length * forward;
		var shaftLeft = shaftWidth * right;
		var headLeft = headWidth * right;
		
		Gizmos.DrawLine(position+shaftLeft, position+shaftLeft+headBack);
		Gizmos.DrawLine(position-shaftLeft, position-shaftLeft+headBack);
		Gizmos.DrawLine(position-shaftLeft, position+shaftLeft);
		Gizmos.DrawLine(position+shaftLeft+headBack, position+headLeft+headBack);
		Gizmos.DrawLine(position-shaftLeft+headBack, position-headLeft+headBack);
		Gizmos.DrawLine(position+headLeft+headBack, arrowHead);
		Gizmos.DrawLine(position-headLeft+headBack, arrowHead);
	}

	public static void DrawBoundingBox(Vector3 position, Quaternion rotation, Bounds _bounds)
	{			
		// Each local corner is rotated about the origin and then moved by position. p0 to p3 form
		// the top face and p4 to p7 the bottom face, and matching indices sit one above the other.
		Vector3 p0 = rotation * new Vector3(_bounds.min.x, _bounds.max.y, _bounds.min.z) + position;
		Vector3 p1 = rotation * new Vector3(_bounds.min.x, _bounds.max.y, _bounds.max.z) + position;
		Vector3 p2 = rotation * new Vector3(_bounds.max.x, _bounds.max.y, _bounds.max.z) + position;
		Vector3 p3 = rotation * new Vector3(_bounds.max.x, _bounds.max.y, _bounds.min.z) + position;
		
		Vector3 p4 = rotation * new Vector3(_bounds.min.x, _bounds.min.y, _bounds.min.z) + position;
		Vector3 p5 = rotation * new Vector3(_bounds.min.x, _bounds.min.y, _bounds.max.z) + position;
		Vector3 p6 = rotation * new Vector3(_bounds.max.x, _bounds.min.y, _bounds.max.z) + position;
		Vector3 p7 = rotation * new Vector3(_bounds.max.x, _bounds.min.y, _bounds.min.z) + position;
		
		Gizmos.DrawLine(p0, p1);
		Gizmos.DrawLine(p1, p2);
		Gizmos.DrawLine(p2, p3);
		Gizmos.DrawLine(p3, p0);
		
		Gizmos.DrawLine(p4, p5);
		Gizmos.DrawLine(p5, p6);
		Gizmos.DrawLine(p6, p7);
		Gizmos.DrawLine(p7, p4);
		
		// These four lines are the vertical edges joining each top corner to the bottom corner
		// below it.
		Gizmos.DrawLine(p0, p4);
		Gizmos.DrawLine(p1, p5);
		Gizmos.DrawLine(p2, p6);
		Gizmos.DrawLine(p3, p7);		
	}
}
