/*
 * Prints to the console how many frames ran in each window of just over one second, which gives a
 * rough frames-per-second count.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour {
	/// <summary>
	/// Number of frames that have been rendered since Start
	/// </summary>
	private int m_iNumFrames;
	/// <summary>
	/// Total amount of time accumulated since call to Start
	/// </summary>
	private float m_fTime;
	
	void Start()
	{
		// Reset the frame count and time
		m_iNumFrames = 0;
		m_fTime = 0.0f;
	}
	
	void Update()
	{
		// Increment frame count
		m_iNumFrames++;
		// Increment total time
		m_fTime += Time.deltaTime;
		
		// See if we accumulated over 1 second so we can print the FPS
		if( m_fTime > 1.0f )
		{
			// The check is strictly greater than one second and any overshoot is thrown away on
			// reset, so each window runs a little longer than a second.
			print(m_iNumFrames.ToString());
			
			// Reset time
			m_fTime = 0.0f;
			// Reset frame count
			m_iNumFrames = 0;
		}
	}
}
