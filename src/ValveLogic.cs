/*
 * Hands the hot blast between three stoves in turn, going from stove 1 to 2, from 2 to 3 and from
 * 3 back to 1. On each property update, the first open valve (value "1") whose stove has cooled to
 * 1200 or below is closed and the next stove's valve is opened. Each branch returns, so at most
 * one handover happens per update. For example, with V1 at "1" and S1 at "1150", V1 becomes "0"
 * and V2 becomes "1".
 */
using UnityEngine;
using NCalc;

public class ValveLogic : MonoBehaviour, ISharedPropertyUser
{
	SharedProperty V1;
	SharedProperty V2;
	SharedProperty V3;
	
	SharedProperty S1;
	SharedProperty S2;
	SharedProperty S3;
	
	// Use this for initialization
	void Start ()
	{
		V1 = InteractionSystem.Depend(gameObject, this, "Stove 1 Hot Blast Valve.Valve State");
		V2 = InteractionSystem.Depend(gameObject, this, "Stove 2 Hot Blast Valve.Valve State");
		V3 = InteractionSystem.Depend(gameObject, this, "Stove 3 Hot Blast Valve.Valve State");
		S1 = InteractionSystem.Depend(gameObject, this, "Stove 1.Temperature");
		S2 = InteractionSystem.Depend(gameObject, this, "Stove 2.Temperature");
		S3 = InteractionSystem.Depend(gameObject, this, "Stove 3.Temperature");
	}
	
	public void PropertyUpdated()
	{
		if (V1.Value == "1")
		{
			// float.Parse throws if the temperature text is not a number.
			float Temp = float.Parse(S1.Value);
			if (Temp <= 1200)
			{
				V1.Set("0");
				V2.Set("1");
				return;
			}
		}
		if (V2.Value == "1")
		{
			float Temp = float.Parse(S2.Value);
			if (Temp <= 1200)
			{
				V2.Set("0");
				V3.Set("1");
				return;
			}
		}
		if (V3.Value == "1")
		{
			float Temp = float.Parse(S3.Value);
			if (Temp <= 1200)
			{
				V3.Set("0");
				V1.Set("1");
				return;
			}
		}
	}
}
