using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Gathers the interactions offered for a selected object and everything above it in the hierarchy.
/// </summary>
public class Interactor {
    
    public List<string> Interactions = new List<string>();
    public List<Interaction> IList = new List<Interaction>();

    public List<InteractionSubItem> Subs = new List<InteractionSubItem>();
    [HideInInspector]
    public int ActiveSubItem = -1;

    private Interaction[] I;
    private GameObject G;
    private Interaction Remaining = null;
    private int RunningCount = 0;

    public Interactor() {
    }
    
    public Interactor(GameObject GO) {
        GetInteractions(GO);
    }

    public void CheckForChanges() {
        int Count = 0;
        foreach (Interaction Inter in I) {
            if (Inter.isRunning())
                Count++;
        }
        // A rebuild follows whenever the number of running interactions on the chain changes.
        if (Count != RunningCount) {
            GetInteractions(G);
        }
    }

    /// <summary>
    /// Walks from the object up to the root, adding each ready interaction by display name.
    /// </summary>
    public void AddInteractions(GameObject GO) {
        Interaction[] Is = GO.GetComponents<Interaction>();

        for (int i = 0; i < Is.Length; i++) {
            try {
                if (Is[i].isReady()) {
                    // Store an instance of remaining, so that we can add it if
                    // there's nothing else to do - but not if something else is
                    // subsequently added.
                    if (Is[i].Action == Interaction.ConditionType.remaining && Remaining == null) {
                        // Only the first 'remaining' found is kept, and it is not listed yet.
                        Remaining = Is[i];
                        continue;
                    }

                    // This is added to make sure that two interactors don't try to do the animation at the same time
                    if (!Is[i].isRunning()) {
                        // When an interaction is occuring, we can't do anything else.
                        IList.Add(Is[i]);
                        Interactions.Add(Is[i].Name);
                    }
                    else {
                        // One running interaction anywhere on the chain empties the whole menu so
                        // nothing else can start.
                        IList.Clear();
                        Interactions.Clear();
                        Remaining = null;
                        return;
                    }
                }
            }
            catch (System.Exception E) {
                // A failing interaction is skipped so the rest of the menu still builds.
                Debug.LogWarning("Spotted Exception " + E.Message + " on Interaction " + i);
            }
        }

        // If this is the top, we're done
        if (GO.transform.parent != null) {
            AddInteractions(GO.transform.parent.gameObject);
        }
    }

    public void GetInteractions(GameObject GO) {
        IList.Clear();
        Interactions.Clear();
        Remaining = null;
        G = GO;
        RunningCount = 0;

        AddInteractions(GO);

        List<Interaction> All = new List<Interaction>();
        for (Transform T = GO.transform; T != null; T = T.parent)
            All.AddRange(T.GetComponents<Interaction>());
        I = All.ToArray();
        foreach (Interaction Inter in I) {
            if (Inter.isRunning())
                RunningCount++;
        }

        // 'Remaining' is offered only when nothing else is.
        if (IList.Count == 0 && Remaining != null) {
            Debug.Log("Introducing 'Remaining' Interaction");
            IList.Add(Remaining);
            Interactions.Add(Remaining.Name);
        }

        // Only the name list is sorted, so Interactions and IList no longer share index order.
        Interactions.Sort();
    }

    /// <summary>
    /// Subs is cleared first so an interaction can fill it with sub choices; only the first match
    /// by name runs.
    /// </summary>
    public void Interact(string Name) {
        Subs.Clear();
        for (int i = 0; i < IList.Count; i++) {
            if (IList[i].Name == Name) {
                IList[i].Interact(this);
                break;
            }
        }
        ActiveSubItem = -1;
    }
}
