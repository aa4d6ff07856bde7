/*
 * Plays one-shot sound effects from SfxClip, picked by SfxIndex, and stays silent while Global's
 * effect setting is off; the most recently awakened instance becomes the shared instance.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioClip[] SfxClip;
	
    private static SoundManager instance = null;
    private static SoundManager _sharedInstance;

    public static SoundManager sharedInstance()
    {
        return _sharedInstance;
    }

    public void Awake()
    {
        _sharedInstance = this;
    }

    public void Start()
    {
    }
	
    public void PlaySfx(SfxIndex id)
    {
		if (!Global.GetInstance().bEffect) {
			return;
		}
		
		float vol=1;
		Debug.Log ("Sound");
        // PlayClipAtPoint plays the clip at this object's position at full volume; the enum value
        // must be a valid index into SfxClip.
        AudioSource.PlayClipAtPoint(SfxClip[(int)id], transform.position, vol);
    }
}
