using UnityEngine;

/// <summary>
/// Particle effect shown in the UI.
/// </summary>
public class Particle2DUGUI : MonoBehaviour
{
    public void Play()
    {
        foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>())
            particle.Play();
    }
}
