/*
 * Scales a particle effect as one unit: the transform gets a uniform scale and each ParticleSystem
 * beneath it a matching start size. Awake records each system's start size, and SetScale scales
 * from those recorded values, so on a base of 2, SetScale(3) gives 6 and a later SetScale(0.5)
 * gives 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleScale : MonoBehaviour {

    private Transform myTransform;

    public class ParticleInfo
    {
        public ParticleSystem particle;
        public float startSize;
    }
    private List<ParticleInfo> particleList = new List<ParticleInfo>();

    void Awake()
    {
        myTransform = transform;

        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in particles)
        {
            ParticleInfo info = new ParticleInfo();
            info.particle = particle;
            info.startSize = particle.startSize;
            particleList.Add(info);
        }
    }

    public void SetScale(float scale)
    {
        myTransform.localScale = new Vector3(scale, scale, scale);
        foreach(ParticleInfo info in particleList)
        {
            info.particle.startSize = info.startSize * scale;
        }
    }

    public static void SetParticleScale(Transform target,float scale)
    {
        target.localScale = new Vector3(scale, scale, scale);

        ParticleSystem[] particles = target.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in particles)
        {
            // Multiplies the current size, so repeated calls compound.
            particle.startSize *= scale;
        }
    }
}
