/// <summary>
/// Sound effects; the value is the index into SoundManager.SfxClip.
/// </summary>
public enum SfxIndex
{
	SFX_BUTTON_CLICK,
	SFX_GAME_START,
	SFX_TICK_CLOCK,
	SFX_SHOOT,
	SFX_POP,
	SFX_COMBO,
	SFX_BOARD_SHAKE,
	SFX_FALL
}
