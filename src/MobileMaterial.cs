/*
 * On Start, walks this object and all its descendants and swaps renderer materials. Each material
 * whose name, without the " (Instance)" suffix, matches a Desktop material name is replaced by its
 * Mobile partner.
 */
using UnityEngine;

[System.Serializable]
public class SwapMat
{
	public Material Desktop;
	public Material Mobile;
}

public class MobileMaterial : MonoBehaviour {

	public SwapMat[] Swap;
	
	void SwapMaterials (GameObject GO) {
	
		//Do for this object
		if(GO.renderer!=null){
			Material[] OldMats = GO.renderer.materials;
			for(int i=0;i<OldMats.Length;i++){
				string MatName = OldMats[i].name.Replace(" (Instance)",string.Empty);
				foreach(SwapMat swap in Swap){
					// There is no break, so if several entries match, the last one wins.
					if(MatName==swap.Desktop.name){
						OldMats[i] = swap.Mobile;
					}
				}
			}
			// The edited array is assigned back, because changing the array from
			// renderer.materials does not change the renderer.
			GO.renderer.materials = OldMats;
		}
		
	
		for (int i=0; i<GO.transform.GetChildCount(); i++){
			GameObject Child = GO.transform.GetChild(i).gameObject;
			SwapMaterials(Child);
		}
	}
	void Start () {
		SwapMaterials(gameObject);
	}
}
