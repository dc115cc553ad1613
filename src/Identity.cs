/*
 * Plain name and description data; ShowConnected titles its view with Name.
 */
using UnityEngine;

public class Identity : MonoBehaviour
{
	public string Name;
	public string Description;
}
