/*
 * A row is a fixed array of column slots, with a bubble at column c placed at local x
 * (c-5)*BUBBLE_WIDTH, so column 5 is centered. BubbleBoard positions and staggers the row object
 * itself. Adding a bubble raises its color's shared count, and clearing a slot through SetBubble
 * lowers it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class BubbleSet : MonoBehaviour
{
	private Bubble[] bubbles = null;
	public bool bExtrude = false;

	void Awake()
	{
		bubbles = new Bubble[11];
	}

	void Start()
	{
		
	}

	void Update()
	{
		
	}

	public static BubbleSet Create()
	{
		BubbleSet bubbleSet = Instantiate<BubbleSet>(GameBoard.GetInstance.prefabBubbleSet);

		return bubbleSet.Init();
	}

	public BubbleSet Init()
	{
		transform.SetParent(GameBoard.GetInstance.bubbleBoard.transform);
		transform.localScale = Vector3.one;

		return this;
	}

	/// <summary>
	/// The color count rises even when an occupied slot is overwritten. Example: col 0 lands at -5W
	/// and col 10 at +5W.
	/// </summary>
	public void AddBubble(Bubble bubble, bool isNew = true)
	{
		if (bubbles[bubble.iCol] != null)
		{
			Debug.LogError("!!!!!!!!!!!! Replacing !!!!!!!!!!!!!");
		}
		Bubble.COLOR_BUBBLE_CNT[bubble.iColor]++;
		bubbles[bubble.iCol] = bubble;

		bubble.transform.SetParent(transform);
		bubble.transform.localPosition = new Vector3((bubble.iCol - 5) * GameBoard.BUBBLE_WIDTH, 0);

		if (isNew)
		{
			bubble.StartCoroutine("ScaleAnimation", true);
		}
	}

	public bool IsEmpty()
	{
		for (int i = 0; i < (Global.MAX_CNT_IN_LINE + 1); i++)
		{
			if (bubbles[i] != null)
			{
				return false;
			}
		}

		return true;
	}

	public void SetCheck(bool flag)
	{
		for (int i = 0; i < (Global.MAX_CNT_IN_LINE + 1); i++)
		{
			if (bubbles[i] != null)
			{ 
				bubbles[i].SetCheck(flag);
			}
		}
	}

	/// <summary>
	/// Empty slots are never written. Clearing with null decrements the old bubble's color count,
	/// while swapping in another bubble leaves counts unchanged.
	/// </summary>
	public void SetBubble(Bubble bubble, int index)
	{
		if (bubbles[index] != null)
		{
			if (bubble == null)
			{
				Bubble.COLOR_BUBBLE_CNT[bubbles[index].iColor]--;
			}
			bubbles[index] = bubble;
		}
	}

	public Bubble GetBubble(int index)
	{
		return bubbles[index];
	}

	IEnumerator MoveAnimation()
	{
		Vector3 pos = transform.localPosition;
		if (bExtrude)
		{
			pos.x = -GameBoard.BUBBLE_WIDTH / 4;
		}
		else
		{
			pos.x = GameBoard.BUBBLE_WIDTH / 4;
		}

		iTween.MoveTo(gameObject, iTween.Hash("position", pos, "islocal", true, "easetype", iTween.EaseType.easeInSine, "time", Global.BUBBLESET_MOVE_TIME));
		yield return new WaitForSeconds(Global.BUBBLESET_MOVE_TIME);
		transform.localPosition = pos;
	}

	public void RemoveBubbles()
	{
		for (int i = 0; i < (Global.MAX_CNT_IN_LINE + 1); i++)
		{
			if (bubbles[i] != null)
			{
				Destroy(bubbles[i]);
			}
		}

		// Bubble objects are children of this row, so destroying the row's object takes them with
		// it.
		Destroy(gameObject);
	}
}
