/*
 * Keeps one persistent music player alive across scene loads. The static SetMusicOn and PauseMusic
 * forward calls to it and do nothing while no instance exists. The garage scene plays the menu
 * track and every other scene plays the game track, loaded from Resources after the previous clip
 * is unloaded.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {
	
	private AudioClip mAudioClip;
	private int musicIndex = -100;
	
	private static MusicManager _instance = null;
	
	public static void SetMusicOn(bool on)
	{
		if(_instance==null)
			return;
		
		
		_instance.PlayMusic(on);
	}
	
	public static void PauseMusic(bool pause)
	{
		if(_instance==null)
			return;
		
		_instance.PauseMusicX(pause);
	}
	
	/// <summary>
	/// The first instance survives scene loads, and any later copy destroys itself, so only one
	/// player exists.
	/// </summary>
	void Awake() {
		if(_instance==null)
		{
			_instance = this;
			DontDestroyOnLoad(this.gameObject);
		}
		else
		{
			Destroy(this.gameObject);
			return;
		}
    }
	
	public void OnApplicationQuit()
	{
		Destroy(this.gameObject);
		_instance = null;
	}
	
	/// <summary>
	/// Returns true when nothing was loaded, either on the device-check path or because the index
	/// is unchanged, and false after a swap. An index of -1 selects the menu track and any other
	/// index selects the game track.
	/// </summary>
	private bool LoadMusic(int musicIndex)
	{
		if(GlobalDefine.IsGalaxyY())
			return true;
		
		if(musicIndex == this.musicIndex)
			return true;
		
		
		if(mAudioClip!=null)
			Resources.UnloadAsset(mAudioClip);
		
		this.musicIndex = musicIndex;
		if(musicIndex == -1)
			mAudioClip = Resources.Load("music/menu") as AudioClip;
		else
			mAudioClip = Resources.Load("music/game") as AudioClip;

		audio.clip = mAudioClip;
		audio.loop = true;
		return false;
	}
	
	private void PlayMusic(bool on)
	{
		if(GlobalDefine.IsGalaxyY())
			return;
		
		if(on)
		{	
			bool trackUnchanged = false;
			if(Application.loadedLevelName.Equals(GameHelper.SCENE_GARAGE))
				trackUnchanged = LoadMusic(-1);
			else
				trackUnchanged = LoadMusic(0);
			
			// A track that is unchanged and already playing is left alone, so turning music on
			// mid-song does not restart it.
			if(trackUnchanged && audio.isPlaying)
				return;
			
			
			audio.Play();
		}
		else
		{
			audio.Stop();
		}
	}
	
	private void PauseMusicX(bool pause)
	{
		if(GlobalDefine.IsGalaxyY())
			return;
		
		if(audio == null){
            return;
        }
        
        if(pause){
            audio.Stop();
        } else if(GamePreferences.Instance.IsMusicOn && !audio.isPlaying) {
            audio.Play();
        }
	}
}
