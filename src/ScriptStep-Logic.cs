/*
 * Steps that run nested scripts, write properties and wait. SubScriptStep starts a child
 * ScriptSystem from an XML node and finishes when that script stops playing. setvalue writes a
 * named property through BindingReflectionOptions and puts the old value back in Cleanup. pause
 * waits a number of seconds.
 */
using System.Xml;
using UnityEngine;

public class SubScriptStep : ScriptStep {
	
	public XmlNode Node;
	public ScriptSystem Script;
	
	
	/// <summary>
	/// The node's contents go to the subscript rather than being run as children here.
	/// </summary>
	public override bool AllowChildren ()
	{
		return false;
	}

	public override void Begin ()
	{
		Script = ScriptSystem.RunSubscript(Node,Parent);
		// Leave keeps the subscript from moving the camera back when it ends.
		Script.CameraReturn = ScriptSystem.CameraOnFinish.leave;
	}
	
	public override void OnUpdate ()
	{
		if (Script.Playing == false) {
			Finished();
		}
	}
}

public class setvalue : ScriptStep {
	
	public string Target = string.Empty;
	public string Property = string.Empty;
	public string Value = string.Empty;
	private string OldValue = string.Empty;
	protected BindingReflectionOptions T;
	
	public override void Begin () {
		GameObject O = Parent.GetObjectByName(Target);
		if (O == null) {
			Finished();
			return;
		}
		
		T = BindingReflectionOptions.Get(O, Property);
		if (T == null) {
			Finished();
			return;
		}
		// The prior value is read before writing so Cleanup can restore it.
		OldValue = T.GetValue();
		T.SetValue(Value);
		
		Finished();
	}
	
	public override void Cleanup () {
		if (T != null) {
			T.SetValue(OldValue);
		}
	}
}

public class pause : ScriptStep {
	
	public string time = "1";
	float EndTime;
	
	public override void Begin () {
		// A non-numeric time throws here.
		EndTime = Time.time + float.Parse(time);
	}
	
	public override void OnUpdate () {
		if (Time.time > EndTime) {
			Finished();
		}
	}
}
