/*
 * Keeps one scene-wide stack of escape handlers. Escape or Backspace calls Escaped on only the
 * handler added most recently. When none is registered, the key either quits or loads SceneName,
 * as OnLastEscape says.
 */
using UnityEngine;
using System.Collections.Generic;
public class Escapable : MonoBehaviour
{
    public string SceneName = string.Empty;
    public enum EscapeOptions { none, gotoscene, exitapplication };
    public EscapeOptions OnLastEscape; // specify action to perform if they hit escape and no actions
    
    private List<EscapableAction> Actions;
    /// <summary>
    /// Set in Start; the static methods reach the list through it, so they need an instance that
    /// has already started.
    /// </summary>
    public static Escapable Esc;
    void Start()
    {
        Actions = new List<EscapableAction>();
        Esc = this;
    }

    public static void AddEscapable(EscapableAction Act)
    {
        Esc.Actions.Add(Act);
    }
    public static void RemoveEscapable(EscapableAction Act)
    {
        Esc.Actions.Remove(Act);
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)||Input.GetKeyDown(KeyCode.Backspace))
        {
            Escape();
        }

    }

    public static void Escape()
    {
        if (Esc.Actions.Count>0)
        {
            // The handler is not removed here; the list shrinks only through RemoveEscapable.
            Esc.Actions[Esc.Actions.Count - 1].Escaped();          
        }
        else
        {
            if (Esc.OnLastEscape==EscapeOptions.exitapplication)
            {
                Application.Quit();
            }
            if (Esc.OnLastEscape == EscapeOptions.gotoscene)
            {
                Application.LoadLevel(Esc.SceneName);
            }
        }
    }
}
