/*
 * Ends the dice animation by hiding the animation object, showing the result panels and writing
 * GameManager's result into the result text.
 */
using UnityEngine;

public class AnimationDice : MonoBehaviour {

	void startAnim () {
		
	}
	void hide(){
		GameManager.instance.resultOfDice.SetActive (true);
		GameManager.instance.sumResult.SetActive (true);
		GameManager.instance.txtResult.text = GameManager.instance.result.ToString ();
	}
	/// <summary>
	/// Unlike hide, this also deactivates the animation object.
	/// </summary>
	public void eventDice(){
		GameManager.instance.animationDice.SetActive (false);
		GameManager.instance.resultOfDice.SetActive (true);
		GameManager.instance.sumResult.SetActive (true);
		GameManager.instance.txtResult.text = GameManager.instance.result.ToString ();
	}
}
