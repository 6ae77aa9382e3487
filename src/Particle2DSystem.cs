using UnityEngine;

/// <summary>
/// A particle effect that sorts with the sprites: Play shows it and starts the particle systems
/// under it.
/// </summary>
public class Particle2DSystem : MonoBehaviour
{
    public void Play()
    {
        gameObject.SetActive(true);
        foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
        {
            ps.Play();
        }
    }
}
