/*
 * A named string value on a GameObject, with a list of registered users. Writers, conditions and
 * readers are recorded through Connect, Link and Depend. Set stores a new value and calls
 * PropertyUpdated on each reader, and the two Unsubscribe overloads drop a registration.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One registration. User is set only by the reader constructor, so writer and condition entries
/// have a null User.
/// </summary>
public class SharedPropertyUse {
    public enum UseType {
        writer,
        reader,
        condition
    }

    public GameObject Obj;
    public ISharedPropertyUser User;
    public UseType Use;

    public SharedPropertyUse(GameObject G, ISharedPropertyUser R, SharedPropertyUse.UseType T) {
        User = R;
        Use = T;
        Obj = G;
    }

    public SharedPropertyUse(GameObject R, SharedPropertyUse.UseType T) {
        Obj = R;
        Use = T;
    }
}

public class SharedProperty : MonoBehaviour {
    public string Name;
    public string Value;
    
    public List<SharedPropertyUse> Users = new List<SharedPropertyUse>();

    public string Get() {
        return Value;
    }

    /// <summary>
    /// Assigning the same value does nothing, so readers learn only of real changes. Setting "1"
    /// twice notifies once.
    /// </summary>
    public void Set(string V) {
        if (V != Value) {
            Value = V;
            Notify();
        }
    }

    private void Notify() {
        foreach (SharedPropertyUse S in Users) {
            // Only readers are notified. Writers and conditions are recorded but never called.
            if (S.Use == SharedPropertyUse.UseType.reader) {
                S.User.PropertyUpdated();
            }
        }
    }

    // Add a Writer to the Property
    public void Connect(GameObject P) {
        Users.Add(new SharedPropertyUse(P, SharedPropertyUse.UseType.writer));
    }

    // Add a way that this can check a condition.
    public void Link(GameObject P) {
        Users.Add(new SharedPropertyUse(P, SharedPropertyUse.UseType.condition));
    }

    // Add a Reader to the Property
    public void Depend(GameObject G, ISharedPropertyUser P) {
        Users.Add(new SharedPropertyUse(G, P, SharedPropertyUse.UseType.reader));
    }

    /// <summary>
    /// Removes only the first entry for P. A user registered several times needs one call per
    /// entry.
    /// </summary>
    public void Unsubscribe(ISharedPropertyUser P) {
        for (int i = 0; i < Users.Count; i++) {
            if (Users[i].User == P) {
                Users.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Matches by GameObject, so it removes the first entry of any role registered for that object.
    /// </summary>
    public void Unsubscribe(GameObject P) {
        for (int i = 0; i < Users.Count; i++) {
            if (Users[i].Obj == P) {
                Users.RemoveAt(i);
                return;
            }
        }
    }
}
