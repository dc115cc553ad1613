/*
 * Flow-control steps for a ScriptSystem. cancel jumps the script ahead and ifequal gates its
 * children on a stored value. delay, block and waitforclick set Blocking and hold the script until
 * time passes, other steps complete, or the user gives input.
 */
using UnityEngine;

public class cancel : ScriptStep {
	
	public override void Begin ()
	{
		// Jumps the parent ahead before marking itself done.
		Parent.SkipAhead();
		Finished();
	}
}

public class ifequal : ScriptStep {
	
	public string a, b;
	
	/// <summary>
	/// Children run only when the parent's stored value for key a equals b as a string.
	/// </summary>
	public override bool AllowChildren ()
	{
		if (Parent.GetValue(a) == b) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Finishes at once; the test lives entirely in AllowChildren.
	/// </summary>
	public override void Begin ()
	{
		Finished();
	}
}

public class delay : ScriptStep {
	private float Timing = -1;
	public string Duration = "0.1";
	private float Dur = 0.1f;
	private ScriptStep LastItem;
	
	public override void Begin ()
	{
		Blocking = true;
		Timing = Time.time;
		// An unparsable Duration is ignored and the last Dur is kept, 0.1 s on first use.
		try {
			Dur = float.Parse(Duration);
		}
		catch { }
	}
	
	public override void Skip ()
	{
		Blocking = false;
		Finished();
	}
	
	public override void OnUpdate ()
	{
		if ((Time.time - Timing) > Dur) {
			Blocking = false;
			Finished();
		}
		// Holding Space or the left mouse button ends the wait early.
		if (Input.GetKey(KeyCode.Space) || Input.GetMouseButton(0)) {
			Blocking = false;
			Finished();
		}
	}
}

public class block : ScriptStep {
	
	public override void Begin ()
	{
		Blocking = true;
	}
	
	public override void OnUpdate ()
	{
		// Blocker APs should add themselves into the Parent.Active as
		// an Active entry. When there are no active entries, this will advance forwards
		int J = 0;
		// J becomes 1 as soon as any other active step is neither persistent nor complete.
		// Persistent steps such as comment never hold the block.
		for (int I = 0; I < Parent.Active.Count; I++) {
			if (Parent.Active[I] != this && Parent.Active[I].Persistent == false && Parent.Active[I].Complete == false) {
				J++;
				break;
			}
		}
		
		if (Input.anyKeyDown) {
			Blocking = false;
			Parent.SkipAhead();
			Finished();
		}
		
		if (J == 0) {
			Blocking = false;
			Parent.SkipAhead();
			Finished();
		}
	}
}

public class waitforclick : ScriptStep {
	
	private float Timing;
	public override void Begin ()
	{
		Blocking = true;
		Timing = Time.time;
	}
	
	public override void OnUpdate ()
	{
		if (Input.anyKeyDown || Input.GetMouseButtonDown(0)) {
			Parent.SkipAhead();
			Finished();
		}
	}
	
	public override void OnGUI ()
	{
		float I = Time.time - Timing;
		// The next-page image appears after 3 s and fades in during the fourth second (3.5 s gives
		// alpha 0.5). It is drawn at half size in the bottom-right corner.
		if (I > 3) {
			if (I < 4) {
				GUI.color = new Color(1,1,1,I-3);
			}
			else {
				GUI.color = new Color(1,1,1,1);
			}
			if (Parent.SSUI != null && Parent.SSUI.NextImage != null) {
				float w = Parent.SSUI.NextImage.width / 2;
				float h = Parent.SSUI.NextImage.height / 2;
				GUI.DrawTexture(new Rect(Screen.width - (w+10),(Screen.height-(h+10)),w,h),Parent.SSUI.NextImage);
			}
			// Restores an opaque GUI color so GUI drawn later isn't faded.
			if (I < 4) GUI.color = new Color(1,1,1,1);
		}
	}
}
