/*
 * Keeps a fixed set of AudioSources made up front and hands them out, preferring the one used
 * longest ago. The sources are either each on a new child GameObject placed at the parent's
 * position, or all added to the parent itself.
 */
using UnityEngine;
using System.Collections.Generic;


public class AudioSourcePool 
{

	private LinkedList<AudioSource> audioSources;

	public AudioSourcePool(int _maxsounds, GameObject _parent, bool createAsSeparateGameObjects) 
	{
		this.audioSources = new LinkedList<AudioSource>();
		for (int iteration = 0; iteration < _maxsounds; iteration++) {
			GameObject parentAudioSource;
			if(createAsSeparateGameObjects)
			{
				parentAudioSource = new GameObject("AudioSource"+iteration);
				parentAudioSource.transform.position = _parent.transform.position;
				parentAudioSource.transform.parent = _parent.transform;
			}else{
				parentAudioSource = _parent;
			}
			AudioSource audio = (AudioSource)parentAudioSource.AddComponent(typeof(AudioSource));
			this.audioSources.AddLast(audio);
		}
	}
	
	public AudioSource getAudioSource() 
	{
		AudioSource desiredSound = null;

		// The choice falls back in order: first an idle source, then any non-looping one (which
		// gets cut off), then the head of the list.
		foreach(AudioSource soundIterator in audioSources)
		{
			if (!soundIterator.isPlaying) 
			{
				desiredSound = soundIterator;
				break;
			}			
		}

		if (desiredSound == null)
		{
			foreach(AudioSource soundIterator in audioSources)
			{
				if (!soundIterator.loop) 
				{
					desiredSound = soundIterator;
					break;
				}			
			}
		}
		
		if (desiredSound == null) {
			desiredSound = this.audioSources.First.Value;
		}
		
		// Moves the chosen source to the tail so later searches reach it last. With A, B, C all
		// busy and non-looping, A is returned and the list becomes B, C, A.
		this.audioSources.Remove(desiredSound);
		this.audioSources.AddLast(desiredSound);
		
		return desiredSound;
	}
	
	public void setVolume(float newVolume) 
	{
	}
	
	/// <summary>
	/// Drops clip references but keeps the sources and their GameObjects.
	/// </summary>
	public void FreeResources()
	{
		foreach(AudioSource auxAudioSource in audioSources)
		{
			auxAudioSource.clip = null;
		}
		
	}
	
}
