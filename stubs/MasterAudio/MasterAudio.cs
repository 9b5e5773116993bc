// Stand-in for Master Audio's MasterAudio: nothing is heard; it holds the volumes, the playlists, which one plays and the custom events fired.
using System.Collections.Generic;
using UnityEngine;

public class MasterAudio : MonoBehaviour
{
	public class Playlist
	{
		public string playlistName;
		public List<MusicSetting> MusicSettings = new List<MusicSetting>();
	}

	public class MusicSetting
	{
		public string songName;
		public bool isLoop;
	}

	static readonly Dictionary<string, Playlist> playlists = new Dictionary<string, Playlist>();
	public static readonly List<string> FiredCustomEvents = new List<string>();

	public static float MasterVolumeLevel { get; set; } = 1f;
	public static float PlaylistMasterVolume { get; set; } = 1f;
	static float fadeFrom = 1f, fadeTo = 1f, fadeStart, fadeTime;

	// What the playlist controller plays now: the playlist, its song, whether it loops, whether it plays.
	public static Playlist CurrentPlaylist { get; private set; }
	public static MusicSetting CurrentSong { get; private set; }
	public static bool IsPlaylistPlaying { get; private set; }
	// The playlist's own volume: full when a song starts, then as FadePlaylistToVolume takes it.
	public static float PlaylistVolume { get { return fadeTime <= 0f ? fadeTo : Mathf.Lerp(fadeFrom, fadeTo, (Time.time - fadeStart) / fadeTime); } }

	public static void CreatePlaylist(Playlist playlist, bool errorOnDuplicate)
	{
		if (errorOnDuplicate && playlists.ContainsKey(playlist.playlistName)) Debug.LogError("Playlist " + playlist.playlistName + " already exists.");
		else playlists[playlist.playlistName] = playlist;
	}

	public static Playlist GrabPlaylist(string playlistName, bool logErrorIfNotFound = true)
	{
		Playlist p;
		if (!playlists.TryGetValue(playlistName, out p) && logErrorIfNotFound) Debug.LogError("Playlist " + playlistName + " not found.");
		return p;
	}

	public static void ChangePlaylistByName(string playlistName, bool playFirstClip = true)
	{
		CurrentPlaylist = GrabPlaylist(playlistName);
		CurrentSong = null;
		IsPlaylistPlaying = false;
		if (playFirstClip && CurrentPlaylist != null && CurrentPlaylist.MusicSettings.Count > 0) Play(CurrentPlaylist.MusicSettings[0]);
	}

	public static bool TriggerPlaylistClip(string clipName)
	{
		MusicSetting song = CurrentPlaylist == null ? null : CurrentPlaylist.MusicSettings.Find(s => s.songName == clipName);
		if (song != null) Play(song);
		return song != null;
	}

	public static void StopPlaylist() { IsPlaylistPlaying = false; }

	public static void FadePlaylistToVolume(float targetVolume, float fadeTime)
	{
		fadeFrom = PlaylistVolume;
		fadeTo = targetVolume;
		fadeStart = Time.time;
		MasterAudio.fadeTime = fadeTime;
	}

	/// <summary>
	/// Only the event's name is recorded in FiredCustomEvents, and no receiver is told, unlike
	/// Master Audio, which passes the event on to the custom event receivers listening for it.
	/// </summary>
	public static void FireCustomEvent(string customEventName, Vector3 originPosition) { FiredCustomEvents.Add(customEventName); }

	static void Play(MusicSetting song)
	{
		CurrentSong = song;
		IsPlaylistPlaying = true;
		fadeFrom = fadeTo = 1f;
		fadeTime = 0f;
	}
}
