/*
 * Shows floating name labels over the isolation points linked from this object's ConnectedTo
 * components. Interact collects those links, locks the UI and starts a LinearTimer. Update turns
 * the timer downward once it reports high. OnGUI fades with the timer, and once the timer reaches
 * low it clears the active flag and unlocks the UI. Labels are drawn only for targets whose screen
 * point falls inside the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class FindConnected : Interaction
{
	public GUISkin Skin;
	
	private bool Active = false;
	private LinearTimer Tmr;
	
	private List<IsolationPointInfo> IPO = new List<IsolationPointInfo>();
	private class IsolationPointInfo
	{
		public string Name;
		public GameObject Target;
		
		public IsolationPointInfo(string N, GameObject T)
		{
			Name = N;
			Target = T;
		}
	}
	
	public override void Interact(Interactor I)
	{
		ConnectedTo[] Targets = gameObject.GetComponents<ConnectedTo>();
		IPO.Clear();
		foreach (ConnectedTo T in Targets)
		{
			if (T.CType == ConnectedTo.ConnectionType.isolationpoint)
			{
				IPO.Add(new IsolationPointInfo(T.Name, T.To));
			}
		}
		
		// With no isolation points, nothing is locked and isReady keeps returning true.
		if (IPO.Count > 0)
		{
			Active = true;
			CameraAndMovement.UILock(gameObject);
			Tmr = new LinearTimer(1);
			Tmr.Start();
		}
	}
	
	public override bool isReady()
	{
		if (Active == true)
		{
			return false;
		}
		return true;
	}
	
	void Update()
	{
		if (Tmr != null && Tmr.Update() && Tmr.State == Timer.TimerState.high)
		{
			Tmr.Downwards();
		}
	}
	
	void OnGUI()
	{
		// Keep the fader going
		if (Tmr != null)
		{
			GUIEffects.FadeIn(Tmr);
			
			// When fade complete, clean up
			if (Tmr.State == Timer.TimerState.low)
			{
				Active = false;
				Tmr = null;
				CameraAndMovement.UIUnlock(gameObject);
			}
		}
		
		if (Active == true)
		{
			if (Skin != null)
			{
				GUI.skin = Skin;
			}
			
			float Offset = Screen.height - (IPO.Count * 30);
			for (int i = 0; i < IPO.Count; i ++)
			{
				Vector3 P = Camera.main.WorldToScreenPoint(IPO[i].Target.transform.position);
				if ((P.x > 0) && (P.x < Screen.width))
				{
					if ((P.y > 0) && (P.y < Screen.height))
					{
						GUI.color = new Color(0, 0, 0, GUI.color.a);
						Vector2 Size = GUI.skin.GetStyle("IsolationPoint").CalcSize(new GUIContent(IPO[i].Name));
						// Screen points count y from the bottom while GUI rects count from the
						// top, so y is flipped, and the label is centred on x and sits 20 pixels
						// above the target.
						GUI.Label(new Rect(P.x - Size.x / 2, Screen.height - (P.y + 20 + Size.y), Size.x, Size.y), IPO[i].Name, GUI.skin.GetStyle("IsolationPoint"));
					}
				}
			}
		}
	}
}
