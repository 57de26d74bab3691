/*
 * Spawns reward particles that pop in at a source transform and fly to a target with LeanTween,
 * each showing the sprite of the given currency. Each particle is destroyed when it arrives, and
 * Dispose destroys any still alive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardView : MonoBehaviour
{
    [SerializeField]
    private GameObject particlePrefab;

    [SerializeField]
    private float randomPosRange;

    public float FlowDuration;
    
    public float ScaleDuration;

    [SerializeField]
    public LeanTweenType scaleType;

    public int PieceCount;

    [SerializeField]
    public LeanTweenType flowType;

    private List<GameObject> Particles = new List<GameObject>();

    public RewardView()
    {
    }

    public void SpawnParticle(Currency cur, Transform from, Transform to)
    {
        // Parented to from without keeping world position, then nudged to a random point within
        // randomPosRange of it.
        GameObject particle = UnityEngine.Object.Instantiate<GameObject>(this.particlePrefab, from, false);
        this.Particles.Add(particle);
        particle.transform.position = particle.transform.position + UnityEngine.Random.insideUnitSphere * this.randomPosRange;
        // Expects the prefab's third child to carry the Image for the currency icon.
        particle.transform.GetChild(2).GetComponent<Image>().sprite = Specialization.SpecByCurrency[cur].MarketItemSprite;
        particle.transform.localScale = Vector3.zero;
        LeanTween.scale(particle, Vector3.one, this.ScaleDuration).setEase(this.scaleType);
        LeanTween.move(particle, to, this.FlowDuration).setEase(this.flowType).setOnComplete(delegate
        {
            UnityEngine.Object.Destroy(particle);
            SoundController.Instance.OnRewardPieceFlow();
        });
    }

    public void Dispose()
    {
        for(int i = 0; i < Particles.Count; i++)
        {
            // The null check skips particles already destroyed on arrival.
            if(Particles[i] != null)
                UnityEngine.Object.Destroy(Particles[i]);
        }
    }
}
