using UnityEngine;
/*
 * Classification: World Visualization
 * 
 * Description:Utilizing Navigation, Fade any possible collision object
 * in the world that is within the desired path...this will help
 * to alone for a fader!
 */
public class FadeObjectWhenTriggered : MonoBehaviour {

	public FindObjectViaNav Navigator;
	public GameObject Target;
	LinearTimer Tmr;
	
	// Use this for initialization
	void Start () {
		Tmr = new LinearTimer(2);
		Tmr.Start();
	}
	
	
	void Update () {
		if (Tmr !=null) {
			Tmr.Update();
			// Alpha follows the timer: fades the line in over 2 seconds, then out when triggered.
			Target.renderer.material.SetColor("_MainColor",new Color(1,1,1,Tmr.Percentage));
			// Low is reached only after a triggered fade-out; then the line object, with this
			// component, is destroyed.
			if (Tmr.State == Timer.TimerState.low) {
				Destroy(Target);
				Tmr = null;
				if (Navigator !=null) {
					Navigator.Name = "Show Route To...";
				}
			} else if (Tmr.State == Timer.TimerState.high) {
				Tmr=null;
			}	
			
		}
	}
	
	void OnTriggerEnter(Collider Other) {
		if (Other.gameObject == Camera.main.gameObject) {
			// Starts at full opacity and falls, so reaching the target fades the route out over 2
			// seconds.
			Tmr = new LinearTimer(2);
			Tmr.Percentage = 1;
			Tmr.Downwards();
		}
	}
}
