/*
 * Runs waves of enemies, one per spawn point. Each spawned PlayerNavmesh reports its death through
 * CheckNextWave. When the deaths in a wave reach the spawn point count, the next wave spawns until
 * waveCount reaches waves. After that, the two portals and the orb manager are switched on and the
 * orb is loaded. Start spawns the first wave, so with 4 spawn points and waves set to 3, the
 * portals open after the twelfth death.
 */
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    [SerializeField] private GameObject orbManger;

    [SerializeField] private Transform Player;

    [SerializeField] private GameObject[] enemyPrefabs;

    [SerializeField] private GameObject Portal1;
    [SerializeField] private GameObject Portal2;

    [SerializeField] private Transform[] spawnPoints;

    [SerializeField] private GameObject deathEffect;
    [SerializeField] private GameObject deathEffect2;
    [SerializeField] private int waves;

    /// <summary>
    /// Counts deaths in the current wave. SpawnWave resets it to 0, and CheckNextWave compares it
    /// with spawnPoints.Length.
    /// </summary>
    [HideInInspector] public int deathCount;
    [HideInInspector] public int waveCount;

    private bool nextWaveAvailable = true;


    public void CheckNextWave()
    {
        deathCount += 1;
        // This holds only once every enemy of the wave has died, because each spawn point gets
        // exactly one enemy.
        if (deathCount >= spawnPoints.Length && waveCount < waves)
        {
            SpawnWave();

            
        }
        else if (deathCount >= spawnPoints.Length && waveCount >= waves)
        {
            Portal1.SetActive(true);
            Portal2.SetActive(true);
            orbManger.SetActive(true);
            orbManger.GetComponent<OrbManager>().LoadOrb();
        }
    }

    private void Start()
    {
        orbManger.SetActive(false);
        Portal1.SetActive(false);
        Portal2.SetActive(false);
        //instantiate enemies
        SpawnWave();
    }

    private void SpawnWave()
    {
        foreach (var spawnpoint in spawnPoints)
        {
            // With one prefab, every enemy uses index 0. Otherwise Random.Range(1,4) yields 1, 2
            // or 3, so about one spawn in three uses index 1.
            if(enemyPrefabs.Length == 1)
            {
                SpawnEnemyById(0, spawnpoint);
            }
            else if(UnityEngine.Random.Range(1,4) == 3)
            { SpawnEnemyById(1, spawnpoint); }
            else
            { SpawnEnemyById(0, spawnpoint); }
            
            deathCount = 0;
        }
        waveCount += 1;
    }


    private void SpawnEnemyById(int id, Transform pos)
    {
        // The enemy is parented to the spawn point and must carry a PlayerNavmesh. That component
        // gets the spawner and the player as its chase target.
        var em = Instantiate(enemyPrefabs[id], pos).GetComponent<PlayerNavmesh>();
        em.enemySpawner = this;
        em.movePositionTransform = Player;

        // The death effect is chosen by the prefab's name: "Enemy" gets deathEffect, and every
        // other prefab gets deathEffect2.
        if(enemyPrefabs[id].name == "Enemy")
        {
            em.deathEffect = deathEffect;
        }
        else
        {
            em.deathEffect = deathEffect2;
        }
    }
}
