/*
 * Holds the showFPS switch that FPSCounter reads before drawing.
 */
using UnityEngine;

public class FPSManager : Singleton<FPSManager> {
	
	
	public bool showFPS = true;

	protected FPSManager() {}
	
}
