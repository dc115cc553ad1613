using UnityEngine;
using System.Collections.Generic;
using System;


/*
 * Classification: Core Code
 * 
 * Description:This is a set of timers, each named and easily accessible.
 * it makes animation and setting up simple..if a little slow.
 */
public class TimerSet {

	/// <summary>
	/// Names are unique keys; the Add methods throw on a duplicate name.
	/// </summary>
	public Dictionary<string,Timer> Timers = new Dictionary<string, Timer>();
	
	//Simple Get..avoids constant typing of the full array subscript, copying the timer over to a local var
	public Timer GetTimer(string s) {
		if (Timers.ContainsKey(s)) return Timers[s];
		return null;
	}
	
	//call this once per frame to Update all the timers at one time...it really should be called at once during the frame's 
	//run else all sorts of asyncronous results can occur...which is they way you COULD use it..
	public void Update() {
		foreach(KeyValuePair<string,Timer> TP in Timers) {
			
			// StartTime of -1 marks a timer that is stopped or has finished rising.
			if (TP.Value.StartTime != -1)
				TP.Value.Update();
		}	
	}
	//You can use the "public Timer Tmr = TS.AddLinear()" or, instead "TS.AddLinear();" and call GetTimer later..
	//it's a matter of how often you want to call the given timer
	public LinearTimer AddLinear(string Name,float Duration) {
		
		LinearTimer LT = new LinearTimer(Duration);
		Timers.Add(Name,LT);
		return LT;
	}

	public ReverseLinearTimer AddReverse(string Name,float Duration) {
		
		ReverseLinearTimer LT = new ReverseLinearTimer(Duration);
		Timers.Add(Name,LT);
		return LT;
	}

	public SmoothTimer AddSmooth(string Name,float Duration) {
		
		SmoothTimer ST = new SmoothTimer(Duration);
		Timers.Add(Name,ST);
		return ST;
	}
	
	/// <summary>
	/// Returns the existing timer unchanged if the name is taken, ignoring Duration.
	/// </summary>
	public Timer LinearTiming(string Name, float Duration) {
		
		if (Timers.ContainsKey(Name)) return Timers[Name];
		
		Timer MyTimer = new LinearTimer(Duration);
		
		Timers.Add(Name,MyTimer); 
		MyTimer.Start();
		return MyTimer;
	}

	public void KillTimer(string Name) {
		Timers.Remove(Name);
	}	
	
	public void StartSection(string Name,Timer T) {
		Timers.Add(Name,T);
	}
	
	public void Reverse(string Name, float Duration)	{
		if (Timers.ContainsKey(Name)) {
			Timer T = Timers[Name];
			if (T.State != Timer.TimerState.falling) {
				T.Reverse();
			}
		}
	}
	
	public bool DrawSection(string Name)
	{
		if (Timers.ContainsKey(Name))return true;
		
		return false;
	}
	
	//Simple Array Style Access
	public Timer this[string s]
	{
		get {return GetTimer(s);}
	}
}


/*
 * Classification: Core Code
 * 
 * Description:This is a die timer.  basically, per frame a pseudo "percentage" is
 * calculated for smoothstep functions and linear formulas
 */

//This is the basic Timer Type, yes...we could do upwards/down.
public abstract class Timer {
	
	/// <summary>
	/// Timers rise from 0 to 1 (rising, high) and fall from 1 to 0 (falling, low); unused is the
	/// initial default.
	/// </summary>
	public enum 	TimerState {unused,rising,high,falling,low};
	public  	float			Percentage;
	public		TimerState		State;

	public 		float			StartTime= -1;
	public		float			Duration = 1.0f;
	public		abstract bool 	Update();
	public bool HasStarted {
		get {
			// Only low counts as not started, so a fresh timer in unused reports started.
			if (State == TimerState.low)return false;
			return true;
		}
	}
	public bool HasFinished {
		get {
			if (State == TimerState.high)return true;
			if (State == TimerState.low)return true;
			return false;
		}
	}
	
	public void Start() {
		State = TimerState.rising;
		Percentage = 0;
		StartTime = Time.time;
	}
	
	public void Stop () {
		State = TimerState.high;
		Percentage = 1;
		// StartTime 1 rather than -1, so LinearTimer.Update still runs and keeps returning true
		// while high.
		StartTime = 1;
	}
	public void Upwards() {
		// Ignored when already rising or at the top, so an active rise is not restarted.
		if (State != TimerState.high && State != TimerState.rising && Percentage !=1){
			State = TimerState.rising;
			StartTime = Time.time;
		}
	}
	public void Downwards() {
		// Ignored when already falling or at the bottom; callers must set Percentage nonzero
		// first.
		if (State != TimerState.low && State != TimerState.falling && Percentage !=0){
			State = TimerState.falling;
			StartTime = Time.time;
			
		}
	}
	
	public void Reset() {	
		State = TimerState.low;
		Percentage = 0;
		StartTime = -1;
	}
	public void Reverse() {
		State = TimerState.falling;
		Percentage = 1;
		StartTime = Time.time;
		
	}
}

//Straighforward Linear Timime
public class LinearTimer : Timer {
	/// <summary>
	/// StartTime is set but State stays unused until Start or Upwards.
	/// </summary>
	public LinearTimer(float Dur) {
		Duration = Dur;
		StartTime = Time.time;
	}
	public override bool Update() {
		if (StartTime == -1)return false; //don't rise until told, but keep track of the timer..
		if (State == TimerState.rising) {
			// Percentage can slightly exceed 1 on the final frame before state changes.
			Percentage = (Time.time - StartTime)/Duration;
			if (Percentage >= 1) {
				StartTime = -1;
				State = TimerState.high;
				return true;
			}
			return false;
		} else if (State ==TimerState.falling)	{
			// Return value is true while falling, false once low.
			Percentage = 1 - (Time.time - StartTime)/Duration;
			if (Percentage <= 0)	{
				State = TimerState.low;
				StartTime = -1;
				return false;
			}
			return true;
		} else if(State == TimerState.low)
		return false;
		return true;
	}
}

//Reverses roles of up and down with linear
public class ReverseLinearTimer : Timer {
	public ReverseLinearTimer(float Dur) {
		Duration = Dur;
		StartTime = Time.time;
	}
	public override bool Update() {
		if (StartTime == -1)return false; //don't rise until told, but keep track of the timer..
		// Counts down from 1 to 0 regardless of State, reporting high when it reaches 0.
		Percentage = 1-(Time.time - StartTime)/Duration;
		if (Percentage <= 0)	{
			State = TimerState.high;
			return true;
		}
		return false;
	}
}
//Smoothstep based timer
public class SmoothTimer : Timer {
	
	public bool				Done;
	
	public	SmoothTimer(float Dur) {
		Duration = Dur;
		StartTime = Time.time;
	}
	
	public override bool Update () {
		
		if (StartTime == -1)return false;
		Percentage = Mathf.SmoothStep(0,1,((Time.time - StartTime)/Duration));
		if (Percentage >= 1) {
			State = TimerState.high;
			return true;
		}
		return false;
	}
}
