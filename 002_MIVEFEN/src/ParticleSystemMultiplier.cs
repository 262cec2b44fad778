/*
 * Scales every child particle system once at start: size and speed by multiplier, lifetime by the
 * midpoint of multiplier and 1, then restarts each.
 */
using UnityEngine;

public class ParticleSystemMultiplier : MonoBehaviour
{
    public float multiplier = 1.0f;

    // Use this for initialization
    void Start()
    {
        var systems = GetComponentsInChildren<ParticleSystem>();

        foreach (var system in systems)
        {
            system.startSize *= multiplier;
            system.startSpeed *= multiplier;
            // Lerp at 0.5 averages the two, so multiplier 3 doubles the lifetime.
            system.startLifetime *= Mathf.Lerp(multiplier, 1.0f, 0.5f);
            system.Clear();
            system.Play();
        }
    }

}
