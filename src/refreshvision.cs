using UnityEngine;

/// <summary>
/// Step that asks the main camera's DisplayModeBase to refresh what is visible, then finishes at
/// once.
/// </summary>
public class refreshvision : ScriptStep
{
	public string Target;
	public override void Begin()
	{
		DisplayModeBase Display = Camera.main.GetComponent<DisplayModeBase>();
		Display.RefreshVisible();
		
		Finished();
	}
}
