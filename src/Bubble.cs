/*
 * Each bubble is a UI image whose color index picks its sprite from GameBoard, and all bubbles
 * share static per-color counts that limit new random colors to colors still on the board once
 * bFirst is false. Create instantiates the GameBoard prefab and Init either slots the bubble into
 * a row (NORMAL) or parks it at the start or current marker with a scale-in. Shoot gives it a
 * frictionless physics body, and OnCollisionEnter2D in SHOOTING mode either bounces it or snaps it
 * into a grid cell, then hands it to GameBoard.CheckForSameBubble.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Bubble : MonoBehaviour
{
	private Image image;

	public CircleCollider2D circleCollider;
	public new Rigidbody2D rigidbody;

	/// <summary>
	/// -1 means unset; iColor indexes both sprBubble and COLOR_BUBBLE_CNT, and iCol is the slot
	/// index in the row's array.
	/// </summary>
	public int iColor = -1;
	public int iRow = -1;
	public int iCol = -1;
	public BubbleMode eMode = BubbleMode.No;
	/// <summary>
	/// These flags are only stored and read through the accessors below; BubbleSet.SetCheck sets
	/// bChecked for a whole row.
	/// </summary>
	private bool bChecked = false;
	private bool bConnected = false;

	private Vector3 direct;
	private bool bShoot = false;

	/// <summary>
	/// Shared by every bubble: BubbleSet.AddBubble increments a color's count, and
	/// BubbleSet.SetBubble decrements it when a slot is cleared.
	/// </summary>
	public static int[] COLOR_BUBBLE_CNT = new int[Global.BUBBLE_CNT];
	/// <summary>
	/// While true, CheckVaildColor accepts any color regardless of the counts.
	/// </summary>
	public static bool bFirst = true;

	void Start()
	{
		
	}

	void Update()
	{
		
	}

	public static Bubble Create(BubbleMode mode, int _color = -1, int _row = -1, int _col = -1, bool scaleZero = false)
	{
		Bubble bubble = Instantiate<Bubble>(GameBoard.GetInstance.prefabBubble);
		bubble.Init(mode, _color, _row, _col, scaleZero);

		return bubble;
	}

	/// <summary>
	/// Returns -1 when bFirst is false and no color has a positive count, which keeps the do-while
	/// below from looping forever. Otherwise it redraws until a valid color appears; with counts
	/// {0,3,0,…} and bFirst false, only 1 can be returned.
	/// </summary>
	public static int CreateColorID()
	{
		if (!bFirst && BubbleColorCnt() == 0)
		{
			return -1;
		}

		int color;
		do
		{
			color = Random.Range(0, Global.BUBBLE_CNT);
		}
		while (!CheckVaildColor(color));

		return color;
	}

	public static int BubbleColorCnt()
	{
		int cnt = 0;
		for (int i = 0; i < Global.BUBBLE_CNT; i++)
		{
			if (COLOR_BUBBLE_CNT[i] > 0)
			{
				cnt++;
			}
		}

		return cnt;
	}

	public static bool CheckVaildColor(int color)
	{
		return !(COLOR_BUBBLE_CNT[color] <= 0 && !bFirst);
	}

	/// <summary>
	/// Non-NORMAL modes parent to GameBoard and play the scale-in at the end; NORMAL adds the
	/// bubble to row _row and returns early, so it skips that animation.
	/// </summary>
	public void Init(BubbleMode mode, int _color = -1, int _row = -1, int _col = -1, bool  scaleZero = false)
	{
		if (_color == -1)
		{
			_color = CreateColorID();
		}
		UpdateSprite(_color);

		// Set before AddBubble, which uses iCol as the slot index and for the x position.
		iCol = _col;

		if (mode != BubbleMode.NORMAL)
		{
			transform.SetParent(GameBoard.GetInstance.transform);
			if (mode == BubbleMode.START)
			{
				transform.localPosition = GameBoard.GetInstance.trStartBubble.localPosition;
			}
			else
			{
				transform.localPosition = GameBoard.GetInstance.trCurrentBubble.localPosition;
			}

			transform.localScale = Vector3.one;
		}
		else if (mode == BubbleMode.NORMAL)
		{
			// GetBubbleSet returns null past the last row, so a new row is created and appended at
			// the bottom.
			BubbleSet bubbleSet = GameBoard.GetInstance.bubbleBoard.GetBubbleSet(_row);
			if (bubbleSet == null)
			{
				bubbleSet = BubbleSet.Create();
				GameBoard.GetInstance.bubbleBoard.AddNew(bubbleSet, false, 1, true);
			}
			bubbleSet.AddBubble(this);

			transform.localScale = scaleZero ? Vector3.zero : Vector3.one;
			return;
		}

		StartCoroutine("ScaleAnimation", false);
	}

	/// <summary>
	/// Also resets the scale to one.
	/// </summary>
	public void UpdateSprite(int _color)
	{
		iColor = _color;
		GetComponent<Image>().sprite = GameBoard.GetInstance.sprBubble[iColor];

		transform.localScale = Vector3.one;
	}

	public void UpdateMode(BubbleMode mode)
	{
		eMode = mode;
	}

	public bool IsChecked()
	{
		return bChecked;
	}

	public void SetCheck(bool flag)
	{
		bChecked = flag;
	}

	public bool IsConnected()
	{
		return bConnected;
	}

	public void SetConnected(bool flag)
	{
		bConnected = flag;
	}

	/// <summary>
	/// Only yields a BubbleSet while the bubble is parented to a row, as AddBubble arranges.
	/// </summary>
	public BubbleSet GetMyBubbleSet()
	{
		return transform.parent.GetComponent<BubbleSet>();
	}

	/// <summary>
	/// Scales from zero to one over BUBBLE_SCALE_TIME. With fade, alpha rises by 0.1 ten times,
	/// each step BUBBLE_SCALE_TIME/10 apart, and is then forced to exactly 1 to drop float drift.
	/// Without fade, the image color is left untouched.
	/// </summary>
	IEnumerator ScaleAnimation(bool fade = false)
	{
		transform.localScale = Vector3.zero;
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "islocal", true, "time", Global.BUBBLE_SCALE_TIME));

		Image img = GetComponent<Image>();
		Color clr = img.color;
		float alpha = 0;
		clr.a = alpha;
		if (fade)
		{
			for (int i = 0; i < 10; i++)
			{
				alpha += 0.1f;
				clr.a = alpha;
				img.color = clr;
				yield return new WaitForSeconds(Global.BUBBLE_SCALE_TIME / 10f);
			}
			clr.a = 1;
			img.color = clr;
		}
		else
		{
			yield return new WaitForSeconds(Global.BUBBLE_SCALE_TIME);
		}
	}

	/// <summary>
	/// Reuses an existing collider; the shooting and fixed radii come from Global.
	/// </summary>
	public void AddCollider(bool shoot = false)
	{
		if (circleCollider == null)
		{
			circleCollider = gameObject.AddComponent<CircleCollider2D>();
		}

		if(shoot)
		{
			circleCollider.radius = Global.SHOOTING_BUBBLE_COLLIDER_SIZE;
		}
		else
		{
			circleCollider.radius = Global.FIX_BUBBLE_COLLIDER_SIZE;
		}
	}

	/// <summary>
	/// Continuous detection keeps the fast-moving bubble from skipping past thin colliders. direct
	/// is stored for later reflections and for the column clamp on landing.
	/// </summary>
	public void Shoot(Vector3 _direct)
	{
		bShoot = true;
		direct = _direct;

		AddCollider(true);

		if (rigidbody == null)
		{
			rigidbody = gameObject.AddComponent<Rigidbody2D>();
		}
		rigidbody.drag = 0;
		rigidbody.gravityScale = 0;
		rigidbody.freezeRotation = true;
		rigidbody.collisionDetectionMode = CollisionDetectionMode2D.Continuous;

		rigidbody.AddForce(direct * Global.FORCE);
	}

	public void RemoveCollider()
	{
		if (circleCollider != null)
		{
			Destroy(circleCollider);
		}
	}

	/// <summary>
	/// The bubble is moved onto GameBoard so row movement no longer carries it, and its collider is
	/// removed so it hits nothing while it drops one screen height before being destroyed.
	/// </summary>
	IEnumerator FallAnimation()
	{
		transform.SetParent(GameBoard.GetInstance.transform);
		RemoveCollider();

		Vector3 pos = transform.position;
		pos.y -= Screen.height;
		iTween.MoveTo(gameObject, iTween.Hash("position", pos, "islocal", false, "easetype", iTween.EaseType.easeInSine, "time", Global.BUBBLE_FALL_TIME));
		yield return new WaitForSeconds(Global.BUBBLE_FALL_TIME);

		Destroy(gameObject);
	}

	/// <summary>
	/// Does nothing unless the bubble is in SHOOTING mode.
	/// </summary>
	protected void OnCollisionEnter2D(Collision2D collision)
	{
		Collider2D collider = collision.collider;

		if (eMode == BubbleMode.SHOOTING)
		{
			Debug.Log("Collision: " + collider.tag);
			if (collider.tag == "Bubble")
			{
				// Switching to NORMAL and dropping the rigidbody stops motion and makes later
				// contacts ignored.
				eMode = BubbleMode.NORMAL;
				bShoot = false;

				Destroy(rigidbody);

				Bubble destBubble = collision.gameObject.GetComponent<Bubble>();
				BubbleSet srcBubbleSet = destBubble.GetMyBubbleSet();

				Transform trDest = destBubble.transform;
				Transform trSrc = transform;

				Vector3 vecDest = GameBoard.GetInstance.ConvertToCanvas(trDest.position);
				Vector3 vecSrc = GameBoard.GetInstance.ConvertToCanvas(trSrc.position);

				int srcRow = GameBoard.GetInstance.bubbleBoard.GetRow(srcBubbleSet);
				int srcCol = destBubble.iCol;

				// destRow/destCol keep the hit bubble's own cell for the overlap check below.
				int destRow = srcRow;
				int destCol = srcCol;

				// A vertical gap of more than half a bubble height means the bubble lands in an
				// adjacent row. Row index grows downward, so a hit bubble lying below the shooter
				// gives row-1.
				if (Mathf.Abs(vecDest.y - vecSrc.y) > GameBoard.BUBBLE_HEIGHT / 2)
				{
					if (vecDest.y < vecSrc.y)
					{
						srcRow--;
					}
					else
					{
						srcRow++;
					}

					// Adjacent rows alternate between x offsets of -W/4 and +W/4. For a hit in an
					// extruded row at col c (x=(c-5)W-W/4), the left neighbor at -W/2 is col c-1
					// of the next row and the right neighbor is col c.
					if (vecDest.x > vecSrc.x)
					{
						if (srcBubbleSet.bExtrude)
						{
							srcCol--;
						}
					}
					else
					{
						if (!srcBubbleSet.bExtrude)
						{
							srcCol++;
						}
					}
				}
				else
				{
					if (vecDest.x > vecSrc.x)
					{
						srcCol--;
					}
					else
					{
						srcCol++;
					}
				}

				// An out-of-range column is stepped back against the horizontal travel sign; for
				// example, -1 while moving left becomes 0.
				if (srcCol > Global.MAX_CNT_IN_LINE || srcCol < 0)
				{
					srcCol = srcCol - (int)Mathf.Sign(direct.x);
				}

				// Logs when the computed cell is the hit bubble's own cell.
				if (srcRow == destRow && srcCol == destCol)
				{
					Debug.LogError("!!!!!!!!!!!!!!! Replacing !!!!!!!!!!!!!!!");
				}

				BubbleSet bubbleSet = GameBoard.GetInstance.bubbleBoard.GetBubbleSet(srcRow);
				if (bubbleSet == null)
				{
					bubbleSet = BubbleSet.Create();
					GameBoard.GetInstance.bubbleBoard.AddNew(bubbleSet, false, 1, true);
				}

				iCol = srcCol;
				// isNew false skips the fade-in, because the bubble is already visible.
				bubbleSet.AddBubble(this, false);

				circleCollider.radius = Global.FIX_BUBBLE_COLLIDER_SIZE;

				GameBoard.GetInstance.CheckForSameBubble(this);
			}
			else if (collider.tag == "TopWall")
			{
				eMode = BubbleMode.NORMAL;
				bShoot = false;

				Destroy(rigidbody);

				// Row 0 is the top row.
				BubbleSet srcBubbleSet = GameBoard.GetInstance.bubbleBoard.GetBubbleSet(0);

				Transform trSrc = transform;

				Vector3 vecSrc = GameBoard.GetInstance.ConvertToCanvas(trSrc.position);

				// Canvas x is shifted by 270 and divided by the bubble width, and the cast
				// truncates the result to a column.
				float diffX = vecSrc.x + 270f;
				int srcCol = (int)(diffX / GameBoard.BUBBLE_WIDTH);

				// If that slot is taken, the column moves one step away from the occupying bubble.
				Bubble destBubble = srcBubbleSet.GetBubble(srcCol);

				if (destBubble != null)
				{
					Vector3 vecDest = GameBoard.GetInstance.ConvertToCanvas(destBubble.transform.position);

					if (vecDest.x > vecSrc.x)
					{
						// 왼쪽으로
						srcCol--;
					}
					else
					{
						// 오른쪽으로
						srcCol++;
					}
				}
				destBubble = srcBubbleSet.GetBubble(srcCol);
				if (destBubble != null)
				{
					Debug.LogError("!!!!!!!!!!!!!!! Replacing !!!!!!!!!!!!!!!");
				}

				iCol = srcCol;
				srcBubbleSet.AddBubble(this, false);

				circleCollider.radius = Global.FIX_BUBBLE_COLLIDER_SIZE;

				GameBoard.GetInstance.CheckForSameBubble(this);
			}
			else
			{
				// Any other collider reflects the direction about the first contact normal.
				// Velocity is zeroed before the same force is reapplied, so each bounce restarts
				// at the same speed.
				Vector3 speed = direct.normalized;
				Vector3 normal = collision.contacts[0].normal;
				Vector3 reflect = Vector3.Reflect(speed, normal);

				direct = reflect.normalized;

				rigidbody.velocity = Vector3.zero;
				rigidbody.AddForce(direct * Global.FORCE);
			}
		}
	}

	public void Remove()
	{
		Destroy(gameObject);
	}
}
