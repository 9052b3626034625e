/*
 * A text style's inspector values (distance-field edge, outline and glow), read by GUITextStyle
 * to configure the materials of the texts that use it.
 */
using UnityEngine;

public class GUIEd_TextStyle : MonoBehaviour
{
	public float edge;
	public float aascale;
	public float outline;
	public float outlinesize;
	public Color outlineColor;
	public float glowx;
	public float glowy;
	public float glowstart;
	public float glowend;
	public Color glowColor;
}
