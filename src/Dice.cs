/*
 * On enable, shows dice values a, b and c as face sprites, flags the roll as Xiu or Tai, then
 * activates the next-turn object.
 */
using UnityEngine;
using UnityEngine.UI;

public class Dice : MonoBehaviour {
	public Sprite[] faceOfDice;
	void OnEnable () {
		// Dice values are 1-based, so a value of 1 picks faceOfDice[0].
		transform.GetChild(0).GetComponent<Image>().sprite = faceOfDice[GameManager.instance.a-1];
		transform.GetChild(1).GetComponent<Image>().sprite = faceOfDice[GameManager.instance.b-1];
		transform.GetChild(2).GetComponent<Image>().sprite = faceOfDice[GameManager.instance.c-1];
		// A result of 10 or less counts as Xiu, and 11 or more counts as Tai.
		if (GameManager.instance.result <= 10) {
			GameManager.instance.isXiu = true;
		} else {
			GameManager.instance.isTai = true;
		}
		Invoke ("hide",0);
	}
	void hide(){
		GameManager.instance.nextTurn.SetActive (true);
	}
}
