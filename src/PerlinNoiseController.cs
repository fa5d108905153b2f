/*
 * Animates this object's height from Perlin noise sampled at its X and Z position, with the sample
 * scrolling along X over time.
 */
using UnityEngine;

public class PerlinNoiseController : MonoBehaviour
{
    private float perlinNoise = 10;
    [SerializeField] private float amplitude = 10;
    [SerializeField] private float multiplier = 10;

    // Update is called once per frame
    void Update()
    {
        perlinNoise = Mathf.PerlinNoise((transform.position.x * multiplier +Time.time), (transform.position.z * multiplier));
        // The noise is roughly 0 to 1, so with amplitude 10 the Y scale stays about 1 to 11.
        transform.localScale = new Vector3(transform.localScale.x, perlinNoise * amplitude + 1, transform.localScale.z);
    }
}
