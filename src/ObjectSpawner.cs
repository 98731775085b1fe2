/*
 * At start, with chance probability, spawns one random prefab from objects at this pose, then
 * destroys the spawner either way.
 */
using UnityEngine;

public class ObjectSpawner : MonoBehaviour
{
    public GameObject[] objects;
    public float probability = 1.0f;

    private void Start()
    {
        // Random.value lies between 0 and 1, so a probability of 0.25 spawns about one time in
        // four.
        if (Random.value < probability)
        {
            Instantiate(objects[Random.Range(0, objects.Length)], transform.position, transform.rotation);
        }

        Destroy(gameObject);
    }
}
