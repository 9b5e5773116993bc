/*
 * Plays sound effects by type from clip groups set in the inspector, picking a random clip per
 * type and recycling AudioSource objects per clip name. The Instance getter finds the scene's
 * SoundManager and builds the type lookup on first access. The game-event helpers map NPC grades
 * and item kinds to types, and each play schedules its source to be deactivated and returned to
 * that clip's pool after the clip's length.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Inspector pairing of one sound type with its candidate clips.
/// </summary>
[System.Serializable]
public class AudioClipGroup
{
    public SoundType type = SoundType.none;
    public List<AudioClip> items = new List<AudioClip>();
}

public class SoundManager : MonoBehaviour 
{
	public	Transform	emitter;
	
	private static SoundManager instance;
	
	public List<AudioClipGroup> items = new List<AudioClipGroup>();
	private Dictionary<SoundType, List<AudioClip>> _items = new Dictionary<SoundType, List<AudioClip>>();

	private Dictionary<string, Queue<AudioSource>> soundPool = new Dictionary<string, Queue<AudioSource>>();
	
	
	// ========================================================================== //

	public static SoundManager Instance
	{
		// The first access needs a SoundManager in the scene, since Initialize is called on the
		// search result.
		get
		{
			if( instance == null )
			{
				instance = FindObjectOfType( typeof( SoundManager ) ) as SoundManager;
				instance.Initialize();
			}
			
			return instance;
		}
	}
	
	// ------------------------------------------------------------------------
	private void OnDestroy()
	{
		// Clearing the static lets the next Instance access find and initialize a new manager;
		// sources whose restore coroutine is stopped never return to the pool.
		StopAllCoroutines();
		instance = null;
	}
	
	// ------------------------------------------------------------------------
	public void Initialize()
	{
		// With no groups the emitter is also left unset, so new sources sit at the origin. Only
		// the first group for each type is used, and later duplicates are ignored.
		if( items == null || items.Count <= 0 )
			return;

		foreach( AudioClipGroup group in items )
		{
			if( !_items.ContainsKey( group.type ) )
				_items.Add( group.type, group.items );
		}

		emitter = Camera.main.transform;
	}

	// plays sound.
	public void Play( SoundType type )
	{
		if( !_items.ContainsKey( type ) )
			return;

		List<AudioClip> clips = _items[type];
		if( clips == null || clips.Count <= 0 ) 
            return;
		
		// Random.Range with ints excludes the upper bound, so every clip index can be chosen.
		int clipIndex = Random.Range( 0, clips.Count );
		Play( clips[clipIndex], 1f, 1f );
	}

	// plays sound
	public AudioSource Play( AudioClip clip, float volume, float pitch ) 
	{
		// Sources are pooled by clip name, so clips that share a name share a pool; a reused
		// source keeps its old position instead of moving to the emitter.
		if( !soundPool.ContainsKey(clip.name) )
			soundPool.Add(clip.name, new Queue<AudioSource>());

		AudioSource audioSource = null;
		if( soundPool[clip.name].Count > 0 )
		{
			audioSource = soundPool[clip.name].Dequeue();
			NGUITools.SetActive(audioSource.gameObject, true);
		}
		else
		{
			GameObject go = new GameObject("Audio: " + clip.name);
			go.transform.parent = this.gameObject.transform;
			go.transform.position = (emitter != null)? emitter.position : Vector3.zero;
			
			audioSource = go.AddComponent<AudioSource>();
		}

		audioSource.clip = clip;
		audioSource.volume = volume;
		audioSource.pitch = pitch;
		audioSource.Play();

		// Started by name with an argument array, because the string overload passes only one
		// value; the source returns after clip.length seconds of scaled time.
		StartCoroutine("RestoreAudioSource", new object[]{clip.name, clip.length, audioSource});
		return audioSource;
    }

	private IEnumerator RestoreAudioSource( object[] args )
	{
		string clipName = (string)args[0];
		float waitTime = (float)args[1];
		AudioSource audioSource = (AudioSource)args[2];
		
		yield return new WaitForSeconds(waitTime);

		NGUITools.SetActive(audioSource.gameObject, false);
		soundPool[clipName].Enqueue(audioSource);
	}

	#region GAME_PROC
	
	public void PlayNpcHurt()
	{
		Play(SoundType.InGame_Npc_Hit);
	}
	
	public void PlayNpcDead(NpcGrade grade)
	{
		// Grades not listed keep none, which plays only if a group is registered under none.
		SoundType soundType = SoundType.none;
		switch (grade) {
		case NpcGrade.Small:
			soundType = SoundType.InGame_Npc_Dead_Small;
			break;
			
		case NpcGrade.Medium:
		case NpcGrade.Large:
		case NpcGrade.Item:
			case NpcGrade.RandomItem:
			soundType = SoundType.InGame_Npc_Dead_Medium;
			break;
			
		case NpcGrade.Ultra:
		case NpcGrade.MiddleBoss:
		case NpcGrade.StageBoss:
			soundType = SoundType.InGame_Npc_Dead_MiddleBoss;
			break;
		}
		
		
		
		Play(soundType);
	}
	
	public void PlayPlayerGetItem(DropItemKind kind)
	{
		SoundType soundType = SoundType.none;
		switch(kind) {
		case DropItemKind.Soul:
		case DropItemKind.PowerUp:
			case DropItemKind.shield:
			case DropItemKind.hp:
			case DropItemKind.atk:
			case DropItemKind.burst:
			soundType = SoundType.InGame_Player_Get_Soul;
			break;
        }
		
		Play(soundType);
	}

    #endregion

}
