// SKELETON: to be written for real by the GUI owner.
using UnityEngine;

public class GUIEd_Textfield : MonoBehaviour
{
	public string Text { get { throw new System.NotImplementedException(); } }
}
