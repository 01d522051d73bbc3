/*
 * Turns a SpriteRenderer into a MeshRenderer and MeshFilter built from the sprite's own vertices,
 * triangles and UVs. It uses one shared optimization material and bakes the sprite tint into the
 * vertex colors. Sprite flips and negative scales become 180-degree rotations, so the transform
 * ends up with a positive scale that still looks mirrored.
 */
using UnityEngine;

public class ClothesOptimizator : AdvancedMonoBehaviour
{
    protected void Awake()
    {
        
    }

    protected void Optimize(SpriteRenderer r)
    {

        Transform newTexture1 = r.transform;

        Vector3 position = newTexture1.localPosition;
        Vector3 eulerAngles = newTexture1.localRotation.eulerAngles;
        Vector3 localScale = newTexture1.localScale;

        // Position is zeroed while the components are swapped and restored at the end together
        // with the adjusted rotation and scale.
        newTexture1.localPosition = Vector3.zero;

        if (r.flipX)
        {
            localScale.x = -localScale.x;
        }

        if (r.flipY)
        {
            localScale.y = -localScale.y;
        }

        // Example: scale x = -1 becomes 1 and rotation y gains 180, which mirrors the mesh the
        // same way. Y flips turn about x instead.
        if (localScale.x < 0f)
        {
            localScale.x = -localScale.x;
            eulerAngles.y += 180f;
        }

        if (localScale.y < 0f)
        {
            localScale.y = -localScale.y;
            eulerAngles.x += 180f;
        }

        if (localScale.z < 0f)
        {
            Debug.LogWarning("Sprite optimizer : " + r.name + " sprite z is negative");
        }

        // The tint is read before the renderer is destroyed and copied to every vertex later.
        var color = (Color32)r.color;

        var texture = r.sprite.texture;
        var trianglesUShort = r.sprite.triangles;
        // Sprite triangles are ushort, but Mesh.triangles takes int, so they are widened one by
        // one.
        int[] triangles = new int[trianglesUShort.Length];

        for (int i = 0; i < trianglesUShort.Length; i++)
        {
            triangles[i] = trianglesUShort[i];
        }

        Vector2[] verticesVector2 = r.sprite.vertices;

        Vector3[] vertices = new Vector3[verticesVector2.Length];

        for (int i = 0; i < verticesVector2.Length; i++)
        {
            vertices[i] = verticesVector2[i];
        }

        Vector2[] uv = r.sprite.uv;
        
        Material material = OptimizationManager.Instance.GetMaterial(OptimizedSpriteMaterialType.BodyAndSkirt_Material);

        var trans = r.transform;
        // The SpriteRenderer must go first, because a GameObject can hold only one Renderer, so
        // adding the MeshRenderer would otherwise fail.
        DestroyImmediate(r);

        var meshRenderer = trans.gameObject.AddComponent<MeshRenderer>();
        meshRenderer.sharedMaterial = material;
        meshRenderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
        meshRenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
        meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        meshRenderer.receiveShadows = false;
        meshRenderer.motionVectorGenerationMode = MotionVectorGenerationMode.ForceNoMotion;
        meshRenderer.allowOcclusionWhenDynamic = true;


        MeshFilter meshFilter = trans.gameObject.AddComponent<MeshFilter>();
        meshFilter.mesh = new Mesh();
        meshFilter.mesh.vertices = vertices;
        meshFilter.mesh.triangles = triangles;
        meshFilter.mesh.uv = uv;

        // Every vertex gets the same color, which reproduces a flat sprite tint.
        var colors32 = new Color32[vertices.Length];

        for (int i = 0; i < colors32.Length; i++)
        {
            colors32[i] = color;
        }

        meshFilter.mesh.colors32 = colors32;

        newTexture1.localPosition = position;
        newTexture1.localRotation = Quaternion.Euler(eulerAngles);
        newTexture1.localScale = localScale;
    }
}
