/*
 * Runs an XML script of steps as a component on a host object. Each element name is looked up as a
 * ScriptStep class, its attributes fill the step's public fields, and the step is started.
 * NextSteps walks the element tree depth-first and starts steps until one blocks. Update ticks
 * every active step each frame, retires finished ones and calls NextSteps again once none blocks.
 * A nested element becomes a child of its parent element's step, which is kept in Parents and
 * released by GetNextNode when its children run out. When the walk ends, StopPlaying resets and
 * cleans up the finished steps and gives back camera control.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Reflection;

public class ScriptSystem : MonoBehaviour
{
	/// <summary>
	/// Chooses what StopPlaying does with the camera: walk back to the pose saved at start, jump
	/// straight to it, or leave it where the script put it.
	/// </summary>
	public enum CameraOnFinish
	{
		walkback,
		restore,
		leave
	}
	
	/// <summary>
	/// A leading '*' marks ScriptName as inline XML rather than a Resources path.
	/// </summary>
	public string ScriptName = string.Empty;
	public string Folder = string.Empty;
	
	public bool ResetWhenDone = true;
	public bool AutoContinue = true;
	public string CurrentComment = string.Empty;
	
	public CameraOnFinish CameraReturn;
	
	public bool CameraControl = true;
	public bool RemoteControls = false;
	public bool CleanupAtEnd = true;
	public string NextMessage = "Press 'Space' to Continue or 'Backspace' to Repeat";
	public bool Playing = false;
	
	private bool EnableCameraWhenDone = true;
	private bool EnableMotorWhenDone = true;
	private bool BlockAtEnd = true; 			// Internal: Hold at the end until the user is finished

	/// <summary>
	/// Holds the camera pose saved by StartPlaying, used by walkback and restore.
	/// </summary>
	private GameObject CameraOrigin;
	public bool NoSkip = false;
	

	
	public ScriptSystemUI SSUI;
	
	public List<ScriptStep> Active = new List<ScriptStep>(); 	// ALL instructions that are currently playing
	private ScriptStep Blocking;							// Instruction that is holding things back
	private List<ScriptStep> Complete = new List<ScriptStep>();	// Instructions that have completed
	
	private XmlNodeList StepList;		// Collection of all of the instructions
	private int ActiveStep = 0;		// Current Step?
	
	float FadeTimer = -1;
	
	public GameObject FocusedObject;
	
	/// <summary>
	/// Set by the RunScript helpers so the first Update, after Start has found SSUI, begins
	/// playback.
	/// </summary>
	private bool PlayPending = false;
	/// <summary>
	/// The element of StepList that NextSteps has reached; it carries over between calls.
	/// </summary>
	private XmlNode CurrentNode;

	/// <summary>
	/// Steps whose elements NextSteps has entered, innermost last; GetNextNode pops one each time
	/// it climbs out of a level.
	/// </summary>
	private List<ScriptStep> Parents = new List<ScriptStep>();
	
	/// <summary>
	/// ThisStep is the last step created. Assigned true means CurrentNode is already the next
	/// element to run, so NextSteps must not advance first; it starts true so StepList[0] itself
	/// runs.
	/// </summary>
	ScriptStep ThisStep;
	bool Assigned = true;
	
	/// <summary>
	/// Named string values shared by the steps of this run.
	/// </summary>
	Dictionary<string,string> Data = new Dictionary<string, string>();
	
	/// <summary>
	/// Adds a runner to Host, or to the main camera when Host is null, and queues a script loaded
	/// from Resources; Target is the object searched first by name lookups.
	/// </summary>
	public static ScriptSystem RunScript(string ScriptName, string FolderName, GameObject Host, GameObject Target)
	{
		if(FolderName == null)
		{
			FolderName = string.Empty;	
		}
		
		if(Host == null)
		{
			Host = Camera.main.gameObject;
		}
		
		ScriptSystem script = Host.AddComponent<ScriptSystem>();
	
		script.FocusedObject = Target;
		script.ScriptName = ScriptName;
		script.Folder = FolderName;
		
		script.PlayPending = true;
		script.Playing = true;
		
		return script;
	}
	
	/// <summary>
	/// Queues inline XML; for example "&lt;s&gt;&lt;a/&gt;&lt;/s&gt;" becomes ScriptName
	/// "*&lt;s&gt;&lt;a/&gt;&lt;/s&gt;", which LoadInstructions parses directly.
	/// </summary>
	public static ScriptSystem RunScript(string ScriptContent)
	{
		GameObject Host = Camera.main.gameObject;
		
		ScriptSystem script = Host.AddComponent<ScriptSystem>();
	
		script.FocusedObject = null;
		script.ScriptName = "*"+ScriptContent;
		script.Folder = string.Empty;
		
		script.PlayPending = true;
		script.Playing = true;
		
		return script;
	}
	
	/// <summary>
	/// Runs Node's children in a separate runner that copies the parent's control flags. StepList
	/// is set directly, so LoadInstructions and its end block are skipped, and the camera is left
	/// where the subscript puts it.
	/// </summary>
	public static ScriptSystem RunSubscript(XmlNode Node, ScriptSystem Parent)
	{
		GameObject Host = Camera.main.gameObject;
		
		ScriptSystem script = Host.AddComponent<ScriptSystem>();
	
		script.FocusedObject = null;
		script.StepList = Node.ChildNodes;
		
		script.PlayPending = true;
		script.Playing = true;
		
		script.AutoContinue = Parent.AutoContinue;
		script.CameraReturn = CameraOnFinish.leave;
		script.CameraControl = Parent.CameraControl;
		script.RemoteControls = Parent.RemoteControls;
		
		return script;
	}
	
	public void SkipAhead()
	{
		Next ();
	}
	
	/// <summary>
	/// Adds the name, or overwrites its existing value.
	/// </summary>
	public void SetValue(string Name, string Value)
	{
		if(Data.ContainsKey(Name))
		{
			Data[Name] = Value;
		}else
		{
			Data.Add(Name,Value);
		}
	}
	
	/// <summary>
	/// A name that was never set makes the dictionary indexer throw KeyNotFoundException.
	/// </summary>
	public string GetValue(string Name)
	{
		return Data[Name];	
	}
	
	// Unity Function
	void Update ()
	{
		if(PlayPending)
		{
			PlayPending = false;
			StartPlaying();
		}
		
		if(Playing)
		{	
			int BlockingCount = 0;
			int ActiveCount = 0;
			
			for(int i=0;i<Active.Count;i++)
			{
				Active[i].OnUpdate();
				
				// OnUpdate may call back into this runner and shrink Active, so the index is
				// checked again before it is used.
				if(i <= Active.Count-1)
				{
					// A finished step that is not persistent retires here; i-- makes the step that
					// shifts into slot i run this frame too.
					if(Active[i].Complete && !Active[i].Persistent)
					{
						Complete.Add(Active[i]);
						Active[i].MovedOn();
						Active.RemoveAt(i);
						i--;
						continue;
					}else
					{
						if(!Active[i].Persistent)
						{
							ActiveCount++;
						}
						// A persistent step that is blocking still holds the script back.
						if(Active[i].Blocking)
						{
							BlockingCount++;
						}
					}
				}
			}
			
			// With nothing blocking, NextSteps starts further steps; once playback stops, Playing
			// is false and this path is no longer taken.
			if(BlockingCount == 0)
			{
				NextSteps(false);
			}
		}
	}
	
	public void Replay()
	{
		Debug.Log ("Replay Not Implemented Yet");
	}
	
	/// <summary>
	/// Skips and retires every active step without adding it to Complete; with Active empty, the
	/// next Update finds nothing blocking and moves on.
	/// </summary>
	public void Next()
	{
		for(int i=0;i<Active.Count;i++)
		{
			Active[i].Skip();
			Active[i].MovedOn();
		}
		
		Active.Clear();
	}
	
	// Skip to the end
	public void Stop()
	{
		// Steps are skipped to their end state before StopPlaying resets the ones in Complete.
		for(int i=0;i<Active.Count;i++)
		{
			Active[i].Skip();
		}
		
		StopPlaying();
	}
	
	void Start()
	{
		// The UI settings come from the main camera, not from the host.
		SSUI = Camera.main.GetComponent<ScriptSystemUI>();
	}
	
	// Unity Function
	void OnGUI ()
	{
		float ActiveCount = 0;
		
		for(int i=0;i<Active.Count;i++)
		{
			Active[i].OnGUI();
			
			if(!Active[i].Persistent)
			{
				ActiveCount++;
			}
		}
		
		// The box sits 10 px in from each side, 40 px above the bottom and is 30 px high; on an
		// 800x600 screen it is Rect(10,560,780,30).
		if(CurrentComment != string.Empty)
		{
			if(SSUI != null)
			{
				GUI.skin = SSUI.Skin;
			}
			
			GUI.Box(new Rect(10,Screen.height-40,Screen.width-20,30),CurrentComment);
		}
	}
	
	public void StartPlaying()
	{
		Playing = true;
		ActiveStep = 0;
		
		
		
		// Passes this host object to LockControl; StopPlaying passes the same object to
		// UnlockControl.
		if(CameraControl)
		{
			CameraAndMovement.LockControl(gameObject);
		}
		
		// An existing origin object is reused, and it takes the camera's pose as it is at start.
		if(CameraOrigin == null)
		{
			CameraOrigin = new GameObject("CameraOrigin");
		}
		
		CameraOrigin.transform.position = Camera.main.transform.position;
		CameraOrigin.transform.rotation = Camera.main.transform.rotation;
		
		// Subscripts arrive with StepList already set.
		if(StepList == null)
		{
			LoadInstructions();
		}
		
		// XmlNodeList's indexer gives null past the end, so an empty list leaves CurrentNode null.
		CurrentNode = StepList[0];
		
		NextSteps(false);
	}
	
	private void StopPlaying()
	{
		Playing = false;
		CurrentComment = string.Empty;
		
		
		// Steps are reset before they are cleaned up, each pass running from the last completed
		// step back to the first; only steps in Complete take part.
		if(ResetWhenDone)
		{
			Reset();
		}
		
		for(int i=Complete.Count-1;i>=0;i--)
		{
			Complete[i].Cleanup();
		}
		
		if(CameraControl)
		{
			Debug.Log ("Unlocking Camera Control...");
			CameraAndMovement.UnlockControl(gameObject);
			
			if(CameraReturn == CameraOnFinish.walkback)
			{
				// Reuses the camera's MoveTo, or adds one, and aims it at the saved origin.
				MoveTo MT = Camera.main.GetComponent<MoveTo>();
				
				if(MT == null)
				{
					MT = Camera.main.gameObject.AddComponent<MoveTo>();
				}
				
				MT.Target = CameraOrigin.transform;
				MT.enabled = true;
			}
			
			if(CameraReturn == CameraOnFinish.restore)
			{
				Camera.main.transform.position = CameraOrigin.transform.position;
				Camera.main.transform.rotation = CameraOrigin.transform.rotation;
			}
			
			Camera.main.animation.Stop();
		}
		
		// A walk back still heads for the origin, so it is kept then.
		if(!CameraControl || CameraReturn != CameraOnFinish.walkback)
			Destroy(CameraOrigin);
		
	}
	
	// Sets the objects back into their initial configuration, without order
	private void Reset()
	{
		for(int i= Complete.Count-1;i>=0;i--)
		{
			Complete[i].Reset ();
		}
	}
	
	private void LoadInstructions()
	{
		// Inline scripts are parsed as they are, and no end block is added to them.
		if(ScriptName != string.Empty && ScriptName[0] == '*')
		{
			XmlDocument scriptDoc = new XmlDocument();
			// With no resolver, DTDs and external entities are not fetched.
			scriptDoc.XmlResolver = null;
			
			scriptDoc.LoadXml(ScriptName.Substring(1));
			
			StepList = scriptDoc.DocumentElement.ChildNodes;
			return;
		}
		
		string FName = ScriptName;
		
		// For example, Folder "a" and ScriptName "b" load the Resources path "a/b".
		if(Folder != string.Empty)
		{
			FName = Folder+"/"+ScriptName;
		}
		
		TextAsset TA = (TextAsset)Resources.Load (FName,typeof(TextAsset));
		
		// On failure StepList stays null, and NextSteps then stops playback.
		if(TA == null)
		{
			Debug.LogError ("Unable To Load Instruction File '"+FName+"'");
			return;
		}
		
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		
		doc.LoadXml(TA.text);

		
		// Appends an empty <block> element as the last top-level step.
		if(BlockAtEnd)
		{
			XmlElement BlockDummy = doc.CreateElement("block");
			
			doc.DocumentElement.AppendChild(BlockDummy);	
		}
		
		StepList = doc.DocumentElement.ChildNodes;
	}
	
	// Proceed To The Next Step (or Stop?)
	private void NextSteps(bool first = false)
	{
		FadeTimer = -1;
		
		if(StepList == null)
		{
			Debug.Log ("List Empty!");
			StopPlaying();
			return;
		}		

		// ActiveStep is only ever set to 0, so this check stops a StepList that has no nodes.
		if(ActiveStep >= StepList.Count)
		{
			Debug.Log ("Done!");
			StopPlaying();
			return;
		}

		// Depth-first walk: a node with children is entered when its step allows, pushing that
		// step onto Parents; Assigned marks that CurrentNode is already the next one to run, so
		// its children wait until its step has run.
		while(CurrentNode != null)
		{
			// For example, given <a/><b><c/></b>: a runs, then b runs; b has a child and
			// AllowChildren is true, so b is pushed and c runs next; after c, GetNextNode pops b
			// and calls its EndPersistent.
			if(!Assigned && CurrentNode.HasChildNodes && ThisStep.AllowChildren())
			{
				Parents.Add(ThisStep);
				CurrentNode = CurrentNode.ChildNodes[0];
				Assigned = true;
			}
			
			if(!Assigned)
			{
				CurrentNode = GetNextNode(CurrentNode);
			}else
			{
				Assigned = false;
			}
			
			// GetNextNode returns null after it has stopped playback at the end of the top level.
			if(CurrentNode == null)
			{
				return;
			}

			string ClassName = CurrentNode.Name;
			
			// Type.GetType with a bare name searches this assembly and mscorlib, so an element
			// name must match a class name exactly, including case.
			System.Type ST = System.Type.GetType(ClassName);	// Code Class/Type
			
			// Unknown element names, including comments and text nodes, are skipped with a
			// warning, together with their children.
			if(ST == null)
			{
				Debug.LogWarning ("Type Not Found: "+ClassName+" - Step Will Be Skipped");
				// Assigned makes the next pass use this sibling as it is rather than advance
				// again.
				CurrentNode = GetNextNode(CurrentNode);
				Assigned = true;
				continue;
			}
			
			System.Object ob = System.Activator.CreateInstance(ST) as ScriptStep;  		// Create an instance of Type
			
			PropertyInfo[] P = ST.GetProperties();	// Base Properties
			
			// Set Properties to match the XML
			foreach(PropertyInfo p in P)
			{
				// Attribute names match member names without regard to case.
				string TypeName = p.Name.ToLower();
				
				foreach(XmlAttribute att in CurrentNode.Attributes)
				{
					if(att.Name.ToLower() == TypeName)
					{
						// The raw attribute text is passed with no conversion, so only
						// string-typed properties accept it.
						p.SetValue(ob,att.InnerText,null);
						break;
					}
				}
			}
			
			FieldInfo[] F = ST.GetFields();

			// Set Fields to match the XML
			foreach(FieldInfo f in F)
			{
				// The runner's own state fields cannot be set from XML.
				if(f.Name == "Persistent") continue;
				if(f.Name == "Parent") continue;
				if(f.Name == "Blocking") continue;	
				if(f.Name == "Complete") continue;								
				
				string TypeName = f.Name.ToLower();
				
				foreach(XmlAttribute att in CurrentNode.Attributes)
				{
					if(att.Name.ToLower() == TypeName)
					{
						try
						{
							// Parses the text according to the field's CLR type, and any other
							// type gets the raw string; for example Timing="3.5" on a float field
							// sets 3.5.
							switch(f.FieldType.Name)
							{
							case "Single":
								f.SetValue(ob,float.Parse (att.InnerText));
								break;
							case "Double":
								f.SetValue(ob,double.Parse (att.InnerText));
								break;
							case "Int32":
								f.SetValue(ob,int.Parse (att.InnerText));
								break;
							case "Boolean":
								f.SetValue(ob,bool.Parse(att.InnerText));
								break;
							default:
								f.SetValue(ob,att.InnerText);
								break;
							}
						}catch{}
						// The first attribute that matches wins.
						break;
					}
				}
			}
		
			ThisStep = ob as ScriptStep;
			ThisStep.Parent = this;
			// A SubScriptStep receives its own element.
			if (ThisStep is SubScriptStep) ((SubScriptStep)ThisStep).Node = CurrentNode;
			
			Active.Add (ThisStep);
			
			// Begin runs once, after Parent is set and the step has been added to Active.
			ThisStep.Begin ();
			
			// A step that finishes inside Begin retires at once unless it is persistent; unlike in
			// Update, MovedOn is not called for it here.
			if(ThisStep.Complete)
			{
				if(!ThisStep.Persistent)
				{
					Active.Remove (ThisStep);
					Complete.Add (ThisStep);
				}	
			}else if(ThisStep.Blocking)
			{
				return;
			}
		}
	}
	
	/// <summary>
	/// Returns the next sibling, or climbs up to the next sibling of the parent element. Each climb
	/// pops the innermost step from Parents and calls its EndPersistent, which lets Update retire
	/// it once it is complete. The top level is recognised by sharing StepList[0]'s parent, and
	/// running off its end stops playback and returns null.
	/// </summary>
	private XmlNode GetNextNode(XmlNode CN)
	{
		XmlNode NN = CN.NextSibling;
		
		if(NN == null)
		{
			if(CN.ParentNode != null && CN.ParentNode != StepList[0].ParentNode)
			{
				ScriptStep SS = Parents[Parents.Count-1];
				Parents.RemoveAt(Parents.Count-1);
				
				SS.EndPersistent();
				
				return GetNextNode(CN.ParentNode);
			}else
			{
				StopPlaying();
				return null;
			}
		}else
		{
			return NN;
		}
	}
	
	/// <summary>
	/// Searches Par's descendants depth-first in child order, not Par itself, and returns the first
	/// name match; transform children include inactive objects.
	/// </summary>
	private GameObject GetChildByName(GameObject Par, string Name)
	{
		for(int i=0;i<Par.transform.GetChildCount();i++)
		{
			GameObject C = Par.transform.GetChild(i).gameObject;
			
			if(C.name == Name)
			{
				return C;
			}
			
			C = GetChildByName(C,Name);
			
			if(C != null)
			{
				return C;
			}
		}
		return null;
	}

	/// <summary>
	/// Only names of the form "Base/Child" are found: Base through GetObjectByName and Child
	/// anywhere below it, active or not. A name without '/' gives null, and segments after the
	/// second are not used.
	/// </summary>
	public GameObject GetInactiveObjectByName(string Name)
	{
		string[] Split = Name.Split('/');
		
		if(Split.Length > 1)
		{
			GameObject Targ = GetObjectByName(Split[0]);
			
			if(Targ != null)
			{
				return GetChildByName(Targ,Split[1]);
			}else
			{
				Debug.LogError ("Unable To Find Base Object "+Split[0]);
			}
		}
		return null;
	}
	
	/// <summary>
	/// For "Base/Child", Base is resolved by recursion and Child is searched below it. A plain name
	/// is looked for under FocusedObject first, then with GameObject.Find, which finds active
	/// objects only.
	/// </summary>
	public GameObject GetObjectByName(string Name)
	{
		string[] Split = Name.Split('/');
		
		
		if(Split.Length > 1)
		{
			GameObject Targ = GetObjectByName(Split[0]);
			
			if(Targ == null)
			{
				return null;
			}
			return GetChildByName(Targ,Split[1]);
		}
		
		if(FocusedObject == null)
		{
			return GameObject.Find(Name);
		}
		
		GameObject G = GetChildByName(FocusedObject,Name);
		
		if(G != null)
		{
			return G;
		}
		
		return GameObject.Find(Name);
	}
}
