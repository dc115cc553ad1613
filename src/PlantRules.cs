/*
 * Simulates a plant's stoves and cold-blast mixing through named shared properties held by
 * InteractionSystem. Process reads three valve states and several current values, then works out a
 * target (sp_ fields) and a ramp speed (spd_ fields) for each of twelve output properties. Update
 * moves each output toward its target by at most speed × deltaTime per frame and writes the result
 * back with SetValue. Start must run before Process, because Process reads valve properties that
 * Start assigns. Update calls Process again at the end of every frame, so the targets follow
 * changing inputs even if PropertyUpdated is never called.
 */
using UnityEngine;

public class PlantRules : MonoBehaviour, ISharedPropertyUser
{
	/// <summary>
	/// These three are set in Start through Depend and read directly by Process, so they are null
	/// until Start has run.
	/// </summary>
	SharedProperty Stove_1_Hot_Blast_Valve_Valve_State;
	SharedProperty Stove_2_Hot_Blast_Valve_Valve_State;
	SharedProperty Stove_3_Hot_Blast_Valve_Valve_State;
	/// <summary>
	/// Each SharedProperty below is paired with an sp_ target. Update reads the property's current
	/// string value and steps it toward that target.
	/// </summary>
	SharedProperty Cold_Blast_Flow_Rate;
	float sp_Cold_Blast_Flow_Rate = 0f;
	SharedProperty Positioner_Cold_Air_Mix;
	float sp_Positioner_Cold_Air_Mix = 0f;
	SharedProperty Positioner_Cold_Blast_Flow_Rate;
	float sp_Positioner_Cold_Blast_Flow_Rate = 0f;
	SharedProperty Stove_1_Hot_Blast_Outlet_Flow_Rate;
	float sp_Stove_1_Hot_Blast_Outlet_Flow_Rate = 0f;
	SharedProperty Stove_1_Hot_Blast_Outlet_Temperature;
	float sp_Stove_1_Hot_Blast_Outlet_Temperature = 0f;
	SharedProperty Stove_1_Temperature;
	float sp_Stove_1_Temperature = 0f;
	SharedProperty Stove_2_Hot_Blast_Outlet_Flow_Rate;
	float sp_Stove_2_Hot_Blast_Outlet_Flow_Rate = 0f;
	SharedProperty Stove_2_Hot_Blast_Outlet_Temperature;
	float sp_Stove_2_Hot_Blast_Outlet_Temperature = 0f;
	SharedProperty Stove_2_Temperature;
	float sp_Stove_2_Temperature = 0f;
	SharedProperty Stove_3_Hot_Blast_Outlet_Flow_Rate;
	float sp_Stove_3_Hot_Blast_Outlet_Flow_Rate = 0f;
	SharedProperty Stove_3_Hot_Blast_Outlet_Temperature;
	float sp_Stove_3_Hot_Blast_Outlet_Temperature = 0f;
	SharedProperty Stove_3_Temperature;
	float sp_Stove_3_Temperature = 0f;

	/// <summary>
	/// Starts true. PropertyUpdated sets it and Process clears it, so the top of Update reruns
	/// Process only after a notification.
	/// </summary>
	bool RecalcRequired = true;

	/// <summary>
	/// Ramp speeds in units per second. 9999 lasts until a rule branch assigns a speed, and Process
	/// never resets these, so a speed keeps the last value set even when no branch fires later.
	/// Positioner Cold Blast Flow Rate is never assigned, so with deltaTime 0.02 it may move about
	/// 200 per frame.
	/// </summary>
	float spd_Cold_Blast_Flow_Rate = 9999f;
	float spd_Positioner_Cold_Air_Mix = 9999f;
	float spd_Positioner_Cold_Blast_Flow_Rate = 9999f;
	float spd_Stove_1_Hot_Blast_Outlet_Flow_Rate = 9999f;
	float spd_Stove_1_Hot_Blast_Outlet_Temperature = 9999f;
	float spd_Stove_1_Temperature = 9999f;
	float spd_Stove_2_Hot_Blast_Outlet_Flow_Rate = 9999f;
	float spd_Stove_2_Hot_Blast_Outlet_Temperature = 9999f;
	float spd_Stove_2_Temperature = 9999f;
	float spd_Stove_3_Hot_Blast_Outlet_Flow_Rate = 9999f;
	float spd_Stove_3_Hot_Blast_Outlet_Temperature = 9999f;
	float spd_Stove_3_Temperature = 9999f;

	/// <summary>
	/// Rebuilds every target and some speeds from the current shared values. float.Parse is not
	/// guarded here, so a non-numeric value throws out of Process.
	/// </summary>
	public void Process()
	{
		RecalcRequired = false;
	
		// PLANT RULES
		bool Condition_1 = false;
		// Conditions 1–3 mean the stove's valve state is exactly 1, and 4–6 mean it is exactly 0.
		// Any other value leaves both flags of that stove false.
		if(float.Parse(Stove_1_Hot_Blast_Valve_Valve_State.Value)==1)
			Condition_1 = true;
		bool Condition_2 = false;
		if(float.Parse(Stove_2_Hot_Blast_Valve_Valve_State.Value)==1)
			Condition_2 = true;
		bool Condition_3 = false;
		if(float.Parse(Stove_3_Hot_Blast_Valve_Valve_State.Value)==1)
			Condition_3 = true;
		bool Condition_4 = false;
		if(float.Parse(Stove_1_Hot_Blast_Valve_Valve_State.Value)==0)
			Condition_4 = true;
		bool Condition_5 = false;
		if(float.Parse(Stove_2_Hot_Blast_Valve_Valve_State.Value)==0)
			Condition_5 = true;
		bool Condition_6 = false;
		if(float.Parse(Stove_3_Hot_Blast_Valve_Valve_State.Value)==0)
			Condition_6 = true;

		// Each target is the average of the terms whose conditions hold. When no term applies, the
		// used==0 guard gives 0 instead of 0/0, which would be NaN.
		float total = 0.0f;
		int used = 0;
		//Sum Cold Blast.Flow Rate
		total = total + (float.Parse(InteractionSystem.GetValue("Positioner.Cold Air Mix"))/100)*200;		
		used = used + 1;


		spd_Cold_Blast_Flow_Rate=25;
		//Average
		if(used==0){
			total=0.0f;
			used = 1;
		}
		sp_Cold_Blast_Flow_Rate = total/used;
		total = 0.0f;
		used = 0;
		//Sum Positioner.Cold Air Mix
		total = total + (1- (1200/ float.Parse(InteractionSystem.GetValue("Stove 3 Hot Blast Outlet.Temperature")))) *100;		
		used = used + 1;


		spd_Positioner_Cold_Air_Mix=150;
		//Average
		if(used==0){
			total=0.0f;
			used = 1;
		}
		sp_Positioner_Cold_Air_Mix = total/used;
		total = 0.0f;
		used = 0;
		//Sum Positioner.Cold Blast Flow Rate
		total = total + float.Parse(InteractionSystem.GetValue("Cold Blast.Flow Rate"));		
		used = used + 1;
		//Average
		if(used==0){
			total=0.0f;
			used = 1;
		}
		sp_Positioner_Cold_Blast_Flow_Rate = total/used;
		total = 0.0f;
		used = 0;
		//Sum Stove 1 Hot Blast Outlet.Flow Rate
		if(Condition_1){
			total = total + (1-(float.Parse(InteractionSystem.GetValue("Positioner.Cold Air Mix"))/100))*100;		
			used = used + 1;
			spd_Stove_1_Hot_Blast_Outlet_Flow_Rate=50;
		}
		if(Condition_2){
			total = total ;		
			used = used + 1;
			spd_Stove_1_Hot_Blast_Outlet_Flow_Rate=50;
		}
		if(Condition_3){
			total = total ;		
			used = used + 1;
			spd_Stove_1_Hot_Blast_Outlet_Flow_Rate=50;
		}

		//Average
		if(used==0){
			total=0.0f;
			used = 1;
		}
		sp_Stove_1_Hot_Blast_Outlet_Flow_Rate = total/used;
		total = 0.0f;
		used = 0;
		//Sum Stove 1 Hot Blast Outlet.Temperature
		if(Condition_1){
			// Each open valve adds its stove's temperature, so the target is the mean over open
			// stoves. For example, stoves 1 and 3 open at 1200 and 1000 give 1100. The stove 2 and
			// stove 3 outlets use the same rule.
			total = total + float.Parse(InteractionSystem.GetValue("Stove 1.Temperature"));		
			used = used + 1;
			spd_Stove_1_Hot_Blast_Outlet_Temperature=100;
		}
		if(Condition_2){
			total = total + float.Parse(InteractionSystem.GetValue("Stove 2.Temperature"));		
			used = used + 1;
			spd_Stove_1_Hot_Blast_Outlet_Temperature=100;
		}
		if(Condition_3){
			total = total + float.Parse(InteractionSystem.GetValue("Stove 3.Temperature"));		
			used = used + 1;
			spd_Stove_1_Hot_Blast_Outlet_Temperature=100;
		}

		//Average
		if(used==0){
			total=0.0f;
			used = 1;
		}
		sp_Stove_1_Hot_Blast_Outlet_Temperature = total/used;
		total = 0.0f;
		used = 0;
		//Sum Stove 1.Temperature
		if(Condition_1){
			// An open valve gives a target of 1200 at 10/s, and a closed one gives 2000 at 8/s. A
			// valve state that is neither 0 nor 1 gives a target of 0, with the speed left from an
			// earlier call.
			total = total + 1200;		
			used = used + 1;
			spd_Stove_1_Temperature=10;
		}
		if(Condition_4){
			total = total + 2000;		
			used = used + 1;
			spd_Stove_1_Temperature=8;
		}

		//Average
		if(used==0){
			total=0.0f;
			used = 1;
		}
		sp_Stove_1_Temperature = total/used;
		total = 0.0f;
		used = 0;
		//Sum Stove 2 Hot Blast Outlet.Flow Rate
		if(Condition_1){
			total = total ;		
			used = used + 1;
			spd_Stove_2_Hot_Blast_Outlet_Flow_Rate=50;
		}
		if(Condition_2){
			total = total + (1-(float.Parse(InteractionSystem.GetValue("Positioner.Cold Air Mix"))/100))*100;		
			used = used + 1;
			spd_Stove_2_Hot_Blast_Outlet_Flow_Rate=50;
		}
		if(Condition_3){
			total = total ;		
			used = used + 1;
			spd_Stove_2_Hot_Blast_Outlet_Flow_Rate=50;
		}

		//Average
		if(used==0){
			total=0.0f;
			used = 1;
		}
		sp_Stove_2_Hot_Blast_Outlet_Flow_Rate = total/used;
		total = 0.0f;
		used = 0;
		//Sum Stove 2 Hot Blast Outlet.Temperature
		if(Condition_1){
			total = total + float.Parse(InteractionSystem.GetValue("Stove 1.Temperature"));		
			used = used + 1;
			spd_Stove_2_Hot_Blast_Outlet_Temperature=100;
		}
		if(Condition_2){
			total = total + float.Parse(InteractionSystem.GetValue("Stove 2.Temperature"));		
			used = used + 1;
			spd_Stove_2_Hot_Blast_Outlet_Temperature=100;
		}
		if(Condition_3){
			total = total + float.Parse(InteractionSystem.GetValue("Stove 3.Temperature"));		
			used = used + 1;
			spd_Stove_2_Hot_Blast_Outlet_Temperature=100;
		}

		//Average
		if(used==0){
			total=0.0f;
			used = 1;
		}
		sp_Stove_2_Hot_Blast_Outlet_Temperature = total/used;
		total = 0.0f;
		used = 0;
		//Sum Stove 2.Temperature
		if(Condition_2){
			total = total + 1200;		
			used = used + 1;
			spd_Stove_2_Temperature=10;
		}
		if(Condition_5){
			total = total + 2000;		
			used = used + 1;
			spd_Stove_2_Temperature=8;
		}

		//Average
		if(used==0){
			total=0.0f;
			used = 1;
		}
		sp_Stove_2_Temperature = total/used;
		total = 0.0f;
		used = 0;
		//Sum Stove 3 Hot Blast Outlet.Flow Rate
		if(Condition_1){
			total = total ;		
			used = used + 1;
			spd_Stove_3_Hot_Blast_Outlet_Flow_Rate=50;
		}
		if(Condition_2){
			total = total ;		
			used = used + 1;
			spd_Stove_3_Hot_Blast_Outlet_Flow_Rate=50;
		}
		if(Condition_3){
			total = total + (1-(float.Parse(InteractionSystem.GetValue("Positioner.Cold Air Mix"))/100))*100;		
			used = used + 1;
			spd_Stove_3_Hot_Blast_Outlet_Flow_Rate=50;
		}

		//Average
		if(used==0){
			total=0.0f;
			used = 1;
		}
		sp_Stove_3_Hot_Blast_Outlet_Flow_Rate = total/used;
		total = 0.0f;
		used = 0;
		//Sum Stove 3 Hot Blast Outlet.Temperature
		if(Condition_1){
			total = total + float.Parse(InteractionSystem.GetValue("Stove 1.Temperature"));		
			used = used + 1;
			spd_Stove_3_Hot_Blast_Outlet_Temperature=100;
		}
		if(Condition_2){
			total = total + float.Parse(InteractionSystem.GetValue("Stove 2.Temperature"));		
			used = used + 1;
			spd_Stove_3_Hot_Blast_Outlet_Temperature=100;
		}
		if(Condition_3){
			total = total + float.Parse(InteractionSystem.GetValue("Stove 3.Temperature"));		
			used = used + 1;
			spd_Stove_3_Hot_Blast_Outlet_Temperature=100;
		}

		//Average
		if(used==0){
			total=0.0f;
			used = 1;
		}
		sp_Stove_3_Hot_Blast_Outlet_Temperature = total/used;
		total = 0.0f;
		used = 0;
		//Sum Stove 3.Temperature
		if(Condition_3){
			total = total + 1200;		
			used = used + 1;
			spd_Stove_3_Temperature=10;
		}
		if(Condition_6){
			total = total + 2000;		
			used = used + 1;
			spd_Stove_3_Temperature=8;
		}

		//Average
		if(used==0){
			total=0.0f;
			used = 1;
		}
		sp_Stove_3_Temperature = total/used;
		// END RULES
	}

	/// <summary>
	/// Only flags a recalculation; the work is done in Update.
	/// </summary>
	public void PropertyUpdated()
	{
		RecalcRequired=true;
	}

	/// <summary>
	/// Registers this component through Depend for five inputs, keeping the returned handle only
	/// for the three valve states. It then fetches the twelve output properties and runs Process
	/// once, so targets exist before the first Update.
	/// </summary>
	void Start () {
		Stove_1_Hot_Blast_Valve_Valve_State = InteractionSystem.Depend(gameObject,this,"Stove 1 Hot Blast Valve.Valve State");
		Stove_2_Hot_Blast_Valve_Valve_State = InteractionSystem.Depend(gameObject,this,"Stove 2 Hot Blast Valve.Valve State");
		Stove_3_Hot_Blast_Valve_Valve_State = InteractionSystem.Depend(gameObject,this,"Stove 3 Hot Blast Valve.Valve State");
		InteractionSystem.Depend(gameObject,this,"Positioner.Cold Air Mix");
		InteractionSystem.Depend(gameObject,this,"Stove 3 Hot Blast Outlet.Temperature");

		Cold_Blast_Flow_Rate = InteractionSystem.GetProp("Cold Blast.Flow Rate");
		Positioner_Cold_Air_Mix = InteractionSystem.GetProp("Positioner.Cold Air Mix");
		Positioner_Cold_Blast_Flow_Rate = InteractionSystem.GetProp("Positioner.Cold Blast Flow Rate");
		Stove_1_Hot_Blast_Outlet_Flow_Rate = InteractionSystem.GetProp("Stove 1 Hot Blast Outlet.Flow Rate");
		Stove_1_Hot_Blast_Outlet_Temperature = InteractionSystem.GetProp("Stove 1 Hot Blast Outlet.Temperature");
		Stove_1_Temperature = InteractionSystem.GetProp("Stove 1.Temperature");
		Stove_2_Hot_Blast_Outlet_Flow_Rate = InteractionSystem.GetProp("Stove 2 Hot Blast Outlet.Flow Rate");
		Stove_2_Hot_Blast_Outlet_Temperature = InteractionSystem.GetProp("Stove 2 Hot Blast Outlet.Temperature");
		Stove_2_Temperature = InteractionSystem.GetProp("Stove 2.Temperature");
		Stove_3_Hot_Blast_Outlet_Flow_Rate = InteractionSystem.GetProp("Stove 3 Hot Blast Outlet.Flow Rate");
		Stove_3_Hot_Blast_Outlet_Temperature = InteractionSystem.GetProp("Stove 3 Hot Blast Outlet.Temperature");
		Stove_3_Temperature = InteractionSystem.GetProp("Stove 3.Temperature");

		Process();
	}


	// Update is called once per frame
	void Update () {
		
		// Brings targets up to date before ramping when a change was flagged.
		if(RecalcRequired){
			Process ();
		}

		float v = 0.0f;
		float newv;

		//Apply Cold Blast.Flow Rate
		v = 0;
		// Each Apply block parses the current value and steps it toward its target. For example,
		// with current 1000, target 1200, speed 10 and deltaTime 0.02, it writes 1000.2.
		try{
			v = float.Parse(Cold_Blast_Flow_Rate.Value);
			// Exact float comparison: a property already at its target gets no SetValue call this
			// frame.
			if(v != sp_Cold_Blast_Flow_Rate){
				newv = sp_Cold_Blast_Flow_Rate;

				float dif = newv - v;
				// When the gap fits within one step, newv stays at the target, so the value lands
				// on it exactly and the check above stops further writes.
				if(Mathf.Abs(dif) > spd_Cold_Blast_Flow_Rate * Time.deltaTime){
					if(dif>0){
						newv = v + spd_Cold_Blast_Flow_Rate * Time.deltaTime;
					}else{
						newv = v - spd_Cold_Blast_Flow_Rate * Time.deltaTime;
					}
				}

				InteractionSystem.SetValue("Cold Blast.Flow Rate", newv.ToString());
			}
		}catch{
			InteractionSystem.SetValue("Cold Blast.Flow Rate", sp_Cold_Blast_Flow_Rate.ToString());
		}

		//Apply Positioner.Cold Air Mix
		v = 0;
		try{
			v = float.Parse(Positioner_Cold_Air_Mix.Value);
			if(v != sp_Positioner_Cold_Air_Mix){
				newv = sp_Positioner_Cold_Air_Mix;

				float dif = newv - v;
				// The air mix ramps at 150/s toward a target that depends on the stove 3 outlet
				// temperature.
				if(Mathf.Abs(dif) > spd_Positioner_Cold_Air_Mix * Time.deltaTime){
					if(dif>0){
						newv = v + spd_Positioner_Cold_Air_Mix * Time.deltaTime;
					}else{
						newv = v - spd_Positioner_Cold_Air_Mix * Time.deltaTime;
					}
				}

				InteractionSystem.SetValue("Positioner.Cold Air Mix", newv.ToString());
			}
		}catch{
			InteractionSystem.SetValue("Positioner.Cold Air Mix", sp_Positioner_Cold_Air_Mix.ToString());
		}

		//Apply Positioner.Cold Blast Flow Rate
		v = 0;
		try{
			v = float.Parse(Positioner_Cold_Blast_Flow_Rate.Value);
			if(v != sp_Positioner_Cold_Blast_Flow_Rate){
				newv = sp_Positioner_Cold_Blast_Flow_Rate;

				float dif = newv - v;
				// This speed stays at its 9999 start value, so the property usually reaches the
				// copied cold-blast value within one frame.
				if(Mathf.Abs(dif) > spd_Positioner_Cold_Blast_Flow_Rate * Time.deltaTime){
					if(dif>0){
						newv = v + spd_Positioner_Cold_Blast_Flow_Rate * Time.deltaTime;
					}else{
						newv = v - spd_Positioner_Cold_Blast_Flow_Rate * Time.deltaTime;
					}
				}

				InteractionSystem.SetValue("Positioner.Cold Blast Flow Rate", newv.ToString());
			}
		}catch{
			InteractionSystem.SetValue("Positioner.Cold Blast Flow Rate", sp_Positioner_Cold_Blast_Flow_Rate.ToString());
		}

		//Apply Stove 1 Hot Blast Outlet.Flow Rate
		v = 0;
		try{
			v = float.Parse(Stove_1_Hot_Blast_Outlet_Flow_Rate.Value);
			if(v != sp_Stove_1_Hot_Blast_Outlet_Flow_Rate){
				newv = sp_Stove_1_Hot_Blast_Outlet_Flow_Rate;

				float dif = newv - v;
				if(Mathf.Abs(dif) > spd_Stove_1_Hot_Blast_Outlet_Flow_Rate * Time.deltaTime){
					if(dif>0){
						newv = v + spd_Stove_1_Hot_Blast_Outlet_Flow_Rate * Time.deltaTime;
					}else{
						newv = v - spd_Stove_1_Hot_Blast_Outlet_Flow_Rate * Time.deltaTime;
					}
				}

				InteractionSystem.SetValue("Stove 1 Hot Blast Outlet.Flow Rate", newv.ToString());
			}
		}catch{
			InteractionSystem.SetValue("Stove 1 Hot Blast Outlet.Flow Rate", sp_Stove_1_Hot_Blast_Outlet_Flow_Rate.ToString());
		}

		//Apply Stove 1 Hot Blast Outlet.Temperature
		v = 0;
		try{
			v = float.Parse(Stove_1_Hot_Blast_Outlet_Temperature.Value);
			if(v != sp_Stove_1_Hot_Blast_Outlet_Temperature){
				newv = sp_Stove_1_Hot_Blast_Outlet_Temperature;

				float dif = newv - v;
				if(Mathf.Abs(dif) > spd_Stove_1_Hot_Blast_Outlet_Temperature * Time.deltaTime){
					if(dif>0){
						newv = v + spd_Stove_1_Hot_Blast_Outlet_Temperature * Time.deltaTime;
					}else{
						newv = v - spd_Stove_1_Hot_Blast_Outlet_Temperature * Time.deltaTime;
					}
				}

				InteractionSystem.SetValue("Stove 1 Hot Blast Outlet.Temperature", newv.ToString());
			}
		}catch{
			InteractionSystem.SetValue("Stove 1 Hot Blast Outlet.Temperature", sp_Stove_1_Hot_Blast_Outlet_Temperature.ToString());
		}

		//Apply Stove 1.Temperature
		v = 0;
		try{
			v = float.Parse(Stove_1_Temperature.Value);
			if(v != sp_Stove_1_Temperature){
				newv = sp_Stove_1_Temperature;

				float dif = newv - v;
				// The speed is 10 or 8 depending on which rule last fired in Process.
				if(Mathf.Abs(dif) > spd_Stove_1_Temperature * Time.deltaTime){
					if(dif>0){
						newv = v + spd_Stove_1_Temperature * Time.deltaTime;
					}else{
						newv = v - spd_Stove_1_Temperature * Time.deltaTime;
					}
				}

				InteractionSystem.SetValue("Stove 1.Temperature", newv.ToString());
			}
		}catch{
			InteractionSystem.SetValue("Stove 1.Temperature", sp_Stove_1_Temperature.ToString());
		}

		//Apply Stove 2 Hot Blast Outlet.Flow Rate
		v = 0;
		try{
			v = float.Parse(Stove_2_Hot_Blast_Outlet_Flow_Rate.Value);
			if(v != sp_Stove_2_Hot_Blast_Outlet_Flow_Rate){
				newv = sp_Stove_2_Hot_Blast_Outlet_Flow_Rate;

				float dif = newv - v;
				if(Mathf.Abs(dif) > spd_Stove_2_Hot_Blast_Outlet_Flow_Rate * Time.deltaTime){
					if(dif>0){
						newv = v + spd_Stove_2_Hot_Blast_Outlet_Flow_Rate * Time.deltaTime;
					}else{
						newv = v - spd_Stove_2_Hot_Blast_Outlet_Flow_Rate * Time.deltaTime;
					}
				}

				InteractionSystem.SetValue("Stove 2 Hot Blast Outlet.Flow Rate", newv.ToString());
			}
		}catch{
			InteractionSystem.SetValue("Stove 2 Hot Blast Outlet.Flow Rate", sp_Stove_2_Hot_Blast_Outlet_Flow_Rate.ToString());
		}

		//Apply Stove 2 Hot Blast Outlet.Temperature
		v = 0;
		try{
			v = float.Parse(Stove_2_Hot_Blast_Outlet_Temperature.Value);
			if(v != sp_Stove_2_Hot_Blast_Outlet_Temperature){
				newv = sp_Stove_2_Hot_Blast_Outlet_Temperature;

				float dif = newv - v;
				if(Mathf.Abs(dif) > spd_Stove_2_Hot_Blast_Outlet_Temperature * Time.deltaTime){
					if(dif>0){
						newv = v + spd_Stove_2_Hot_Blast_Outlet_Temperature * Time.deltaTime;
					}else{
						newv = v - spd_Stove_2_Hot_Blast_Outlet_Temperature * Time.deltaTime;
					}
				}

				InteractionSystem.SetValue("Stove 2 Hot Blast Outlet.Temperature", newv.ToString());
			}
		}catch{
			InteractionSystem.SetValue("Stove 2 Hot Blast Outlet.Temperature", sp_Stove_2_Hot_Blast_Outlet_Temperature.ToString());
		}

		//Apply Stove 2.Temperature
		v = 0;
		try{
			v = float.Parse(Stove_2_Temperature.Value);
			if(v != sp_Stove_2_Temperature){
				newv = sp_Stove_2_Temperature;

				float dif = newv - v;
				if(Mathf.Abs(dif) > spd_Stove_2_Temperature * Time.deltaTime){
					if(dif>0){
						newv = v + spd_Stove_2_Temperature * Time.deltaTime;
					}else{
						newv = v - spd_Stove_2_Temperature * Time.deltaTime;
					}
				}

				InteractionSystem.SetValue("Stove 2.Temperature", newv.ToString());
			}
		}catch{
			InteractionSystem.SetValue("Stove 2.Temperature", sp_Stove_2_Temperature.ToString());
		}

		//Apply Stove 3 Hot Blast Outlet.Flow Rate
		v = 0;
		try{
			v = float.Parse(Stove_3_Hot_Blast_Outlet_Flow_Rate.Value);
			if(v != sp_Stove_3_Hot_Blast_Outlet_Flow_Rate){
				newv = sp_Stove_3_Hot_Blast_Outlet_Flow_Rate;

				float dif = newv - v;
				if(Mathf.Abs(dif) > spd_Stove_3_Hot_Blast_Outlet_Flow_Rate * Time.deltaTime){
					if(dif>0){
						newv = v + spd_Stove_3_Hot_Blast_Outlet_Flow_Rate * Time.deltaTime;
					}else{
						newv = v - spd_Stove_3_Hot_Blast_Outlet_Flow_Rate * Time.deltaTime;
					}
				}

				InteractionSystem.SetValue("Stove 3 Hot Blast Outlet.Flow Rate", newv.ToString());
			}
		}catch{
			InteractionSystem.SetValue("Stove 3 Hot Blast Outlet.Flow Rate", sp_Stove_3_Hot_Blast_Outlet_Flow_Rate.ToString());
		}

		//Apply Stove 3 Hot Blast Outlet.Temperature
		v = 0;
		try{
			v = float.Parse(Stove_3_Hot_Blast_Outlet_Temperature.Value);
			if(v != sp_Stove_3_Hot_Blast_Outlet_Temperature){
				newv = sp_Stove_3_Hot_Blast_Outlet_Temperature;

				float dif = newv - v;
				if(Mathf.Abs(dif) > spd_Stove_3_Hot_Blast_Outlet_Temperature * Time.deltaTime){
					if(dif>0){
						newv = v + spd_Stove_3_Hot_Blast_Outlet_Temperature * Time.deltaTime;
					}else{
						newv = v - spd_Stove_3_Hot_Blast_Outlet_Temperature * Time.deltaTime;
					}
				}

				InteractionSystem.SetValue("Stove 3 Hot Blast Outlet.Temperature", newv.ToString());
			}
		}catch{
			InteractionSystem.SetValue("Stove 3 Hot Blast Outlet.Temperature", sp_Stove_3_Hot_Blast_Outlet_Temperature.ToString());
		}

		//Apply Stove 3.Temperature
		v = 0;
		try{
			v = float.Parse(Stove_3_Temperature.Value);
			if(v != sp_Stove_3_Temperature){
				newv = sp_Stove_3_Temperature;

				float dif = newv - v;
				if(Mathf.Abs(dif) > spd_Stove_3_Temperature * Time.deltaTime){
					if(dif>0){
						newv = v + spd_Stove_3_Temperature * Time.deltaTime;
					}else{
						newv = v - spd_Stove_3_Temperature * Time.deltaTime;
					}
				}

				InteractionSystem.SetValue("Stove 3.Temperature", newv.ToString());
			}
		}catch{
			InteractionSystem.SetValue("Stove 3.Temperature", sp_Stove_3_Temperature.ToString());
		}



		// Runs on every frame, whatever RecalcRequired is, so the next frame's targets reflect the
		// values written above.
		Process ();
	}
}
