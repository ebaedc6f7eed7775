using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Flies gold or gem icons from a shop card to the top-bar icon. A batch of total is split into
/// instances of valuePerInstance (the last one takes the remainder), spawned spawnRate seconds
/// apart; each calls back with its value when it lands.
/// </summary>
public class C_CurrencyParticle : C_GameController
{
    [SerializeField]
    private GameObject goldParticlePrefab;
    [SerializeField]
    private GameObject gemParticlePrefab;
    [SerializeField]
    private float flyTime = 0.5f;

    public override IEnumerator InitializeController()
    {
        yield break;
    }

    public override IEnumerator PostInitSetting()
    {
        yield break;
    }

    public void CreateBatchCPGold(Vector3 from, Vector3 to, int total, int valuePerInstance, float spawnRate, Action<int> onArrive)
    {
        StartCoroutine(CreateBatch(goldParticlePrefab, from, to, total, valuePerInstance, spawnRate, onArrive));
    }

    public void CreateBatchCPGem(Vector3 from, Vector3 to, int total, int valuePerInstance, float spawnRate, Action<int> onArrive)
    {
        StartCoroutine(CreateBatch(gemParticlePrefab, from, to, total, valuePerInstance, spawnRate, onArrive));
    }

    private IEnumerator CreateBatch(GameObject particlePrefab, Vector3 from, Vector3 to, int total, int valuePerInstance, float spawnRate, Action<int> onArrive)
    {
        int remaining = total;
        while (remaining > 0)
        {
            // A value per instance of 0 or less sends the whole rest as one instance.
            int value = valuePerInstance > 0 ? Mathf.Min(valuePerInstance, remaining) : remaining;
            remaining -= value;

            GameObject particle = Instantiate(particlePrefab, from, Quaternion.identity, transform);
            LeanTween.move(particle, to, flyTime).setOnComplete(() =>
            {
                Destroy(particle);
                if (onArrive != null)
                {
                    onArrive(value);
                }
            });

            yield return new WaitForSeconds(spawnRate);
        }
    }
}
