/*
 * Keeps one SoundManager alive across scenes and loads every asset under Resources/Audio into a
 * dictionary keyed by clip name. It plays those clips through four serialized AudioSources: room
 * and bgm for music, se and random for one-shot effects. The music calls treat an empty name as
 * clearing the clip and "stop" as keeping the current one, and PlayBGM also treats "null" as
 * clearing. Music is skipped when GameData's IsBGM flag is off, and PlaySE when IsSE is off. The
 * two fade coroutines share one volume counter, so starting either first stops every running
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {

	[SerializeField]
	private AudioSource roomAudioSource;
	
	[SerializeField]
	private AudioSource seAudioSource;
	
	[SerializeField]
	private AudioSource bgmAudioSource;
	
	[SerializeField]
	private AudioSource randomAudioSource;
    
    /// <summary>
    /// Fade counter in percent, from 100 down to 0, shared by Fadeout and BGMFadeout.
    /// </summary>
    private int volume = 100;

	private static SoundManager instance = null;
	public static SoundManager Instance {
		get {
			return instance;
		}
	}

	Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();
	
	void Awake()
	{
		// The first instance is kept across scene loads, and a later copy destroys its own
		// GameObject.
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		} else
		{
			Destroy(gameObject);
		}
        
        audioClips = new Dictionary<string, AudioClip>();
        
		Object[] temp = Resources.LoadAll("Audio");
		// The foreach casts each loaded Object to AudioClip, so the folder must hold only audio
		// clips. If two clips share a name, the one loaded last is kept.
		foreach(AudioClip clip in temp) {
			audioClips[clip.name] = clip;
		}
	}
    
    void Start (){}
    void Update (){}
    
	public void PlayRoomBGM(string bgmName, float vol)
	{
		// Unknown names log and return, while empty and "stop" skip the dictionary lookup.
		if (string.Empty != bgmName
			&& !bgmName.Equals ("stop")
		    && false == audioClips.ContainsKey(bgmName)) {
			Debug.Log (bgmName + "という名前のBGMがありません");
			return;
		}
		// A vol of 0 leaves the previous volume unchanged.
		if (0 != vol) {
			roomAudioSource.volume = vol;
		}
        
		// Calling ("stop", 0) while the source is idle keeps the old clip and plays it again.
		if (false == roomAudioSource.isPlaying) {
			if (string.Empty != bgmName) {		
				if(!bgmName.Equals ("stop")){
					roomAudioSource.clip = audioClips[bgmName];
				}
			} else{
				roomAudioSource.clip = null;
			}
			
			if(GameData.Instance.IsBGM)
			{
				roomAudioSource.Play();
			}
		} else {
			// While music plays, the same name does nothing, so repeated calls don't restart the
			// track. For "stop" the clip is kept and Play is called on it again.
			if(roomAudioSource.clip.name != bgmName){
				if(string.Empty == bgmName){
					roomAudioSource.clip = null;
				}
				else if(!bgmName.Equals ("stop")){
					roomAudioSource.clip = audioClips[bgmName];
				}
				
				if(GameData.Instance.IsBGM){
					roomAudioSource.Play();
				}
			}
		}
	}
	
	public void StopRoomBGM()
	{
		roomAudioSource.Stop ();
	}
	
	public void PlaySE(string seName, float vol = 1.0f)
	{
		// The volume is set even when the name is missing. PlayOneShot lets several effects
		// overlap on one source.
		seAudioSource.volume = vol;
	
		if(!audioClips.ContainsKey(seName))
		{
			Debug.Log(seName + "という名前のSEがありません");
			return;
		}
		
		if(GameData.Instance.IsSE){
			seAudioSource.PlayOneShot(audioClips[seName]);
		}
	}
	
	public void PlayBGM(string bgmName, float vol)
	{
		if (!bgmName.Equals("stop")
		    && !bgmName.Equals ("null")
		    && string.Empty != bgmName
		    && !audioClips.ContainsKey(bgmName)) {
			Debug.Log (bgmName + "という名前のBGMがありません");
			return;
		}
		if (0 != vol) {
			bgmAudioSource.volume = vol;
		}
		
		if (false == bgmAudioSource.isPlaying) {
			if (string.Empty != bgmName) {
				if (bgmName.Equals ("null")) {
					bgmAudioSource.clip = null;
				}
				else if (!bgmName.Equals ("stop")) {					
					bgmAudioSource.clip = audioClips [bgmName];
				}
			} else {
				bgmAudioSource.clip = null;
			}
						
			if(GameData.Instance.IsBGM)
			{
				bgmAudioSource.Play();
			}
		} else {
			if(bgmAudioSource.clip.name != bgmName){
				if(string.Empty == bgmName){
					bgmAudioSource.clip = null;
				}
				else if(bgmName.Equals ("null")){
					bgmAudioSource.clip = null;
				}
				else if(!bgmName.Equals ("stop")){
					bgmAudioSource.clip = audioClips [bgmName];
				}
				
				if(GameData.Instance.IsBGM){
					bgmAudioSource.Play();
				}
			}
		}
	}
	
	public void StopBGM()
	{
		bgmAudioSource.Stop ();
	}
	
	public void PlayRandomSE(string seName, float vol)
	{
		randomAudioSource.volume = vol;

		if(!audioClips.ContainsKey(seName))
		{
			Debug.Log(seName + "という名前のSEがありません");
			return;
		}
		
		// Unlike PlaySE, this plays regardless of the IsSE flag.
		randomAudioSource.PlayOneShot(audioClips[seName]);
	}
    
    
    public void FadeOut(){
        // Stops any fade already running, so two coroutines never decrement the shared counter at
        // once.
        StopAllCoroutines ();
        volume = 100;
        StartCoroutine (Fadeout());
	}

	IEnumerator Fadeout ()
	{
		// Drops one percent per frame. From 100 that takes 100 frames, about 1.7 s at 60 fps.
		for (; volume > 0; volume--) {
			roomAudioSource.volume = volume / 100f;
			yield return null;
		}
		roomAudioSource.volume = 0;
	}
    
    public void BGMFadeOut(){
        StopAllCoroutines ();
        volume = 100;
        StartCoroutine (BGMFadeout());
    }

    IEnumerator BGMFadeout ()
    {
        for (; volume > 0; volume--) {
            bgmAudioSource.volume = volume / 100f;
            yield return null;
        }
        // Ends at exactly 0, because the loop's last step sets 0.01.
        bgmAudioSource.volume = 0;
    }

}
