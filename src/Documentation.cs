/*
 * Offers a list of documents as interaction sub-items and opens the URL of the one chosen.
 */
using UnityEngine;


[System.Serializable]
public class DocumentationDoc {
    public string Name;
    public string URL;
}

public class Documentation : Interaction {

    public DocumentationDoc[] Documents;

    public override void Interact(Interactor I) {
        // -1 means no sub-item has been chosen yet. The names are listed in Documents order, which
        // keeps each sub-item index equal to its document's index.
        if (I.ActiveSubItem == -1) {
            foreach (DocumentationDoc Doc in Documents) {
                I.Subs.Add(new InteractionSubItem(Doc.Name));
            }
        }
        else {
            Application.OpenURL(Documents[I.ActiveSubItem].URL);
        }
    }
}
