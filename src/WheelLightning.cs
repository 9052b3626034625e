/*
 * Every frame moves the material's main texture offset to a random point between 0 and 1 on each
 * axis.
 */
using UnityEngine;

public class WheelLightning : MonoBehaviour {
	
	float uvXPos;
	float uvYPos;
	
	void Start () {
	}
	
	void Update () {
		uvXPos = Random.Range(0f, 1f);
		uvYPos = Random.Range(0f, 1f);
				renderer.material.mainTextureOffset = new Vector2( uvXPos, uvYPos );
	}
	
	
}
