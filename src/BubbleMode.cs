/// <summary>
/// What a bubble is doing: placed in the grid, waiting as the next or current shot, or flying.
/// </summary>
public enum BubbleMode
{
	No,
	NORMAL,
	START,
	NEXT,
	CURRENT,
	SHOOTING
}
