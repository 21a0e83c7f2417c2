/// <summary>
/// Stores materials (and their default materials) affected by the Custom Lighting system
/// Materials on the same index are related to each other
/// </summary>
public class CustomLightingMaterial_Info
{
    public UnityEngine.Material[] CustomLightingMaterial;
    /// <summary>
    /// Cloaked counterpart of CustomLightingMaterial. Keep both arrays the same length so each
    /// index still pairs related materials.
    /// </summary>
    public UnityEngine.Material[] CustomCloakedLightingMaterial;
    public UnityEngine.Renderer Renderer;
    /// <summary>
    /// if this particular material is actually using the custom lighting material
    /// For example: Combat armor consoles are made to always use the default material, so this value would sometimes be set to false
    /// </summary>
    public bool[] UsingCustomLightingMaterial;
    /// <summary>
    /// if this particular material is actually using the Custom Glass material
    /// For example: Most window variants have both a glass material and a non-glass counterpart, and this value would be set to false when using non-glass
    /// </summary>
    public bool[] UsingGlassMaterial;

    public UnityEngine.Material[] MyCachedMaterials;
    /// <summary>
    /// One value per entry of MyCachedMaterials at the same index, so resize or reorder both arrays
    /// together.
    /// </summary>
    public float[] MyCachedMaterials_LastSetAmbientBoost;

}
