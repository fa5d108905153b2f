/*
 * An enemy that chases its target with a NavMeshAgent and loses hit points to projectiles. At zero
 * hit points it spawns its death effect, reports to the spawner and destroys itself.
 */
using UnityEngine;
using UnityEngine.AI;

public class PlayerNavmesh : MonoBehaviour
{
    /// <summary>
    /// EnemySpawner assigns this, enemySpawner and deathEffect right after instantiating the enemy.
    /// </summary>
    public Transform movePositionTransform;
    public EnemySpawner enemySpawner;
    public GameObject deathEffect;

    private NavMeshAgent navMeshAgent;
    [SerializeField] private int hitPoints;

    private void Awake()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
    }

    private void Update()
    {
        // The destination is refreshed every frame, so the agent follows a moving target.
        navMeshAgent.destination = movePositionTransform.position;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Dead and waiting for Destroy: its death is counted once.
        if (hitPoints <= 0) { return; }
        // An arrow deals 1 hit and a bullet deals 2, and the projectile is removed.
        if (other.tag == "Arrow")
        {
            hitPoints -= 1;
            if (hitPoints <= 0)
            {
                Instantiate(deathEffect, transform.position, Quaternion.identity);
                // The spawner counts one death per call, and this count decides when the next wave
                // starts.
                enemySpawner.CheckNextWave();
                Destroy(gameObject);
            }
            Destroy(other.gameObject);
        }
        if (other.tag == "Bullet")
        {
            // With 3 hit points, a bullet leaves 1, and a following arrow brings it to 0 and kills
            // the enemy.
            hitPoints -= 2;
            if (hitPoints <= 0)
            {
                Instantiate(deathEffect, transform.position, Quaternion.identity);
                enemySpawner.CheckNextWave();
                Destroy(gameObject);
            }
            Destroy(other.gameObject);
        }
    }
}
