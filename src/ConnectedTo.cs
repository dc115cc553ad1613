/*
 * Data-only link from this object to another, typed as component, feed or isolation point, with
 * its highlight material.
 */
using UnityEngine;

public class ConnectedTo : MonoBehaviour
{
	public enum ConnectionType {component, feed, isolationpoint};
	public string Name;
	
	public ConnectionType CType;
	
	public GameObject To;
	
	public Material ActiveMaterial;
	
	public bool Navigable = true;
	
	[HideInInspector]
	public Material[] Normal;
}
