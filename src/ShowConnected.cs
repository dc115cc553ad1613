/*
 * Toggles a view that highlights what this object is connected to and labels its isolation points.
 * On enable, Display records the current materials of each link target and of this object (or of
 * all its siblings when KeepSiblings is set). It then sets the camera's display mode when
 * OtherObjectMaterial is assigned and registers for escape. On disable it resets that mode and
 * clears the labels. Update waits for the display mode to stop transitioning, then applies or
 * removes the highlighting once.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowConnected : Interaction, EscapableAction
{
	public Material OtherObjectMaterial;
	public GUISkin Skin;
	public Texture2D DetailPointer;
	
	private bool Active = false;
	private bool DoubleTapAvoid = false;
	private DisplayModeBase Monitor;
	
	// Keep track of what the objects look like when the action is applied...
	class MaterialSwap
	{
		public GameObject GO;
		public Material[] Normal;
	
		public MaterialSwap(GameObject G)
		{
			GO = G;
			Normal = G.renderer.materials;
		}
	}
	List<MaterialSwap> SwapItems = new List<MaterialSwap>();
	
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
	
	public bool KeepSiblings = false;
	public Texture2D KeyboardOverlay;
	public Texture2D TouchOverlay;
	
	public override void Interact (Interactor I)
	{
		Display ();
	}
	
	/// <summary>
	/// Blocks another interaction while a display-mode change is still under way.
	/// </summary>
	public override bool isReady()
	{
		if (Monitor != null)
		{
			if (Monitor.Transitioning == true)
			{
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Walks G and every descendant, appending an entry for each object with a renderer; Restore
	/// applies all matching entries in order, so the latest backup wins.
	/// </summary>
	void Backup(GameObject G)
	{
		if (G.renderer != null)
		{
			SwapItems.Add(new MaterialSwap(G));
		}
		
		for (int i = 0; i < G.transform.GetChildCount(); i ++)
		{
			Backup(G.transform.GetChild(i).gameObject);
		}
	}
	
	void Restore(GameObject G)
	{
		for (int i = 0; i < SwapItems.Count; i ++)
		{
			if (SwapItems[i].GO == G)
			{
				G.renderer.materials = SwapItems[i].Normal;
			}
		}
		
		for (int i = 0; i < G.transform.GetChildCount(); i ++)
		{
			Restore(G.transform.GetChild(i).gameObject);
		}
	}
	
	/// <summary>
	/// Fills every material slot with M, keeping the slot count so multi-material renderers are
	/// fully covered.
	/// </summary>
	void Swap(GameObject G, Material M)
	{
		if (G.renderer != null)
		{
			Material[] LM = new Material[G.renderer.materials.Length];
			for (int i = 0; i < LM.Length; i ++)
			{
				LM[i] = M;
			}
			G.renderer.materials = LM;
		}
		
		for (int i = 0; i < G.transform.GetChildCount(); i ++)
		{
			Swap(G.transform.GetChild(i).gameObject, M);
		}
	}
	
	/// <summary>
	/// Monitor is set only by Display and cleared here, so each toggle changes the vision exactly
	/// once, after its transition ends.
	/// </summary>
	void Update()
	{
		if (Monitor != null)
		{
			if (Monitor.Transitioning == false)
			{
				if (Active == true)
				{
					ApplyVision();
				}
				else
				{
					RemoveVision();
				}
				Monitor = null;				
			}
		}
	}
	
	void OnGUI()
	{
		if (Active == true)
		{
			DoubleTapAvoid = false;
			if ((Input.GetKeyDown(KeyCode.E) == true) && (DoubleTapAvoid == false))
			{
				DoubleTapAvoid = true;
				Display ();
			}
			else if (Input.GetKeyDown(KeyCode.Escape) == true)
			{
				DoubleTapAvoid = true;
				Display();
			}
			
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
						// A positive z means the target is in front of the camera; points behind
						// it can still project inside the screen.
						if (P.z > 0)
						{
							GUI.color = Color.black;
							Vector2 Size = GUI.skin.GetStyle("IsolationPoint").CalcSize(new GUIContent(IPO[i].Name));
							GUI.Label(new Rect(P.x - Size.x / 2, Screen.height - (P.y + 20 + Size.y), Size.x, Size.y), IPO[i].Name, GUI.skin.GetStyle("IsolationPoint"));
							GUI.DrawTexture(new Rect(P.x - 15, Screen.height - (P.y + 20), 30, 20), DetailPointer);
						}
					}
				}
			}

			GUI.color = Color.white;
			if (GUI.Button(new Rect(Screen.width - 200, 20, 80, 50), "Return"))
			{
				Display();
			}
		}
	}
	
	/// <summary>
	/// Feed and isolation-point targets take their ActiveMaterial and isolation points are queued
	/// for labels, while component targets get their backed-up materials back.
	/// </summary>
	void ApplyVision()
	{
		ConnectedTo[] Targets = gameObject.GetComponents<ConnectedTo>();
		
		// Some stuff has to be restored first, in case it overlaps...
		if (KeepSiblings == true)
		{
			if (transform.parent != null)
			{
				for (int i = 0; i < transform.parent.childCount; i ++)
				{
					Restore(transform.parent.GetChild(i).gameObject);
				}
			}
		}
		else
		{
			Restore(gameObject);
		}

		foreach (ConnectedTo T in Targets)
		{			
			if (T.CType == ConnectedTo.ConnectionType.feed)
			{
				Swap(T.To, T.ActiveMaterial);
			}
	
			if (T.CType == ConnectedTo.ConnectionType.isolationpoint)
			{
				IPO.Add(new IsolationPointInfo(T.Name, T.To));
				Swap(T.To, T.ActiveMaterial);
			}
			
			if (T.CType == ConnectedTo.ConnectionType.component)
			{
				Restore (T.To);
			}
		}
	}
	
	/// <summary>
	/// Resets only under the same condition in which Display set the mode.
	/// </summary>
	void RemoveVision()
	{
		if (OtherObjectMaterial != null)
		{
			DisplayModeBase Pr = Camera.main.GetComponent<DisplayModeBase>();
			if (Pr != null)
			{
				Pr.ResetEverything();
			}
		}
	}
	
	void Display()
	{
		Monitor = Camera.main.gameObject.GetComponent<DisplayModeBase>();
		
		if (Active == true)
		{
			Active = false;
			// Needed because ApplyVision appends labels on every enable.
			IPO.Clear();
			
			if (OtherObjectMaterial != null)
			{
				Monitor.ResetEverything();
			}
			Name = "Show Connections";
			Escapable.RemoveEscapable(this);
		}
		else
		{
			Active = true;

			ConnectedTo[] Targets = gameObject.GetComponents<ConnectedTo>();
			foreach (ConnectedTo T in Targets)
			{
				Backup(T.To);
			}
			if (KeepSiblings == true)
			{
				if (transform.parent != null)
				{
					for (int i = 0; i < transform.parent.childCount; i ++)
					{
						Backup(transform.parent.GetChild(i).gameObject);
					}
				}
			}
			else
			{
				Backup(gameObject);
			}

			if (OtherObjectMaterial != null)
			{				
				// This local hides the Name member until the caption is set below; an Identity
				// name, when present, replaces the object name in the title.
				string Name = gameObject.name;
				Identity Id = gameObject.GetComponent<Identity>();
				if (Id != null)
				{
					Name = Id.Name;
				}
				
				Monitor.SetEverything("View Connections To " + Name);
			}
			Name = "Hide Connections";
			Escapable.AddEscapable(this);
		}
	}
	
	/// <summary>
	/// Does nothing when the view is already closed.
	/// </summary>
	public void Escaped()
	{
		if (Active == true)
		{
			Display ();
			Escapable.RemoveEscapable(this);
		}
	}
}
