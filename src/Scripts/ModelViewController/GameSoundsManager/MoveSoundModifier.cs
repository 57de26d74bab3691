/*
 * Each frame eases the block-moved AudioSource back toward rest after SoundController.OnBlockMoved
 * raises its pitch and lowers its volume. It also drains the shared delta counter that throttles
 * move sounds.
 */
using UnityEngine;

public class MoveSoundModifier : MonoBehaviour
{
    private AudioSource BlockMovedSource;

    public static MoveSoundModifier instance;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        BlockMovedSource = SoundController.Instance.BlockMovedSource;
    }

    private void Update()
    {
        ModifyPopSounds();
    }

    private void ModifyPopSounds()
    {
        if (BlockMovedSource.pitch > 1)
        {
            BlockMovedSource.pitch -= Time.deltaTime;
        }

        if (BlockMovedSource.volume < 1)
        {
            BlockMovedSource.volume += Time.deltaTime;
        }

        // A pitch still above 1.1 after easing is replaced by a random value between 1 and 2.6, so
        // moves in quick succession sound varied.
        if (BlockMovedSource.pitch > 1.1)
        {
            BlockMovedSource.pitch = UnityEngine.Random.Range(1f, 2.6f);
        }

        if (BlockMovedSource.pitch < 1)
        {
            BlockMovedSource.pitch = 1;
        }

        if (SoundController.Instance.delta > 0)
        {
            // Delta falls at 12 per second, and one move adds 0.4, so a single move's share drains
            // in about 0.033 s.
            SoundController.Instance.delta -= Time.deltaTime * 12;
        }

        BlockMovedSource.volume = BlockMovedSource.volume + Time.deltaTime;
    }
}
