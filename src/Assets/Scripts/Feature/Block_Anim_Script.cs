/*
 * Plays a child Animation's "Take 001" clip on block moves, if a child Animation exists.
 */
using UnityEngine;

public class Block_Anim_Script : MonoBehaviour {

	Animation anim;

	void Awake () {
		anim = transform.GetComponentInChildren<Animation>();
        
    }

	public void onBlockMoved(){
		if (anim == null)return;
		anim.Play("Take 001");
	}
}
