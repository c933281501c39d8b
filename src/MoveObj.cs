using UnityEngine;

/// <summary>
/// Moves its object toward the position given to MoveToDirection at a steady speed, each frame,
/// until Stop.
/// </summary>
public class MoveObj : MonoBehaviour {
	public float speed = 1000;
	Vector3 target;
	bool moving;

	void Update () {
		if (moving) {
			transform.position = Vector3.MoveTowards (transform.position, target, speed * Time.deltaTime);
		}
	}

	public void MoveToDirection (Vector3 direction) {
		target = direction;
		moving = true;
	}

	public void Stop () {
		moving = false;
	}
}
