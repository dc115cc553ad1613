/*
 * Media steps that play an animation, an audio clip or a full-screen video. playanimation switches
 * the target on if needed and plays the named clip forward or backward. It finishes when the
 * clip's time returns to 0, and Reset plays it back in reverse. playaudio loads a clip from
 * Resources onto the main camera's AudioSource and finishes when playback stops.
 */
using UnityEngine;
using System;

public class playanimation : ScriptStep {
	
	public string Target;
	public string AnimationName;
	public float Speed = 1;
	private GameObject TargetObject;
	private AnimationState Anim;
	private bool CameraPhysics = false;
	private int State;
	
	private bool WasActive = true;

	public override void Begin () {
		State = 0;
		TargetObject = Parent.GetObjectByName(Target);
		if (TargetObject == null) {
			Debug.LogWarning("Object '" + Target + "' Could Not Be Found");
			Finished();
			return;
		}
		// Remembers it was inactive so Reset can hide it again.
		if (TargetObject.active == false) {
			TargetObject.active = true;
			WasActive = false;
		}
		// When the camera itself animates, StartControl's result decides whether Cleanup calls
		// EndControl.
		if (TargetObject == Camera.main.gameObject) {
			CameraPhysics = CameraAndMovement.StartControl();
		}
		try {
			// A missing Animation component or clip shows up as an exception here. That logs an
			// error and ends the step.
			Anim = TargetObject.animation[AnimationName];
			Anim.normalizedSpeed = Speed;
			// Positive speed starts at the beginning, otherwise at the end. The values are applied
			// again after Play.
			if (Speed > 0) Anim.normalizedTime = 0;
			else Anim.normalizedTime = 1;
			TargetObject.animation.Play(AnimationName);
			Anim.speed = Speed;
			if (Speed > 0) Anim.normalizedTime = 0;
			else Anim.normalizedTime = 1;
		}
		catch {
			Debug.LogError("Unable To Start Animation!");
			Finished();
		}
		base.Begin ();
	}
	
	public override void Skip () {
		Anim.normalizedTime = 1;
		base.Skip ();
	}
	
	public override void Reset () {
		if (Anim == null) {
			return;
		}
		// Runs the clip backward from near its start.
		Anim.normalizedTime = 0.05f;
		Anim.normalizedSpeed = -1;
		TargetObject.animation.Play(AnimationName);
		if (WasActive == false) {
			TargetObject.active = false;
		}
		base.Reset ();
	}
	
	public override void OnUpdate () {
		// State 0 waits for time to move past 0; state 1 finishes once time is exactly 0 again.
		if (State == 0 && Anim.normalizedTime > 0) {
			State = 1;
		}
		if (State == 1 && Anim.normalizedTime == 0) {
			Finished();
		}
	}

	public override void Cleanup ()
	{
		if (TargetObject == Camera.main.gameObject) {
			if (CameraPhysics) CameraAndMovement.EndControl();
		}
	}
}

public class playaudio : ScriptStep {
	
	public string FileName;
	private AudioSource Src;
	
	public override void Begin () {
		if (Src == null) {
			Src = Camera.main.GetComponent<AudioSource>();
			
			if (Src == null) {
				Src = Camera.main.gameObject.AddComponent<AudioSource>();
				Src.loop = false;
				Src.bypassEffects = true;
			}
		}
		try {
			string Path = FileName;
			// A leading '/' means a path from the Resources root with the slash removed. Otherwise
			// Folder is prefixed: "intro" with Folder "Audio" loads "Audio/intro". An empty
			// FileName throws, which ends the step.
			if (Path[0] != '/') {
				if (Parent.Folder != string.Empty) {
					Path = Parent.Folder + "/" + Path;
				}
			}
			else {
				Path = Path.Substring(1);
			}
			Src.clip = (AudioClip)Resources.Load(Path,typeof(AudioClip));
			if (Src.clip == null) {
				Debug.LogError("Unable To Play " + Path);
			}
			// Play is still called after a failed load.
			Src.Play();
			
		}
		catch {
			Finished();
		}
		base.Begin ();
	}
	
	public override void Skip ()
	{
		Src.Stop ();
		base.Skip ();
	}
	
	public override void OnUpdate () {
		if (Src.isPlaying == false) {
			Finished ();
		}
	}
	
	public override void Cleanup ()
	{
		/// We don't want to stop anything if we skip away
	}
	
}

public class playvideo : ScriptStep {


	private ScriptSystemUI SSUI;
	public string FileName;
	private bool MovieTexturePlaying;
	
	public override void Begin () {
		
		SSUI = Camera.main.GetComponent<ScriptSystemUI>();
		
		
		// Plays FileName + ".mp4" full screen with letterboxing and ends the step immediately.
		Handheld.PlayFullScreenMovie(FileName + ".mp4", Color.black, FullScreenMovieControlMode.Minimal, FullScreenMovieScalingMode.AspectFit);

		Finished ();
		base.Begin ();
	}
	
	public override void Skip ()
	{
		base.Skip ();
	}
	
	public override void OnGUI ()
	{
	}
	
	public override void OnUpdate () {
	}
	
	public override void Cleanup ()
	{
	}
	
}
