/*
 * Applies an outfit from DataClothesManager to a character's skeleton. It places, rotates, scales
 * and swaps sprites on the body, cape, arm and leg parts, and toggles the renderers beneath them.
 * A breast sprite is set up as a UV-cropped texture on the body skin material. A skirt sprite is
 * turned into a per-outfit copy of a template mesh whose UVs are remapped into the sprite's
 * rectangle. It also maps between outfit names and indices.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ClothesManager : AdvancedMonoBehaviour
{
    /// <summary>
    /// Set and cleared through InstanceStart and InstanceStop in Awake and OnDestroy.
    /// </summary>
    public static ClothesManager Instance;

    [SerializeField]
    public DataClothesManager m_Clothes;
    [SerializeField]
    public List<GameObject> m_ClothesList = new List<GameObject>();

    [SerializeField]
    protected Texture2D m_WideBodyTexture;
    [SerializeField]
    protected Texture2D m_NarrowBodyTexture;

    /// <summary>
    /// Template skirt mesh; its UVs are the 0–1 coordinates that get remapped into each skirt
    /// sprite's rectangle.
    /// </summary>
    [SerializeField]
    protected Mesh m_InitialMesh;
    [SerializeField]
    protected Material m_InitialMaterial;

    private void Awake()
    {
        InstanceStart(ref Instance);
    }

    private void OnDestroy()
    {
        InstanceStop(ref Instance);
    }

    public void ApplyClothes(CharacterClothes c, int id)
    {
        // Any id past the end falls back to outfit 0.
        if (id >= m_Clothes.m_Clothes.Count)
        {
            id = 0;
        }

        var data = m_Clothes.m_Clothes[id];
        var useNarrowBody = data.m_UseNarrowBody;

        // All the work happens inside the Run callbacks on c for CharacterClothes, Character and
        // CharacterScelet, in that nesting order.
        c.Run<CharacterClothes>((clothes) =>
        {
            c.Run<Character>((character) =>
            {
                c.Run<CharacterScelet>((scelet) =>
                {
                    var isDwarf = character is CharacterDwarf;

                    var mirrorSprites = data.m_MirrorSprites;

                    // An empty path leaves the body sprite's parent unchanged; otherwise it is
                    // reparented under "Scaler/Model/" plus the path.
                    if (data.m_BodyParentPath != "")
                    {
                        scelet.m_BodySprite.SetParent(scelet.transform.Find("Scaler/Model/" + data.m_BodyParentPath));
                    }

                    SetTransform(scelet.m_BodySprite, data.m_BodyUpper, data.m_UpperBodySprite, false);

                    SetTransform(scelet.m_BodyCoat, data.m_Cape, data.m_CapeSprite, false);

                    // Renderer.material returns this renderer's own material instance, so the
                    // texture changes below do not touch the shared asset.
                    var material = scelet.m_BodySkin.GetComponent<Renderer>().material;

                    if (data.m_BreastSprite != null)
                    {
                        GetSpriteMinMaxUvs(data.m_BreastSprite, out Vector2 breastUvMin, out Vector2 breastUvMax);

                        var uvMin = breastUvMin;
                        var uvMax = breastUvMax;

                        // Offset is the sprite's UV minimum and tiling is its UV size, so the 0–1
                        // range of _MainTex samples only the sprite's area of its atlas.
                        SetupTexture(material, data.m_BreastSprite.texture, "_MainTex", uvMin, uvMax - uvMin);
                        // The body texture always uses the full texture range; m_UseNarrowBody
                        // picks which of the two textures is used.
                        SetupTexture(material, useNarrowBody ? m_NarrowBodyTexture : m_WideBodyTexture, "_BodyTexture", Vector2.zero, Vector2.one);

                        scelet.m_BodySkin.gameObject.SetActive(true);
                    }
                    else
                    {
                        scelet.m_BodySkin.gameObject.SetActive(false);
                    }

                    // Only the lower body receives the dwarf width adjustment.
                    SetTransform(scelet.m_BodySprite2, data.m_BodyLower, data.m_LowerBodySprite, false, null, isDwarf);

                    SetTransform(scelet.m_LegRightSprite1, data.m_LegRight1, data.m_Leg1Sprite, false, scelet.m_LegR1);
                    SetTransform(scelet.m_LegRightSprite2, data.m_LegRight2, data.m_Leg2Sprite, false, scelet.m_LegR2);
                    SetTransform(scelet.m_LegRightSprite3, data.m_LegRight3, data.m_Leg3Sprite, false, scelet.m_LegR3);
                    // Left limbs reuse the right limbs' sprites and set flipX from
                    // m_MirrorSprites; right limbs are never flipped.
                    SetTransform(scelet.m_LegLeftSprite1, data.m_LegLeft1, data.m_Leg1Sprite, mirrorSprites, scelet.m_LegL1);
                    SetTransform(scelet.m_LegLeftSprite2, data.m_LegLeft2, data.m_Leg2Sprite, mirrorSprites, scelet.m_LegL2);
                    SetTransform(scelet.m_LegLeftSprite3, data.m_LegLeft3, data.m_Leg3Sprite, mirrorSprites, scelet.m_LegL3);

                    SetTransform(scelet.m_ArmRightSprite1, data.m_ArmRight1, data.m_Arm1Sprite, false, scelet.m_ArmR1);
                    SetTransform(scelet.m_ArmRightSprite2, data.m_ArmRight2, data.m_Arm2Sprite, false, scelet.m_ArmR2);
                    // Hands use SetTransformHand, which moves the parent rather than the sprite
                    // itself and leaves flipX unchanged.
                    SetTransformHand(scelet.m_ArmRightSprite3, data.m_ArmRight3, data.m_Arm3Sprite, false, scelet.m_ArmRHand);
                    SetTransform(scelet.m_ArmLeftSprite1, data.m_ArmLeft1, data.m_Arm1Sprite, mirrorSprites, scelet.m_ArmL1);
                    SetTransform(scelet.m_ArmLeftSprite2, data.m_ArmLeft2, data.m_Arm2Sprite, mirrorSprites, scelet.m_ArmL2);
                    SetTransformHand(scelet.m_ArmLeftSprite3, data.m_ArmLeft3, data.m_Arm3Sprite, mirrorSprites, scelet.m_ArmLHand);

                    scelet.m_Skirt.gameObject.SetActive(data.m_SkirtSprite != null);

                    var meshRenderer = scelet.m_Skirt.GetComponent<SkinnedMeshRenderer>();
                    if (data.m_SkirtSprite != null)
                    {
                        // Copies of the template mesh and material are made, so the UV and texture
                        // edits apply to this outfit only.
                        var mesh = Instantiate(m_InitialMesh);
                        var currentMaterial = Instantiate(m_InitialMaterial);

                        clothes.SetSkirtMeshAndMaterial(mesh, currentMaterial);

                        var rect = data.m_SkirtSprite.textureRect;
                        var originalWidth = data.m_SkirtSprite.texture.width;
                        var originalHeight = data.m_SkirtSprite.texture.height;
                        // Example: a 256×256 rect at x 512, y 0 in a 1024×1024 texture gives min
                        // (0.5, 0) and size (0.25, 0.25).
                        var outMinX = rect.min.x / originalWidth;
                        var outMinY = rect.min.y / originalHeight;
                        var outSizeX = rect.width / originalWidth;
                        var outSizeY = rect.height / originalHeight;

                        var uv = mesh.uv;
                        var initialUv = m_InitialMesh.uv;

                        for (int i = 0; i < uv.Length; i++)
                        {
                            // Each template UV in 0–1 maps into the rect; template u = 1 becomes
                            // 0.5 + 0.25 = 0.75 in the example above.
                            uv[i].x = outMinX + outSizeX * initialUv[i].x;
                            uv[i].y = outMinY + outSizeY * initialUv[i].y;
                        }

                        mesh.uv = uv;
                        currentMaterial.mainTexture = data.m_SkirtSprite.texture;
                        meshRenderer.sharedMaterial = currentMaterial;
                        meshRenderer.sharedMesh = mesh;
                    }
                    else
                    {
                        // With no skirt sprite, the skirt object is already inactive and both the
                        // renderer and CharacterClothes drop their skirt mesh.
                        meshRenderer.sharedMesh = null;
                        clothes.SetSkirtMeshAndMaterial(null, null);
                    }
                }
                );
            }
            );
        }
        );
    }

    public string GetNameById(int id)
    {
        // Negative ids return an empty string.
        if (id >= 0)
        {
            return m_Clothes.m_Clothes[id].m_ClothesName;
        }

        return string.Empty;
    }

    public int GetIdByName(string name)
    {
        // Linear search that returns the first matching index, or int.MinValue when the name is
        // absent.
        for (int i = 0; i < m_Clothes.m_Clothes.Count; i++)
        {
            if (m_Clothes.m_Clothes[i].m_ClothesName == name)
            {
                return i;
            }
        }

        return int.MinValue;
    }

    public GameObject GetObjectByName(string cName)
    {
        // Searches the data asset's list, not this component's m_ClothesList, and returns null
        // when nothing matches.
        return m_Clothes.m_ClothesList.FirstOrDefault(x => x.name == cName);
    }

    protected void SetupTexture(Material material, Texture texture, string materialTextureName, Vector2 offset, Vector2 tiling)
    {
        material.SetTexture(materialTextureName, texture);
        material.SetTextureOffset(materialTextureName, offset);
        material.SetTextureScale(materialTextureName, tiling);
    }

    protected void GetSpriteMinMaxUvs(Sprite sprite, out Vector2 min, out Vector2 max)
    {
        // Example: rect min (256, 0) and max (512, 256) in a 1024×512 texture give min (0.25, 0)
        // and max (0.5, 0.5).
        var rect = sprite.textureRect;
        min = rect.min;
        max = rect.max;

        float originalWidth = sprite.texture.width;
        float originalHeight = sprite.texture.height;

        min.x /= originalWidth;
        min.y /= originalHeight;
        max.x /= originalWidth;
        max.y /= originalHeight;
    }

    /// <summary>
    /// Unlike SetTransform, the position goes to the destination's parent, flipX is not set, and
    /// the back renderer is toggled even when the destination is null.
    /// </summary>
    protected void SetTransformHand(Transform destination, TransformStruct prm, Sprite source, bool mirrorSprite, Transform backTransform = null)
    {
        if (prm != null)
        {
            if (destination != null)
            {
                destination.gameObject.SetActive(source != null);

                var renderer = destination.GetComponent<SpriteRenderer>();
                renderer.sprite = source;

                destination.parent.localPosition = prm.m_Position;
                destination.localEulerAngles = prm.m_Rotation;

                destination.localScale = prm.m_Scale;
            }

            if (backTransform != null)
            {
                var renderer = backTransform.GetComponent<SpriteRenderer>();

                if (renderer != null)
                {
                    renderer.enabled = !prm.m_HideUnder;
                }
            }
        }
    }

    protected void SetTransform(Transform destination, TransformStruct prm, Sprite source, bool mirrorSprite, Transform backTransform = null, bool isDwarf = false)
    {
        // A null prm skips the part entirely, leaving its previous sprite and transform in place.
        if (prm != null)
        {
            if (destination != null)
            {
                // A null sprite hides the part while its transform is still updated.
                destination.gameObject.SetActive(source != null);

                var renderer = destination.GetComponent<SpriteRenderer>();
                renderer.sprite = source;
                renderer.flipX = mirrorSprite;

                destination.localPosition = prm.m_Position;
                destination.localEulerAngles = prm.m_Rotation;

                if(isDwarf)
                {
                    // Dwarves get the x scale multiplied by 1.23; y and z are unchanged.
                    destination.localScale = new Vector3(prm.m_Scale.x * 1.23f, prm.m_Scale.y, prm.m_Scale.z);
                }
                else
                {
                    destination.localScale = prm.m_Scale;
                }

                // When m_HideUnder is set, the renderer of the body part underneath is turned off.
                if (backTransform != null)
                {
                    var backRenderer = backTransform.GetComponent<SpriteRenderer>();

                    if (backRenderer != null)
                    {
                        backRenderer.enabled = !prm.m_HideUnder;
                    }
                }
            }
        }
    }
}
