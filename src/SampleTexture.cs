using UnityEngine;

/// <summary>
/// One texture sample of the scene: the maps and values that the controller puts onto the material
/// when this sample is chosen as the main, top or bottom texture. Its name is what the labels show.
/// </summary>
public class SampleTexture : MonoBehaviour
{
    public Color diffuseColor = Color.white;
    public Texture diffuse;
    // Used instead of diffuse by materials whose name contains "legacy", where set.
    public Texture diffuseLegacy;

    public float metallic;
    public float smoothness;
    public Texture metallicGloss;

    public Color specularColor;
    public float shininess;
    public Texture specularSmoothness;

    public Texture bumpMap;
    public float bumpStrength = 1f;

    public Texture occlusionMap;
    public float occlusionStrength = 1f;

    public Texture heightMap;
    public float heightStrength = 1f;

    public float rimStrength = 1f;
    public float rimPower;
    public Color rimColor;

    public Texture emissionMap;
    public Color emissionColor = Color.black;
    public float emissionScale = 1f;
}
