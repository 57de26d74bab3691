/*
 * Plays this object's animation each time it is enabled, preferring a legacy Animation over an
 * Animator; an Animator plays the state named by input, or state hash 0 if input is empty.
 */
using System;
using UnityEngine;

public class OnEnablePlayer : MonoBehaviour
{
	private Animator animator;
	private Animation thisAnimation;
	public string input;
	private Action Play;

	void Awake ()
	{
        
		if (GetComponent<Animation>() != null)
		{
			thisAnimation = GetComponent<Animation>();
			Play = AnimationPlay;
		}
		else if (GetComponent<Animator>() != null)
		{
			animator = GetComponent<Animator>();
			Play = AnimatorPlay;
		}
	}

	void AnimatorPlay()
	{
        if (!string.IsNullOrEmpty(input))
		{
			animator.Play(input);
		}
		else
		{
			animator.Play(0);
		}
        
	}

	void AnimationPlay()
	{
		thisAnimation.Play();
	}
    
    void OnEnable()
    {
	    // A null input skips playback, while an empty string still plays.
	    if (input != null)
		{
            if (Play != null)
			{
				Play();
			}
		}
    }
}
