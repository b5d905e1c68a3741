using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ReallySimpleParticleSpawner : MonoBehaviour
{
	public string poolName;
	public ParticleSystem prefab;
	public float spawnInterval = 1f;

	void Start()
	{
		StartCoroutine(ParticleSpawner());
	}

	// spawns a particle system from the pool at this object's position every spawnInterval seconds
	private IEnumerator ParticleSpawner()
	{
		while (true)
		{
			// poolName must name an existing pool; the first spawn happens at Start, before any
			// wait.
			PoolManager.Pools[poolName].Spawn(prefab, transform.position, transform.rotation);
			yield return new WaitForSeconds(spawnInterval);
		}
	}
}
