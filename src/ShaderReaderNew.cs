/*
 * Copies the shader values stored for a numbered color entry in ShaderDataNewManager onto this
 * object's renderer material, and can read the material's current values back out as a
 * ShaderParametersNew. Awake applies the entry for colorIndex. SetColorIndex changes the index and
 * applies it on request. materialColorIndex remembers the last applied index.
 */
using System;
using UnityEngine;


public class ShaderReaderNew : MonoBehaviour {

    public int colorIndex = 1;

    /// <summary>
    /// A value of -1 means no entry has been applied yet.
    /// </summary>
    private int materialColorIndex = - 1;


    void Awake()
    {
        LoadParameters();
    }

    public void SetColorIndex(int index,bool isLoadFromFile){
        colorIndex = index;
        // When false, only the index changes and the material keeps its old values until
        // LoadParameters runs.
        if (isLoadFromFile)
        {
            LoadParameters();
        }
    }

    public ShaderParametersNew GetParameters()
    {
        Material material = this.GetComponent<Renderer>().material;
        if (material == null)
        {
            Debug.LogError("shader reader material is null!");
            return null;
        }
        // index comes from colorIndex, which may not match the values on the material if the index
        // changed without a load.
        return new ShaderParametersNew
        {
            index = colorIndex,
            mainColor = material.GetColor("_Color"),
            specColor = material.GetColor("_SpecColor"),
            specOffset = material.GetVector("_SpecOffset"),
            specRange = material.GetFloat("_SpecRange"),
            shininess = material.GetFloat("_Shininess"),
            reflAmount = material.GetFloat("_ReflAmount"),
            rimPower = material.GetFloat("_RimPower"),
            shlightingScale = material.GetFloat("_SHLightingScale")
        };
    }

    public void SetLightScale(float scale)
    {
        Material material = this.GetComponent<Renderer>().material;
        // This is not tracked by materialColorIndex, so reloading the same index will not restore
        // the stored scale.
        material.SetFloat("_SHLightingScale", scale);
    }


    public void LoadParameters()
    {
        if(materialColorIndex == colorIndex){
            return;
        }
        Material material = this.GetComponent<Renderer>().material;
        if (material == null)
        {
            Debug.LogError("shader reader material is null!");
            return;
        }

        ShaderParametersNew parameters = ShaderDataNewManager.Instance.GetShaderParameter(colorIndex);
        if (parameters == null)
        {
            Debug.LogError(" shader color Index is not found!: " + colorIndex);
            return;
        }
        // Set only after a successful lookup, so a failed one is retried on the next call.
        materialColorIndex = colorIndex;
        material.SetColor("_Color", parameters.mainColor);
        material.SetColor("_SpecColor", parameters.specColor);
        material.SetVector("_SpecOffset", parameters.specOffset);
        material.SetFloat("_SpecRange", parameters.specRange);
        material.SetFloat("_Shininess", parameters.shininess);
        material.SetFloat("_ReflAmount", parameters.reflAmount);
        material.SetFloat("_RimPower", parameters.rimPower);
        material.SetFloat("_SHLightingScale", parameters.shlightingScale);
    }

}
