/*
 * Plain label holder for one choice listed in Interactor.Subs.
 */
using UnityEngine;

public class InteractionSubItem {

    public string Name;

    public InteractionSubItem(string N) {
        Name = N;
    }
}
