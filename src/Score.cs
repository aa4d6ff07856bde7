/*
 * Floating score text. Create colours, places and scales it, then Move tweens it. When Move
 * finishes, it adds the amount to GameManager's score unless the text is a combo count, restarts
 * ScoreCounter and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour {

	Transform tr;
	int iAmount;
	bool bCombo;
	bool bComboScore;

	public void Awake() {
		tr = transform;
	}

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
		
	}

	public void Create(Vector2 _pos, int _amount, Color color, bool combo = false, bool comboscore = false) {
		bCombo = combo;
		bComboScore = comboscore;
		iAmount = _amount;

		tr.SetParent (GameBoard.GetInstance.transform);

		// Combo and combo-score texts are green; plain scores take the bubble's palette colour.
		GetComponent<Text> ().color = (combo || comboscore) ? Color.green : color;
		GetComponent<Text> ().text = (combo ? "Combo x " : string.Empty ) + iAmount.ToString ();
		// A combo label gets the higher sibling index, so it draws above ordinary score texts.
		tr.SetSiblingIndex (combo ? 1000 : 500);
		if (combo) {
			tr.localPosition = new Vector3 (0, -100, 0);
		} else {
			tr.position = _pos;
		}

		// Combo labels start at zero scale and grow to full size in Move; combo scores start at
		// 0.7, ordinary scores at 0.5.
		float scale = 0.0f;
		if (combo) {
			scale = 0.0f;
		} else if (comboscore) {
			scale = 0.7f;
		} else {
			scale = 0.5f;
		}

		tr.localScale = new Vector3 (scale, scale, 1.0f);

		StartCoroutine ("Move");
	}

	IEnumerator Move() {

		float time = Global.SCORE_TIME;
		if (bCombo) {
			time = Global.COMBO_TIME;
			iTween.ScaleTo (this.gameObject, iTween.Hash (
				"scale", Vector3.one,
				"islocal", true,
				"easetype", iTween.EaseType.easeOutCirc,
				"time", time));
		} else {
			if (bComboScore) {
				time += 0.5f;
			}
			
			Vector3 finpos = tr.localPosition;
			finpos.y += 20;

			iTween.MoveTo (this.gameObject, iTween.Hash (
				"position", finpos,
				"islocal", true,
				"easetype", iTween.EaseType.easeOutCirc,
				"time", time));
		}

		yield return new WaitForSeconds (time);

		// A combo's amount is a bubble count, not points, so it is not added.
		if (bCombo == false) {
			GameManager.GetInstance.iScore += iAmount;
		}

		if (GameManager.GetInstance.bScoreCounting) {
			GameManager.GetInstance.StopCoroutine ("ScoreCounter");
		}
		GameManager.GetInstance.StartCoroutine ("ScoreCounter");
		Remove ();
	}

	public void Remove() {
		if (GameManager.GetInstance.txtNotification != null) {
			GameManager.GetInstance.txtNotification = null;
		}
		Destroy (this.gameObject);
	}
}
