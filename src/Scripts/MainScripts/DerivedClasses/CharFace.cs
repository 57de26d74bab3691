/*
 * Holds the face Animator and plays the smile or sad entry clip; the last instance to wake becomes
 * Instance.
 */
using UnityEngine;

public class CharFace : MonoBehaviour
{
    public static CharFace Instance;
    public Animator Anim;

    private void Awake()
    {
        Instance = this;
    }

    public void SetHappy()
    {
        Anim.Play("SmileEnter");
    }
    
    public void SetSad()
    {
        Anim.Play("SadEnter");
    }
}
