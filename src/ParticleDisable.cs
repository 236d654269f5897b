/*
 * Despawns this particle object through SmartPool once its main duration passes after each enable.
 */
using UnityEngine;

public class ParticleDisable : MonoBehaviour
{
  private ParticleSystem particle;

  private void Awake()
  {
    particle = GetComponent<ParticleSystem>();
  }

  private void OnEnable()
  {
    // Relies on Awake having set particle before this first runs.
    Invoke("DisableSelf", particle.main.duration);
  }

  private void DisableSelf()
  {
    SmartPool.Despawn(gameObject);
  }
}
