using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Flies a particle from a cleared tile to a hero or to the energy counter, then calls back, so
/// the bullets and energy of a match arrive when the particle does.
/// </summary>
public class C_TileParticle : C_GameController
{
    private Transform _container;

    public GameObject particlePrefab;
    public float travelTime;

    public override IEnumerator InitializeController()
    {
        yield break;
    }

    public override IEnumerator PostInitSetting()
    {
        yield break;
    }

    public void Initialize(Transform container)
    {
        _container = container;
    }

    /// <summary>
    /// The callback is skipped when the hero is gone before the particle arrives.
    /// </summary>
    public void SpawnTileParticleToUnit(ColorType color, Vector3 from, Vector3 to, S_Unit unit, int count, bool fromYellow, Action<S_Unit, int, bool> onReached)
    {
        StartCoroutine(ParticleRoutine(color, from, to, () =>
        {
            if (unit != null && onReached != null)
            {
                onReached(unit, count, fromYellow);
            }
        }));
    }

    public void SpawnTileParticleToEnergy(ColorType color, Vector3 from, Vector3 to, int count, Action<int> onReached)
    {
        StartCoroutine(ParticleRoutine(color, from, to, () =>
        {
            if (onReached != null)
            {
                onReached(count);
            }
        }));
    }

    private IEnumerator ParticleRoutine(ColorType color, Vector3 from, Vector3 to, Action onArrived)
    {
        GameObject particle = null;
        if (particlePrefab != null)
        {
            particle = Instantiate(particlePrefab, from, Quaternion.identity);
            particle.name = particlePrefab.name + "_" + color;
            particle.transform.SetParent(_container, true);
        }

        for (float t = 0; t < travelTime; t += Time.deltaTime)
        {
            if (particle != null)
            {
                particle.transform.position = Vector3.Lerp(from, to, t / travelTime);
            }
            yield return null;
        }

        if (particle != null)
        {
            Destroy(particle);
        }

        onArrived();
    }
}
