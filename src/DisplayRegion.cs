/*
 * Marks an object as a region that DisplayModeBase collects during a mode and reactivates
 * afterwards.
 */
using UnityEngine;

public class DisplayRegion : MonoBehaviour {
	public string Name;
}
