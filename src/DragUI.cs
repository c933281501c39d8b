/*
 * Drags a UI element with the pointer while keeping the pointer-to-element offset fixed from
 * BeginDrag, so BeginDrag must run before OnDrag. The object's tag chooses the behaviour:
 * "btnMiniGame" snaps to a left or right x edge on release, "GamePlayTaiXiu" stays where dropped,
 * and any other tag runs the MoveObj branch in EndDrag. While a drag moves the element, the Button
 * on the object named "btnMinigame" is disabled, and EndDrag re-enables it for both drag tags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class DragUI : MonoBehaviour {
	float offsetX;
	public float timeCheckDrag;
	public bool checkDrag;
	float offsetY;
	Vector3 startPos;
	public Transform  a;
	public Vector3 last;
	public Vector3 temp;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void BeginDrag(){
		if (tag == "GamePlayTaiXiu" || tag== "btnMiniGame") {
			startPos = transform.position;
			// Storing the offset keeps the element from jumping to the pointer; with the element
			// at x=300 and the pointer at 280, offsetX is 20.
			offsetX = transform.position.x - Input.mousePosition.x;
			offsetY = transform.position.y - Input.mousePosition.y;
		}

	}

	public void OnDrag(){
		if (tag == "GamePlayTaiXiu" || tag== "btnMiniGame") {
			last = new Vector3 (offsetX + Input.mousePosition.x, offsetY+Input.mousePosition.y);
			// Moves only when the target is at least 5 units away, so small jitter neither moves
			// the element nor disables the button.
			if (Vector3.Distance (last, transform.position) >= 5) {
				transform.position = new Vector3 (offsetX + Input.mousePosition.x, offsetY + Input.mousePosition.y);
				temp = transform.position;
				GameObject.Find ("btnMinigame").GetComponent<Button> ().enabled = false;
			}
		}
	}

	public void EndDrag()
	{
		if (tag == "btnMiniGame") {
			// The snap keeps temp.y from the last OnDrag move; at x=700 it goes to 1211, at x=400
			// to 59.
			if (transform.position.x >= 635) {
				transform.position = new Vector3 (1211, temp.y);
			}
			else {
				transform.position = new Vector3 (59, temp.y);
			}
			GameObject.Find ("btnMinigame").GetComponent<Button> ().enabled = true;
		} 
		if (tag == "GamePlayTaiXiu") {
			last = transform.position;
			GameObject.Find ("btnMinigame").GetComponent<Button> ().enabled = true;
		}
		// Only tags other than the two drag tags go past here, and BeginDrag and OnDrag never
		// write last or startPos for them.
		if (tag == "btnMiniGame" || tag == "GamePlayTaiXiu") {
			return;
		}
		// At 150 or more units apart, MoveObj moves toward a's position and StopMove halts it one
		// second later.
		if (Vector3.Distance (last, startPos)>= 150) {	
			Debug.Log (Vector3.Distance (last, startPos));
			Debug.Log ("a");
			gameObject.GetComponent<MoveObj> ().MoveToDirection (a.transform.position);
			StartCoroutine (StopMove ());
		}
	}

	IEnumerator StopMove()
	{
		yield return new WaitForSeconds (1);
		this.gameObject.GetComponent<MoveObj> ().Stop ();
	}

	public void OnPointerDown()
	{
		// A press on any object not tagged "circlemini" hides the allMiniGame object if it is
		// active.
		if (tag != "circlemini") {
			Debug.Log ("downwwwww");
			if (GameManager.instance.allMiniGame.activeInHierarchy) {
				GameManager.instance.allMiniGame.SetActive (false);
			}
		}
	}
}
