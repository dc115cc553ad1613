/*
 * Plays startup, looping running and shutdown audio, or startup and shutdown animations, as a
 * shared property moves onto or off OnValue. Start registers with InteractionSystem.Depend so that
 * PropertyUpdated is called on changes, and it starts the running loop at once if the property
 * already matches. PropertyUpdated acts only on edges, which WasActive tracks, and sets State.
 * Update then polls State each frame and chains the next step once a one-shot clip or an animation
 * finishes.
 */
using UnityEngine;
public class AudioActiveWhen : MonoBehaviour, ISharedPropertyUser {
    public string PropertyName;
    public string OnValue;


    private bool WasActive = false;
    public AudioClip StartupSound;
    public AudioClip ShutdownSound;
    public AudioClip RunningSound;
    public Animation StartupAnim;
    public Animation ShutdownAnim;
    public AudioSource SoundSource;
    private SharedProperty Prop;
    private AnimationState WaitingState;
    /// <summary>
    /// 0 means nothing to wait for, 1 waits on the startup clip, 2 on the shutdown clip, 10 on the
    /// startup animation and 11 on the shutdown animation.
    /// </summary>
    private int State;
	// Use this for initialization
	void Start () {
        Prop = InteractionSystem.Depend(this.gameObject, this, PropertyName);
        // A new source is added and assigned here, so any AudioSource set on SoundSource in the
        // inspector is replaced.
        SoundSource = this.gameObject.AddComponent<AudioSource>();
        if (Prop.Value == OnValue)
        {
            WasActive = true;
            SoundSource.loop = true;
            SoundSource.clip = RunningSound;
            if (RunningSound!=null)
            {
                SoundSource.Play();
            }
        }
        else
        {
            // The source is re-enabled by PropertyUpdated when the property reaches OnValue.
            SoundSource.enabled = false; // don't play any sounds
        }
	}
	
	// Update is called once per frame
	void Update () {
        switch (State)
        {
            case 1:
                // With loop off, isPlaying turns false when the startup clip ends, and the running
                // clip takes over.
                if (!SoundSource.isPlaying)
                {
                    SoundSource.loop = true;
                    SoundSource.clip = RunningSound;
                    SoundSource.Play();
                }
                break;
            case 2:
                if (!SoundSource.isPlaying)
                {
                    
                    SoundSource.enabled = false;
                }
                break;
            case 10:
                // A normalized time of 0 is taken to mean the animation has ended; PropertyUpdated
                // starts it at 0.01 so this test does not fire before the first advance.
                if (WaitingState.normalizedTime == 0)
                {
                    if (RunningSound != null)
                    {
                        SoundSource.enabled = true;
                        SoundSource.loop = true;
                        SoundSource.clip = RunningSound;
                        SoundSource.Play();
                        State = 0;
                    }
                }
                break;
            case 11:
                if (WaitingState.normalizedTime == 0)
                {
                    SoundSource.enabled = false;
                }
                break;



        }
	}
    public void PropertyUpdated()
    {
        if (Prop.Value == OnValue)
        {
            if (!WasActive)
            {
                WasActive = true;
                if (StartupSound != null)
                {
                    // Setting State to 1 lets Update swap to RunningSound once this one-shot clip
                    // ends.
                    State = 1;
                    SoundSource.enabled = true;
                    SoundSource.loop = false; // trigger off Update for when it ends
                    SoundSource.clip = StartupSound;
                    SoundSource.Play();
                    
                }
                else
                {
                    // With no startup clip, the running loop starts immediately. If there is also
                    // an animation, State 10 replaces the 0 set here, and the loop is restarted
                    // when the animation ends.
                    if (RunningSound!=null)
                    {
                        SoundSource.enabled = true;
                        SoundSource.loop = true;
                        SoundSource.clip = RunningSound;
                        SoundSource.Play();
                        State = 0;
                    }
                    if (StartupAnim!=null)
                    {
                        // Plays the state named after StartupAnim on this object's own animation
                        // component.
                        animation.Play(StartupAnim.name);
                        State = 10;
                        WaitingState = animation[StartupAnim.name];
                        WaitingState.normalizedTime = 0.01f;
                    }
                }
            }

            
        }
        else
        {
            if (WasActive)
            {
                WasActive = false;
                if (ShutdownSound != null)
                {

                    // Stopping first cuts off the running loop before the shutdown clip is set.
                    SoundSource.Stop();
                    SoundSource.clip = ShutdownSound;
                    SoundSource.loop = false; // trigger off Update for when it ends
                    SoundSource.Play();
                    State = 2;
                   
                   
                }
                else
                {
                    if (ShutdownAnim!=null)
                    {
                        animation.Play(ShutdownAnim.name);
                        WaitingState = animation[ShutdownAnim.name];
                        WaitingState.normalizedTime = 0.01f;
                        State = 11;
                    }
                    else
                    {
                        // This branch runs with neither a shutdown clip nor an animation; the
                        // source is disabled so the running sound stops.
                        if (RunningSound!=null)
                        {
                            SoundSource.loop = false; // trigger off Update for when it ends
                            
                            SoundSource.Play();
                            SoundSource.enabled = false;
                            
                            State = 0;
                        }
                    }
                }
            }

        }
    }
}
