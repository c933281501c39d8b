/*
 * Returns each mini-game lever button's Animator to its "default" state, with one method per
 * lever.
 */
using UnityEngine;

public class ButtonEvent : MonoBehaviour {

	public void endEventLever(){
		GameManager.instance.btnLeverMiniPoker.GetComponent<Animator> ().Play ("default");
	}
	public void endEventLeverMini3Cay(){
		GameManager.instance.btnLever3Cay.GetComponent<Animator> ().Play ("default");
	}
}
