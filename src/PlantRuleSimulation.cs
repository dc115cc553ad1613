/*
 * Runs a rule-driven simulation. Start loads an XML rule file, and each rule's condition, written
 * with {Object.Property} tags, is compiled to an NCalc expression and re-evaluated whenever a
 * subscribed property changes. A true rule adds its actions to ActiveActions, which is kept sorted
 * by target, and a false rule removes them. Each frame Update walks that list one target group at
 * a time. ChangeValue sums the numeric values of a group and CommitChange moves the target toward
 * their average, limited by the group's lowest speed. Non-numeric values and defaults are written
 * directly.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using NCalc;
using LogicAPI;

public class PlantRuleSimulation : MonoBehaviour
{
	

	void Start () 
	{
		// RuleFile is a Resources path, and a missing asset logs an error and leaves RuleSet null.
		TextAsset res = (TextAsset)Resources.Load(RuleFile,typeof(TextAsset));
		if (res == null)
		{
			Debug.LogError("Unable To Load Instruction File '"+RuleFile+"'");
			return;
		}

		XmlDocument doc = new XmlDocument();
		doc.LoadXml(res.text);

		// Every rule element in the document is loaded in document order, and loading a rule may
		// already add its actions to ActiveActions.
		XmlNodeList nodes = doc.GetElementsByTagName("rule");
		List<Rule> ruleset= new List<Rule>();

		foreach (XmlNode nd in nodes)
		{
			Rule r = new Rule();
			// Parent must be set before Load, since parsing and action handling reach
			// Parent.gameObject and Parent.ActiveActions.
			r.Parent=this;
			

			r.Load(nd);

			ruleset.Add(r);
		}

		RuleSet = ruleset.ToArray();
	}

	/// <summary>
	/// Implements ISharedPropertyUser so InteractionSystem.Depend can call PropertyUpdated when a
	/// property named in the condition changes.
	/// </summary>
	class Rule : ISharedPropertyUser
	{
		public string Name; 
		public string Condition;
		public NCalc.Expression CompiledCondition;
		public PlantRuleSimulation Parent;
		public Action[] Actions;
		/// <summary>
		/// Properties resolved while parsing Condition; unresolved tags are not stored.
		/// </summary>
		public List<SharedProperty> Properties=new List<SharedProperty>();

		/// <summary>
		/// Writes current property values into the parameters under the same mangled names
		/// ParseCondition used, then re-evaluates. For example, property Valve State on object
		/// Stove 1 Hot Blast Valve becomes Stove_1_Hot_Blast_Valve_Valve_State. The result is cast
		/// to bool, so the condition must yield a boolean.
		/// </summary>
		public void PropertyUpdated()
		{
			foreach (SharedProperty Prop in Properties)
			{
				string PName = Prop.gameObject.name+"."+Prop.Name;
				PName=PName.Replace(" ","_");
				PName=PName.Replace(".","_");

				CompiledCondition.Parameters[PName]=Prop.Value;
			}

			if ((bool)CompiledCondition.Evaluate())
			{
				AddActions();
			}
			else
			{
				RemoveActions();
			}
		}

		/// <summary>
		/// Removed is called for every action of the rule, active or not, so calculation actions
		/// drop their subscriptions.
		/// </summary>
		private void RemoveActions()
		{
			foreach (Action Act in Actions)
			{
				if (Parent.ActiveActions.Contains(Act))
				{
					Parent.ActiveActions.Remove(Act);
				}

				Act.Removed();

			}

			Parent.ActiveActions.Sort();
		}

		/// <summary>
		/// Each action instance is listed at most once, but Added runs every time. Sorting by
		/// Target keeps each target's actions adjacent for Update.
		/// </summary>
		private void AddActions()
		{
			foreach (Action Act in Actions)
			{
				if (!Parent.ActiveActions.Contains(Act))
				{
					Parent.ActiveActions.Add(Act);
				}

				Act.Added();
			}
			
			Parent.ActiveActions.Sort();
		}

		/// <summary>
		/// The name attribute is required. A missing condition attribute makes the indexer return
		/// null and InnerText throw, and the catch treats that as an unconditional rule whose
		/// actions are added at once without compiling any condition.
		/// </summary>
		public void Load(XmlNode N)
		{
			Name = N.Attributes["name"].InnerText;
			try
			{
				Condition=N.Attributes["condition"].InnerText;
			}
			catch
			{
				LoadActions(N);
				Condition="true"; // Unconditional.
				AddActions();
				return;
			}

			// Order matters: the condition must be compiled and the actions loaded before
			// PropertyUpdated evaluates and adds or removes them.
			ParseCondition();
			LoadActions(N);
			PropertyUpdated();
		}

		/// <summary>
		/// Builds one Action per recognised child: set (target, value), flow (to, from), calculate
		/// (target, equation) and default (target, value); other children are skipped. A missing or
		/// unparsable speed leaves the default of 1000.
		/// </summary>
		private void LoadActions(XmlNode Nd)
		{
			List<Action> Ls = new List<Action>();

			foreach (XmlNode Child in Nd.ChildNodes)
			{
				if (Child.Name=="set")
				{
					Action NewAct = new Action();
					NewAct.Act=Action.ActionType.setvalue;
					NewAct.Target=Child.Attributes["target"].InnerText;
					NewAct.Value=Child.Attributes["value"].InnerText;
					NewAct.Parent=Parent;

					try
					{
						NewAct.Speed = float.Parse(Child.Attributes["speed"].InnerText);
					}
					catch
					{
					}

					Ls.Add(NewAct);
				}

				if (Child.Name=="flow")
				{
					Action NewAct = new Action();
					NewAct.Act=Action.ActionType.copyvalue;
					NewAct.Target=Child.Attributes["to"].InnerText;
					NewAct.Source=Child.Attributes["from"].InnerText;
					NewAct.Parent=Parent;


					try
					{
						NewAct.Speed = float.Parse(Child.Attributes["speed"].InnerText);
					}
					catch
					{
					}

					Ls.Add(NewAct);
				}

				if (Child.Name=="calculate")
				{
					Action NewAct = new Action();
					NewAct.Act=Action.ActionType.calculation;
					NewAct.Target=Child.Attributes["target"].InnerText;
					NewAct.Source=Child.Attributes["equation"].InnerText;
					NewAct.Parent=Parent;
					try
					{
						NewAct.Speed = float.Parse(Child.Attributes["speed"].InnerText);
					}
					catch
					{
					}
					Ls.Add(NewAct);
				}

				if (Child.Name == "default")
				{
					Action NewAct = new Action();
					NewAct.Act = Action.ActionType.defaultvalue;
					NewAct.Target = Child.Attributes["target"].InnerText;
					NewAct.Value = Child.Attributes["value"].InnerText;
					NewAct.Parent = Parent;
					try
					{
						NewAct.Speed = float.Parse(Child.Attributes["speed"].InnerText);
					}
					catch
					{
					}
					Ls.Add(NewAct);
				}

			}

			Actions=Ls.ToArray();
		}

		/// <summary>
		/// Rewrites each {Object.Property} tag as an NCalc bracketed parameter, subscribes to that
		/// property and registers its current value. For example, {Tank.Level} &gt; 5 becomes
		/// [Tank_Level] &gt; 5. A '{' with no '}' after it ends the rewriting and leaves the rest
		/// of the text as written.
		/// </summary>
		private void ParseCondition ()
		{	
			int Cnt = 0;
			string Mod = Condition;
			int loc = Condition.IndexOf('{');

			while ( loc >= 0)
			{
				int close = Mod.IndexOf('}');
				if (close == -1) { break; }

				string Tag = Mod.Substring(loc + 1, close - (loc + 1));

				string NewTag= "["+Tag.Replace(" ","_").Replace(".","_")+"]";


				// Subscribes this rule so PropertyUpdated re-evaluates the condition when the
				// property changes; an unknown property reads as empty text.
				SharedProperty SP = InteractionSystem.Depend(Parent.gameObject,this,Tag);
				if (SP != null)
					Properties.Add(SP);
				else
					NewTag = "''";

				// Mod is rebuilt on each pass, so the next IndexOf finds the following tag.
				Mod = Mod.Substring(0, loc) + NewTag + Mod.Substring(close + 1);

				Cnt++;
				loc = Mod.IndexOf('{');
			}

			CompiledCondition = new NCalc.Expression(Mod);

			foreach (SharedProperty prop in Properties)
			{
				string Param =  prop.gameObject.name+"."+prop.Name;
				Param=Param.Replace(" ","_");
				Param=Param.Replace(".","_");
				CompiledCondition.Parameters.Add(Param,prop.Value);
			}
		}

	}
	
	/// <summary>
	/// One step of a rule, applied each frame by Update. Comparison uses Target text only, so
	/// sorting groups all actions aimed at one target.
	/// </summary>
	class Action : ISharedPropertyUser,System.IComparable<Action>
	{
		public enum ActionType
		{
			setvalue = 0,
			copyvalue,
			calculation,
			defaultvalue
		}

		public ActionType Act;
		public string Value = string.Empty;
		public string Target;
		public string Source;
		/// <summary>
		/// Maximum change per second, since CommitChange scales it by Time.deltaTime.
		/// </summary>
		public float Speed = 1000f;
		/// <summary>
		/// Update re-evaluates Calc while this is true, and PropertyUpdated sets it.
		/// </summary>
		public bool RecalcNeeded = true;

		public Expression Calc;
		public PlantRuleSimulation Parent;
		/// <summary>
		/// Null until Added first runs for a calculation action, which creates it before ParseCalc
		/// fills it.
		/// </summary>
		private List<SharedProperty> Properties;

		#region ISharedPropertyUser implementation

		int System.IComparable<Action>.CompareTo(Action other)
		{
			return Target.CompareTo(other.Target);
		}
		/// <summary>
		/// Called when a subscribed property changes; it refreshes the parameter values and flags
		/// the equation for evaluation.
		/// </summary>
		public void PropertyUpdated ()
		{
			UpdateCalcDetails();
			RecalcNeeded=true;
		}


		/// <summary>
		/// Uses the same tag rewriting as Rule.ParseCondition, applied to the equation held in
		/// Source, except that an unresolved tag keeps its bracketed name with no value registered.
		/// </summary>
		public void ParseCalc()
		{
			int Cnt = 0;
			string Mod = Source;
			int loc = Source.IndexOf('{');

		
			while (loc >= 0)
			{



				int close = Mod.IndexOf('}');
				if (close == -1) { break; }

				string Tag = Mod.Substring(loc + 1, close - (loc + 1));


				string NewTag= "["+Tag.Replace(" ","_").Replace(".","_")+"]";


				SharedProperty SP = InteractionSystem.Depend(Parent.gameObject,this,Tag);
				if (SP != null)
				{
					Properties.Add(SP);
				}
				Mod = Mod.Substring(0, loc) + NewTag + Mod.Substring(close + 1);

				Cnt++;
				loc = Mod.IndexOf('{');
			}

			Calc = new Expression(Mod);

			foreach (SharedProperty prop in Properties)
			{
				string Param =  prop.gameObject.name+"."+prop.Name;
				Param=Param.Replace(" ","_");
				Param=Param.Replace(".","_");
				Calc.Parameters.Add(Param,prop.Value);
			}

		}

		#endregion
		/// <summary>
		/// The indexer overwrites existing parameters with current values, where ParseCalc used
		/// Add.
		/// </summary>
		void UpdateCalcDetails(){
			
			foreach (SharedProperty prop in Properties)
			{
				string Param =  prop.gameObject.name+"."+prop.Name;
				Param=Param.Replace(" ","_");
				Param=Param.Replace(".","_");
				Calc.Parameters[Param]=prop.Value;
			}
		}
		
		/// <summary>
		/// The first activation parses the equation, which subscribes through
		/// InteractionSystem.Depend. Later activations re-subscribe to the stored properties,
		/// pairing with the Unsubscribe calls in Removed.
		/// </summary>
		public void Added()
		{
			if (Act == ActionType.calculation)
			{
				if (Calc == null)
				{
					Properties = new List<SharedProperty>();
					ParseCalc();
				}
				else
				{
					// Depend on variables again.
					foreach (SharedProperty prop in Properties)
					{
						prop.Depend(Parent.gameObject,this);
					}

				}
			}
		}
		/// <summary>
		/// Properties is null if this action was never added, hence the check.
		/// </summary>
		public void Removed()
		{
			if (Act == ActionType.calculation && Properties != null)
			{
				foreach (SharedProperty prop in Properties)
				{
					prop.Unsubscribe(this);
				}				
			}
		}


	}


	// Update is called once per frame
	void Update () 
	{
		// Keys 1 to 3 toggle the three stoves' hot blast valve states between 0 and 1; 9 and 0 set
		// the cold air mix to 20 and 80.
		if (Input.GetKeyDown(KeyCode.Alpha1))
		{

			if (InteractionSystem.GetValue("Stove 1 Hot Blast Valve.Valve State") == "1")
			{
				InteractionSystem.SetValue("Stove 1 Hot Blast Valve.Valve State","0");

			}
			else
			{
				InteractionSystem.SetValue("Stove 1 Hot Blast Valve.Valve State","1");
			}

		}

		if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			if (InteractionSystem.GetValue("Stove 2 Hot Blast Valve.Valve State") == "1")
			{
				InteractionSystem.SetValue("Stove 2 Hot Blast Valve.Valve State","0");
				
			}
			else
			{
				InteractionSystem.SetValue("Stove 2 Hot Blast Valve.Valve State","1");
			}
		}

		if (Input.GetKeyDown(KeyCode.Alpha3))
		{

			if (InteractionSystem.GetValue("Stove 3 Hot Blast Valve.Valve State") == "1")
			{
				InteractionSystem.SetValue("Stove 3 Hot Blast Valve.Valve State","0");
				
			}
			else
			{
				InteractionSystem.SetValue("Stove 3 Hot Blast Valve.Valve State","1");
			}

		}

		if (Input.GetKeyDown(KeyCode.Alpha9))
		{
			
			InteractionSystem.SetValue("Positioner.Cold Air Mix","20");
		}

		if (Input.GetKeyDown(KeyCode.Alpha0))
		{
			InteractionSystem.SetValue("Positioner.Cold Air Mix","80");
		}


	


		// Targ names the group being accumulated. Because ActiveActions is sorted by Target, each
		// target's actions arrive consecutively and need one CommitChange per group.
		string Targ = string.Empty;


		foreach (Action Act in ActiveActions)
		{
			if (Act.Target != Targ)
			{
				// Before Starting New Target.
				// Commit Calculation or Copy
				if (Targ != string.Empty)
				{
					CommitChange(Targ);
				}

				DefaultAct=null;

				TargetValue=0f;
				TargetInstances=0;
				Numeric=false;
				Targ=Act.Target;
				// Starts high so the slowest action in the group sets the rate.
				Speed=9999f;
			}

			// Defaults are not counted; they only apply in CommitChange when no other action
			// reached this target.
			if (Act.Act == Action.ActionType.defaultvalue)
			{
				DefaultAct=Act;
			}
			else
			{

					// Counts every non-default action, including ones whose value turns out
					// non-numeric.
					TargetInstances++;

				if(Act.Act == Action.ActionType.setvalue)
				{
					ChangeValue(Act.Target,Act.Value,Act); // Overwrite
				}

				if(Act.Act == Action.ActionType.copyvalue)
				{
				
					// A flow passes the Source's current value through the same summing path as a
					// set.
					ChangeValue(Act.Target,InteractionSystem.GetValue(Act.Source),Act);// Overwrite
				}

				if (Act.Act == Action.ActionType.calculation)
				{
					
					// If evaluation throws, Act.Value keeps its previous result.
					if (Act.RecalcNeeded)
					{

						if (Act.Calc == null)
						{
							Act.ParseCalc();
						}

						
						try
						{
							object res = Act.Calc.Evaluate();
							if (res != null)
							{
								Act.Value = res.ToString();
							}
							else
							{
								Act.Value = string.Empty;
							}
						}
						catch (System.Exception e)
						{
							
							Debug.LogWarning ("Calculation Error In "+Act.Source+" / "+e.Message);
						}

					}

					ChangeValue(Act.Target,Act.Value,Act);
				}

				// Track Lowest Speed.
				if (Act.Speed < Speed)
				{
					Speed = Act.Speed;
				}

			}


		}

		// Commits the last group, which the loop ends without reaching.
		if (Targ != string.Empty)
		{
			CommitChange(Targ);
		}


	}

	/// <summary>
	/// Moves the target toward the group's average by at most Speed times deltaTime per frame. For
	/// example, values 40 and 60 give Avg 50. With Current 10, Speed 100 and deltaTime 0.02 the
	/// limit is 2, so 12 is written. A numeric default acts as one instance, and an unparsable
	/// default is written as text.
	/// </summary>
	void CommitChange(string Targ)
	{

		if (TargetInstances == 0 && DefaultAct != null)
		{
			try
			{
				TargetValue = float.Parse(DefaultAct.Value);
				TargetInstances = 1;
				Speed=DefaultAct.Speed;
				Numeric=true;
			}
			catch
			{
				// Non Numeric. Just commit.
				InteractionSystem.SetValue(Targ,DefaultAct.Value);
				return;
			}
		}

		if (Numeric)
		{
			
			float Current =0;
			try
			{
				// An unreadable current value counts as 0.
				Current =float.Parse(InteractionSystem.GetValue(Targ));
			}
			catch
			{
			
			}
			
			
			float Avg = TargetValue / TargetInstances;
			float Rel = Avg  - Current;
			
			if ( Mathf.Abs(Rel) > Speed * Time.deltaTime )
			{
				if (Rel > 0)
				{
					Avg = Current + Speed * Time.deltaTime;
				}
				else
				{
					Avg = Current - Speed * Time.deltaTime;
				}
			}
			
			
			InteractionSystem.SetValue(Targ,Avg.ToString());
		}

	}

	/// <summary>
	/// Numeric values are summed for averaging, while a non-numeric value is written immediately.
	/// Numeric reflects only the last value seen, which decides whether CommitChange averages the
	/// group.
	/// </summary>
	void ChangeValue(string Targ,string Val,Action Act)
	{


		float resVal = 0;
		bool Numeric= float.TryParse(Val,out resVal);

		if (Numeric)
		{
			this.Numeric=true;
			TargetValue+=resVal;

		}
		else
		{
			this.Numeric=false;
			InteractionSystem.SetValue(Targ,Val);
	

		}


	}



	

	public enum Mode {runtime,compiled};

	public string RuleFile = "Rules/plantrules";
	public string RuleSetName ="Plant";
	private Rule[] RuleSet ;

	/// <summary>
	/// Per-target accumulators shared by Update, ChangeValue and CommitChange, reset at the start
	/// of each target group.
	/// </summary>
	private float TargetValue;
	private float Speed;
	private int TargetInstances;

	private bool Numeric;

	private Action DefaultAct;

	/// <summary>
	/// Actions of all rules currently true, kept sorted by Target.
	/// </summary>
	private List<Action> ActiveActions = new List<Action>();

}
