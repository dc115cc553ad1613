/*
 * Keeps a registry of every SharedProperty component in the scene and resolves property names
 * against it for the other scripts. Properties are keyed by "GameObjectName.PropertyName". The
 * static helpers find the registry on the main camera, look a name up, and register the caller as
 * a writer (Connect), condition (Link) or reader (Depend). Start fills the list by scanning all
 * GameObjects, and lookups only see what that list holds.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs in edit mode, so Start also rebuilds the list inside the editor.
/// </summary>
[ExecuteInEditMode]
public class InteractionSystem : MonoBehaviour {

    public List<SharedProperty> Properties = new List<SharedProperty>();
    public string Section = "Locks";

    /// <summary>
    /// An unknown name yields an empty string rather than a logged error, unlike SetValue.
    /// </summary>
    public static string GetValue(string Name) {
        InteractionSystem I = Camera.main.GetComponent<InteractionSystem>();
        SharedProperty p = I.GetProperty(Name);
        if (p == null) {
            return string.Empty;
        }
        return p.Value;
    }

    /// <summary>
    /// Uses the same full-name match as GetProperty but is static. The name must already include
    /// the object name.
    /// </summary>
    public static SharedProperty GetProp(string Name) {
        InteractionSystem I = Camera.main.GetComponent<InteractionSystem>();
        foreach (SharedProperty p in I.Properties) {
            if (p.gameObject.name + "." + p.Name == Name) {
                return p;
            }
        }
        return null;
    }

    /// <summary>
    /// Linear scan where the first match wins. Duplicate object-plus-property names resolve to
    /// whichever entry UpdateList added first.
    /// </summary>
    public SharedProperty GetProperty(string Name) {
        foreach (SharedProperty p in Properties) {
            if (p.gameObject.name + "." + p.Name == Name) {
                return p;
            }
        }
        return null;
    }

    /// <summary>
    /// A name without a dot is treated as local to G, so "Power" looked up for object "Door"
    /// becomes "Door.Power". A dotted name is used as given, as is any name when G is null.
    /// </summary>
    public SharedProperty GetProperty(string Name, GameObject G) {
        if (G != null && Name.IndexOf(".") == -1) {
            Name = G.name + "." + Name;
        }

        foreach (SharedProperty p in Properties) {
            if (p.gameObject.name + "." + p.Name == Name) {
                return p;
            }
        }
        return null;
    }

    public static void SetValue(string Name, string Value) {
        InteractionSystem I = Camera.main.GetComponent<InteractionSystem>();
        SharedProperty p = I.GetProperty(Name);
        if (p == null) {
            Debug.LogError("Accessing Invalid Property: " + Name);
            return;
        }
        p.Set(Value);
    }

    /// <summary>
    /// Logs and returns null when the name is unknown, so callers receive null instead of a
    /// property.
    /// </summary>
    public static SharedProperty Connect(GameObject G, string Name) {
        InteractionSystem I = Camera.main.GetComponent<InteractionSystem>();
        SharedProperty p = I.GetProperty(Name, G);
        if (p == null) {
            Debug.LogError(G.name + " Is Accessing Invalid Property: " + Name);
            return null;
        }
        p.Connect(G);
        return p;
    }

    public static SharedProperty Link(GameObject G, string Name) {
        InteractionSystem I = Camera.main.GetComponent<InteractionSystem>();
        SharedProperty p = I.GetProperty(Name, G);
        if (p == null) {
            Debug.LogError(G.name + " Is Accessing Invalid Property: " + Name);
            return null;
        }
        p.Link(G);
        return p;
    }

    /// <summary>
    /// Only readers registered through this method receive PropertyUpdated calls when the value
    /// changes.
    /// </summary>
    public static SharedProperty Depend(GameObject G, ISharedPropertyUser I, string Name) {
        InteractionSystem Inter = Camera.main.GetComponent<InteractionSystem>();
        SharedProperty p = Inter.GetProperty(Name,G);
        if (p == null) {
            Debug.LogError(G.name + " Is Accessing Invalid Property: " + Name);
            return null;
        }
        p.Depend(G, I);
        return p;
    }

    /// <summary>
    /// Clears and then rebuilds, dropping every existing entry. GetComponents also returns
    /// SharedVariable components, since that type derives from SharedProperty.
    /// </summary>
    public void UpdateList() {
        Properties.Clear();

        GameObject[] Gs = (GameObject[])FindObjectsOfType(typeof(GameObject));
        foreach (GameObject G in Gs) {
            SharedProperty[] Ss = G.GetComponents<SharedProperty>();
            if (Ss != null) {
                foreach (SharedProperty S in Ss) {
                    Properties.Add(S);
                }
            }
        }
    }

	// Use this for initialization
	void Start () {
        UpdateList();
	}
}
