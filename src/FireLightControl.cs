/*
 * Flickers a light by sampling Perlin noise along time at a random row picked in Start, mapping
 * the result between minIntensity and maxIntensity.
 */
using UnityEngine;

public class FireLightControl : MonoBehaviour
{
    [Range(0, 8)]
    public float minIntensity = 1.5f;
    [Range(0, 8)]
    public float maxIntensity = 2.5f;

    private Light fireLight;
    private float randomValue;
    void Start()
    {
        fireLight = GetComponent<Light>();
        randomValue = Random.Range(0.0f, 65000.0f);
    }

    void Update()
    {
        float noise = Mathf.PerlinNoise(randomValue, Time.time);
        fireLight.intensity = Mathf.Lerp(minIntensity, maxIntensity, noise);
    }
}
