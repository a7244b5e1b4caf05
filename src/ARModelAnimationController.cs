/*
 * Drives the animations and sounds found under one model GameObject. OnInit caches the first
 * Animator in its children with its controller's clips, plus every AudioSource below it; the play,
 * stop, query and volume methods then work on those cached arrays, matching clips by clip name and
 * sounds by the AudioSource's GameObject name. OnRelease drops the references, after which every
 * method does nothing or returns -1 or false.
 */
using UnityEngine;

public class ARModelAnimationController
{
	private Animator animator;
	private AnimationClip[] animationClips;
	private AudioSource[] audioSources;

	public void OnInit(GameObject _object)
    {
		animator = _object.GetComponentInChildren<Animator>();
		if (animator != null)
		{
			var controller = animator.runtimeAnimatorController;
			if (controller != null) animationClips = controller.animationClips;
		}

		audioSources = _object.GetComponentsInChildren<AudioSource>();
	}

	public void AnimatorEnabled(bool enable){
		if (animator != null)
			animator.enabled = enable;
	}

	/// <summary>
	/// Returns the matched clip's length in seconds, or -1 when nothing matches; the clip name is
	/// passed to Animator.Play as the state name.
	/// </summary>
	public float DoPlayAnimation(string _name)
    {
		if (animationClips == null || animator == null) return -1;

		for (int i = 0; i < animationClips.Length; ++i)
        {
			if (animationClips[i].name.Equals(_name))
            {
				animator.enabled = true;
				animator.Play(_name);
				return animationClips[i].length;
			}
		}

		return -1f;
	}

	public float DoPlaySound(string _name){
		if (audioSources == null) return -1;
		// Every source is disabled first, so only the matched source is left enabled; only the
		// first source with a matching name is started.
		StopAudio ();
		for (int i = 0; i < audioSources.Length; ++i){
			if (audioSources [i].name.Equals (_name)) {
				audioSources [i].enabled = true;
				audioSources [i].Play ();
				// A matched source with no clip is still played but returns -1, the same as no
				// match.
				if (audioSources [i].clip == null)
					return -1;
				else {
					return audioSources [i].clip.length;
				}
			}
		}

		return -1;
	}

	public void OnRelease()
    {
		this.audioSources = null;
		this.animationClips = null;
		this.animator = null;
	}

	public void StopAnimation()
    {
		if (animator != null)
			animator.enabled = false;
	}

	/// <summary>
	/// Sources are disabled, not stopped; DoPlaySound re-enables the one it plays.
	/// </summary>
	public void StopAudio()
    {
		if (audioSources == null) return;
		for (int i = 0;i < audioSources.Length; i ++) {
			if (audioSources[i] != null)
				audioSources[i].enabled = false;
		}	
	}

	public bool HaveAnimation(string _name)
    {
		if (animator == null || animationClips == null) return false;

		for (int i = 0; i < animationClips.Length; ++i) 
        {
			if (animationClips [i].name.Equals (_name)) {
				return true;
			}
		}
		return false;
	}

	public void SetSoundVolume(float volume)
    {
		if (audioSources == null) return;
		// Only the upper bound is capped: 1.5 becomes 1, 0.4 stays 0.4, and negatives pass
		// through.
		volume = volume > 1 ? 1 : volume;
		for (int i = 0; i < audioSources.Length; ++i) {
			audioSources [i].volume = volume;
		}
	}

	public bool HaveSound(string _name)
    {
		if (audioSources == null) return false;
		for (int i = 0; i < audioSources.Length; ++i) 
        {
			if (audioSources [i].name.Equals (_name)) 
				return true;
		}

		return false;
	}
}
