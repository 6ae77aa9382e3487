// A particle effect that sorts with the sprites: Play shows it and starts the particle systems under it.
using UnityEngine;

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
