using UnityEngine;
using System.Collections.Generic;

/*
 * Classification: Search
 * 
 * Description:Looks at all objects for Identity objects and inspects it
 * for names and descriptions.  Make certain all the objects have the 
 * Identity object!
 *
 */
public class SearchIndex : MonoBehaviour {
	
	List<Identity> SearchSet = new List<Identity>();
	void Awake() {
		Object[] Objs = GameObject.FindObjectsOfType(typeof(Identity));
		foreach(Object Obj in Objs) {
			Identity Id = (Identity)Obj;
			if (Id !=null)SearchSet.Add(Id);
		}
		
		//Sort the thing..not really needed but keeps the search useful and predictable
		SearchSet.Sort (delegate(Identity p1, Identity p2) {
			// Sorting by Name gives results in a stable alphabetical order; a null Name throws
			// here.
			return p1.Name.CompareTo(p2.Name);
		});
	}
	
	public Identity[] SearchFor(string S) {
		List<Identity> Search = new List<Identity>();
		// Matching is case-insensitive substring; each object is added at most once even if both
		// fields match.
		S = S.ToLower();
		foreach (Identity ID in SearchSet) {
			if (ID.Name.ToLower().Contains(S)) {
				Search.Add(ID);
			} else if (ID.Description.ToLower().Contains(S))	{
				Search.Add(ID);
			}
		}
		return Search.ToArray();
	}
	
	public static Identity[] Search(string S) {
		SearchIndex SI =Camera.main.GetComponent<SearchIndex>();
		// Returns null, not an empty array, when the main camera has no index.
		if (SI == null)return null;
		return SI.SearchFor(S);
	}
}
