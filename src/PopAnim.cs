/*
 * Pop effect for a cleared bubble: Create places it under the game board image at a world position
 * with a random z rotation, and Remove destroys it half a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopAnim : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

	public void Create(Vector3 pos) {
		transform.SetParent (GameBoard.GetInstance.imgGameBoard.transform);
		transform.position = pos;
		Vector3 angle = transform.eulerAngles;
		angle.z = Random.Range (0, 360);
		transform.eulerAngles = angle;
		transform.localScale = Vector3.one;
		StartCoroutine ("Remove");
	}

	IEnumerator Remove() {

		yield return new WaitForSeconds (0.5f);

		Destroy (this.gameObject);
	}

	// Update is called once per frame
	void Update () {
		
	}
}
