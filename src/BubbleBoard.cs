/*
 * Rows are kept in a list where index 0 is the top row and each later row sits one BUBBLE_HEIGHT
 * lower. bExtrude alternates between neighboring rows, staggering them by a quarter bubble width
 * left or right. Inserting at the top also slides the whole board down one row and can flip every
 * row's stagger. The board also detects game over, trims empty rows from the bottom, and runs the
 * shake-and-fall ending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BubbleBoard : MonoBehaviour
{
	/// <summary>
	/// A row's index here is its row number, as returned by GetRow.
	/// </summary>
	public List<BubbleSet> myList = null;
	/// <summary>
	/// Stored so the MoveAnimation coroutine knows whether to slide the rows sideways.
	/// </summary>
	private bool bBubblesetMove = false;

	void Awake()
	{
		myList = new List<BubbleSet>();
	}

	void Start()
	{
		
	}

	void Update()
	{
		
	}

	/// <summary>
	/// The first row is extruded at x=-W/4, y=0; appending a second gives x=+W/4, y=-H. An inserted
	/// row goes H above the old first row with the opposite stagger. The optional flip includes the
	/// new row, and each row's MoveAnimation then slides it to the x matching its flipped flag.
	/// </summary>
	public void AddNew(BubbleSet bubbleSet, bool atFirst, int cnt = 1, bool bubblesetMove = true)
	{
		bBubblesetMove = bubblesetMove;
		Vector3 newPosition;
		if (atFirst)
		{
			myList.Insert(0, bubbleSet);

			if (myList.Count == 1)
			{
				bubbleSet.bExtrude = true;
				newPosition = Vector3.zero;
				newPosition.x = -GameBoard.BUBBLE_WIDTH / 4;
			}
			else
			{
				BubbleSet firstBubbleSet = myList[1];
				bubbleSet.bExtrude = !firstBubbleSet.bExtrude;

				newPosition = firstBubbleSet.transform.localPosition;
				newPosition.x = GameBoard.BUBBLE_WIDTH / 4 * (bubbleSet.bExtrude ? -1 : 1);
				newPosition.y = newPosition.y + GameBoard.BUBBLE_HEIGHT;
			}

			if (bubblesetMove)
			{
				foreach (BubbleSet _bubbleSet in myList)
				{
					_bubbleSet.bExtrude = !_bubbleSet.bExtrude;
				}
			}

			bubbleSet.transform.localPosition = newPosition;

			// Moves the board down one row height, so the row placed at +H ends where the old top
			// row was; cnt divides the duration.
			StartCoroutine("MoveAnimation", cnt);
		}
		else
		{
			myList.Add(bubbleSet);

			if (myList.Count == 1)
			{
				bubbleSet.bExtrude = true;
				newPosition = Vector3.zero;
				newPosition.x = -GameBoard.BUBBLE_WIDTH / 4;
			}
			else
			{
				BubbleSet lastBubbleSet = myList[myList.Count - 2];
				bubbleSet.bExtrude = !lastBubbleSet.bExtrude;

				newPosition = lastBubbleSet.transform.localPosition;
				newPosition.x = GameBoard.BUBBLE_WIDTH / 4 * (bubbleSet.bExtrude ? -1 : 1);
				newPosition.y = newPosition.y - GameBoard.BUBBLE_HEIGHT;
			}

			bubbleSet.transform.localPosition = newPosition;
		}
	}

	public int GetCount()
	{
		return myList.Count;
	}

	/// <summary>
	/// Scans from the bottom; a non-empty row whose canvas y is below -319 ends the scan. The
	/// result is also true when every row is empty, including when there are no rows.
	/// </summary>
	public bool CheckGameOver()
	{
		int maxCnt = GetCount();
		bool LastLine = false;
		bool Empty = true;
		for (int i = maxCnt - 1; i >= 0; i--)
		{
			BubbleSet bubbleSet = GetBubbleSet(i);
			if (bubbleSet.IsEmpty() == false)
			{
				Empty = false;

				Vector3 vec = bubbleSet.transform.position;
				vec = GameBoard.GetInstance.ConvertToCanvas(vec);
				if (vec.y < -319f)
				{
					LastLine = true;
					break;
				}
			}
		}

		return LastLine || Empty;
	}

	public BubbleSet GetBubbleSet(int index)
	{
		if(myList.Count > index)
		{
			return myList[index];
		}

		return null;
	}

	public int GetRow(BubbleSet bubbleset)
	{
		return myList.IndexOf(bubbleset);
	}

	public void SetCheck(bool flag)
	{
		foreach(BubbleSet bubbleset in myList)
		{
			bubbleset.SetCheck(flag);
		}
	}

	IEnumerator MoveAnimation(int cnt)
	{
		Vector3 pos = transform.localPosition;
		pos.y = pos.y - GameBoard.BUBBLE_HEIGHT;
		iTween.MoveTo(gameObject, iTween.Hash("position", pos, "islocal", true, "easetype", iTween.EaseType.easeInSine, "time", Global.BUBBLEBOARD_DOWN_TIME / cnt));
		if (bBubblesetMove)
		{
			foreach (BubbleSet bubbleset in myList)
			{
				bubbleset.StartCoroutine("MoveAnimation");
			}
		}
		yield return new WaitForSeconds(Global.BUBBLEBOARD_DOWN_TIME / cnt);
		// Snaps to the exact target once the tween time has passed.
		transform.localPosition = pos;
	}

	/// <summary>
	/// Blocks touch and pauses the game, shakes the board for one second, drops it one screen
	/// height, clears every row, and then shows game over.
	/// </summary>
	IEnumerator ShakeAnimation()
	{
		GameBoard.GetInstance.bCanTouch = false;
		GameBoard.GetInstance.bTouched = false;

		GameManager.soundManager.PlaySfx(SfxIndex.SFX_BOARD_SHAKE);
		GameManager.GetInstance.bPause = true;
		iTween.ShakePosition(gameObject, new Vector3(10.0f, 0.0f, 0.0f), 1.0f);

		yield return new WaitForSeconds(1.0f);

		GameManager.soundManager.PlaySfx(SfxIndex.SFX_FALL);

		Vector3 pos = transform.position;
		pos.y -= Screen.height;
		iTween.MoveTo(gameObject, iTween.Hash("position", pos, "islocal", false, "easetype", iTween.EaseType.easeInSine, "time", Global.BUBBLE_FALL_TIME));
		yield return new WaitForSeconds(Global.BUBBLE_FALL_TIME);

		RemoveBubbleSets();

		GameManager.GetInstance.ShowGameOver();
	}

	/// <summary>
	/// Removes only trailing empty rows and stops at the first non-empty one, so row indices of the
	/// rows left in place do not shift.
	/// </summary>
	public void RemoveEmptyBubbleSet()
	{
		int maxcnt = myList.Count;
		for (int i = maxcnt - 1; i >= 0; i--)
		{
			BubbleSet bubbleSet = myList[i];
			if (bubbleSet.IsEmpty())
			{
				myList.Remove(bubbleSet);
				Destroy(bubbleSet.gameObject);
			}
			else
			{
				break;
			}
		}
	}

	public void RemoveBubbleSets()
	{
		foreach (BubbleSet bubbleset in myList)
		{
			if (bubbleset != null)
			{
				bubbleset.RemoveBubbles();
			}
		}

		// The list is nulled and the board destroyed, so the board cannot be used after this.
		myList.Clear();
		myList = null;

		Destroy(gameObject);
	}
}
