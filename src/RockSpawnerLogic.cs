/*
 * Keeps dropping temporary rocks at random spots inside the object's box collider. Each coroutine
 * run spawns one rock, waits a random 0 to 0.5 seconds and starts a fresh run, so rocks keep
 * appearing while the object stays active. Each rock gets a random size and is destroyed after
 * five seconds.
 */
using System.Collections;
using UnityEngine;

public class RockSpawnerLogic : MonoBehaviour
{
    [SerializeField] private GameObject m_rockPrefab;

    private BoxCollider m_boxCollider;

    private const float MAX_ROCK_SPAWN_TIME = 0.5f;
    private const float MIN_ROCK_SIZE = 1.5f;
    private const float MAX_ROCK_SIZE = 2.5f;
    private const float MAX_ROCK_LIFETIME = 5f;
    private const string SPAWN_ROCKS = "SpawnRocks";

    private void Start()
    {
        m_boxCollider = GetComponent<BoxCollider>();
        // Started by name, the same string the coroutine uses to restart itself.
        StartCoroutine(SPAWN_ROCKS);
    }

    private IEnumerator SpawnRocks()
    {
        var spawnTime = Random.Range(0f, MAX_ROCK_SPAWN_TIME);

        SpawnRock();

        yield return new WaitForSeconds(spawnTime);
        StartCoroutine(SPAWN_ROCKS);
    }

    private void SpawnRock()
    {
        // These are world-space bounds, so the area follows the collider's position and scale.
        var minXBounds = m_boxCollider.bounds.min.x;
        var maxXBounds = m_boxCollider.bounds.max.x;
        var minZBounds = m_boxCollider.bounds.min.z;
        var maxZBounds = m_boxCollider.bounds.max.z;

        var randomX = Random.Range(minXBounds, maxXBounds);
        var randomZ = Random.Range(minZBounds, maxZBounds);

        // Rocks spawn at the spawner's own height, not within the collider's vertical range.
        var destinationPosition = new Vector3(randomX, transform.position.y, randomZ);

        var rock = Instantiate(m_rockPrefab, destinationPosition, Quaternion.identity);

        // Uniform scale picked between 1.5 and 2.5.
        var rockSize = Random.Range(MIN_ROCK_SIZE, MAX_ROCK_SIZE);

        rock.transform.localScale = Vector3.one * rockSize;

        Destroy(rock, MAX_ROCK_LIFETIME);
    }
}
