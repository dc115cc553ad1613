/*
 * Holds only a public Name string on a GameObject and has no behaviour.
 */
using UnityEngine;

public class InteractionNamer : MonoBehaviour {
    public string Name;
}
