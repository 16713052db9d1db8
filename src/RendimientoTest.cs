/*
 * Draws one on-screen column per evaluated transform, with a button for each direct child that
 * toggles the child and every collider beneath it.
 */
using UnityEngine;

public class RendimientoTest : MonoBehaviour {

	public Transform[] evalTransforms;


	public float margirLeft=300;
	public float ancho=150;

	void OnGUI () {

		for(int i=0;i<evalTransforms.Length;i++){

			Transform eval=evalTransforms[i];
			// At the defaults, x = 300 + 170·i gives columns at 300, 470 and 640; buttons stack 25
			// apart from y 30.
			GUI.TextField (new Rect (margirLeft+(ancho+20)*i, 10,ancho ,20 ), eval.name);
			int count=0;
			foreach (Transform child in eval) {


				string label=child.name+": Desactivar";
				if(!child.gameObject.activeInHierarchy){
					label=child.name+": Activar";
				}

				if (GUI.Button (new Rect (margirLeft+(ancho+20)*i, 30+(25*count),ancho,20), label)) {

					// Both calls read the state before SetActive runs, so the colliders end up
					// matching the new active state.
					DisableColliders(child,!child.gameObject.activeInHierarchy);
					child.gameObject.SetActive(!child.gameObject.activeInHierarchy);

				}	
				count++;
			}	

		}

	}

	void DisableColliders(Transform son, bool state){
		if(son.GetComponent<BoxCollider>()!=null){
			son.GetComponent<BoxCollider>().enabled=state;
		}

		if(son.GetComponent<MeshCollider>()!=null){
			son.GetComponent<MeshCollider>().enabled=state;
		}

		foreach (Transform child in son) {
			DisableColliders(child,state);
		}

	}
}
