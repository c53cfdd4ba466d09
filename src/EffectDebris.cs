/*
 * Each time the object is enabled, restarts its particle system from the beginning at a random
 * emission rate.
 */
using UnityEngine;

public class EffectDebris : MonoBehaviour
{
    ParticleSystem _particleSystem;

    void Awake()
    {
        _particleSystem = GetComponent<ParticleSystem>();
    }

    void OnEnable()
    {
        _particleSystem.time = 0f;
        _particleSystem.emissionRate = Random.Range(5f,30f);
        _particleSystem.Play();
    }
}
