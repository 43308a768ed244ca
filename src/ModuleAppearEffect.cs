/*
 * Plays a dissolve-in effect on every renderer under this object whenever it is enabled. Awake
 * caches each renderer's material instance along with its original shader and main texture, all
 * three lists sharing one index. OnEnable swaps recognised shaders for effect shaders and sets the
 * mask, the colour and a mix of 1. Update lowers the mix and, once it drops below 0.2, puts the
 * cached shaders and textures back.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModuleAppearEffect : MonoBehaviour
{

    public Material materialShaderOnAppear;
    public Material materialShaderOnAppearReflective;
    public Material materialShaderOnAppearTransparentReflective;
    public Texture2D alphaTextureMask;
    public Color disolveColor;

    private bool enableColorAnim;
    private List<Shader> originalShaders = new List<Shader>();
    private List<Material> materialsToChange = new List<Material>();
    private List<Texture> originalTextures = new List<Texture>();

    void Awake()
    {
        Renderer[] renderersToChange = GetComponentsInChildren<Renderer>();
        foreach (Renderer renderObject in renderersToChange)
        {
            // Reading Renderer.material gives each renderer its own material instance, so these
            // edits do not touch shared materials.
            originalShaders.Add(renderObject.material.shader);
            materialsToChange.Add(renderObject.material);
            originalTextures.Add(renderObject.material.mainTexture);
        }
    }
    void OnEnable()
    {
        enableColorAnim = true;

        foreach (Material mat in materialsToChange)
        {
            // A material whose shader matches none of the three names keeps its shader but still
            // receives the mask, mix and colour values.
            if (mat.shader.name == "Mobile/Unlit (Supports Lightmap)")
            {
                mat.shader = materialShaderOnAppear.shader;
            }
            else if (mat.shader.name == "Bravo/Transparent/Cubemap (unlit)")
            {
                mat.shader = materialShaderOnAppearTransparentReflective.shader;
                mat.mainTexture = null;
            }
            else if (mat.shader.name == "Bravo/Reflective (unlit)")
            {
                mat.shader = materialShaderOnAppearReflective.shader;
            }
            mat.SetTexture("_mask", alphaTextureMask);
            mat.SetFloat("_echoMix", 1f);
            mat.SetColor("_echoBurnColor", disolveColor);
        }
    }

    void Update()
    {
        if (enableColorAnim)
        {
            for (int i = 0; i < materialsToChange.Count; i++)
            {
                // The mix falls by 0.5 per second of scaled time toward -0.3. Going from 1 to
                // below 0.2 takes about 1.6 seconds.
                float f = Mathf.MoveTowards(materialsToChange[i].GetFloat("_echoMix"), -0.3f, Time.deltaTime * 0.5f);
                materialsToChange[i].SetFloat("_echoMix", f);
                if (materialsToChange[i].GetFloat("_echoMix") < 0.2f)
                {
                    materialsToChange[i].shader = originalShaders[i];
                    materialsToChange[i].mainTexture = originalTextures[i];
                    // Every material starts at 1 and steps by the same amount, so all of them
                    // cross 0.2 on the same frame. The loop still finishes that frame, restoring
                    // each one, before the cleared flag stops later updates.
                    enableColorAnim = false;
                }
            }

        }
    }
}
