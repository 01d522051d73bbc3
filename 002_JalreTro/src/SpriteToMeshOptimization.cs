/*
 * Replaces a sprite's SpriteRenderer with a MeshRenderer and MeshFilter built from the sprite's
 * packed geometry, either on the same object or on a new child named "MeshObject". Optimize zeroes
 * the sprite's local position while it works, copies the sprite's triangles, vertices and UVs,
 * bakes the renderer tint into per-vertex colors and takes a shared material from
 * OptimizationManager by type. It then writes back the position, the positive scale and a rotation
 * that has absorbed any flip or negative scale. m_MeshFilter and m_MeshRenderer are overwritten on
 * each call, so they hold the last mesh built. RemoveMeshObject deletes the children that the
 * child-object path creates.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteToMeshOptimization : InteractableObject
{
    protected MeshFilter m_MeshFilter;
    protected MeshRenderer m_MeshRenderer;

    /// <summary>
    /// Returns without building anything when the transform has no SpriteRenderer, when it has no
    /// sprite, or when the sprite is not packed.
    /// </summary>
    public void Optimize(Transform t, bool useSameGameObject, OptimizedSpriteMaterialType type = OptimizedSpriteMaterialType.DefaultSprite_Material)
    {
        Debug.Log("sprite to mesh");
        SpriteRenderer r = t.GetComponent<SpriteRenderer>();
        if (r == null)
        {
            Debug.Log(t.name);
            return;
        }
        if (r.sprite != null)
        {
            if (r.sprite.packed == false)
            {
                Debug.LogWarning("Sprite not packed " + t.gameObject.name, r.gameObject);
                return;
            }

            Transform parent = r.transform;
            Vector3 localPosition = parent.localPosition;
            Vector3 localRotation = parent.localRotation.eulerAngles;
            Vector3 localScale = parent.localScale;
            parent.localPosition = Vector3.zero;

            // Flip flags are folded into the sign of the scale first, so flipping and negative
            // scale are handled by the same two branches below.
            if (r.flipX) localScale.x = -localScale.x;
            if (r.flipY) localScale.y = -localScale.y;

            // A negative axis becomes a positive scale plus a 180 degree turn about the other
            // axis. For example, flipX with scale.x = 1 gives scale.x = 1 and rotation.y + 180,
            // which still mirrors the mesh along x.
            if (localScale.x < 0)
            {
                localScale.x = -localScale.x;
                localRotation.y += 180f;
            }
            if (localScale.y < 0)
            {
                localScale.y = -localScale.y;
                localRotation.x += 180f;
            }

            if (localScale.z < 0) Debug.LogWarning("Sprite optimizer : " + r.name + " sprite z is negative");

            Color32 color = r.color;

            Texture2D spriteTexture = r.sprite.texture;
            ushort[] triangles = r.sprite.triangles;

            // Sprite triangles are ushort, but Mesh.triangles needs int, so the indices are
            // widened one by one.
            int[] sharedTriangles = new int[triangles.Length];

            for (int i = 0; i < triangles.Length; i++)
            {
                sharedTriangles[i] = triangles[i];
            }

            Vector2[] sharedVertices = r.sprite.vertices;
            // Sprite vertices are Vector2; each is copied into a Vector3 with z = 0.
            Vector3[] sharedVertices2 = new Vector3[sharedVertices.Length];
            for (int i = 0; i < sharedVertices.Length; i++)
            {
                sharedVertices2[i] = sharedVertices[i];
            }

            Vector2[] sharedUVs = r.sprite.uv;

            Material sharedMaterial = OptimizationManager.Instance.GetMaterial(type);

            Transform meshobject;

            if (useSameGameObject == true)
            {
                // On this path the SpriteRenderer is destroyed at once and the mesh components go
                // onto the sprite's own object.
                GameObject.DestroyImmediate(r);
                meshobject = t;
            }
            else
            {
                // On this path the sprite is only hidden. The child gets an identity local
                // transform, so the mesh follows the sprite's transform exactly.
                r.enabled = false;
                // our MeshObject
                meshobject = (new GameObject()
                {
                    layer = r.gameObject.layer,
                    transform =
				{
					parent = r.transform,
					localPosition = Vector3.zero,
					localEulerAngles = Vector3.zero,
					localScale = Vector3.one
				},
                    name = "MeshObject"
                }).transform;
            }

            m_MeshRenderer = meshobject.gameObject.AddComponent<MeshRenderer>();
            m_MeshRenderer.sharedMaterial = sharedMaterial;
            m_MeshRenderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
            m_MeshRenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
            m_MeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            m_MeshRenderer.receiveShadows = false;
            m_MeshRenderer.motionVectorGenerationMode = MotionVectorGenerationMode.ForceNoMotion;
            m_MeshRenderer.allowOcclusionWhenDynamic = true;

            m_MeshFilter = meshobject.gameObject.AddComponent<MeshFilter>();
            Mesh mesh = new Mesh();
            m_MeshFilter.mesh = mesh;
            m_MeshFilter.mesh.vertices = sharedVertices2;
            m_MeshFilter.mesh.triangles = sharedTriangles;
            m_MeshFilter.mesh.uv = sharedUVs;
            // Every vertex gets the same tint. For example, a 4-vertex sprite gets four copies of
            // r.color.
            Color32[] colors32 = new Color32[sharedVertices2.Length];
            for (int i = 0; i < colors32.Length; i++)
            {
                colors32[i] = color;
            }
            m_MeshFilter.mesh.colors32 = colors32;

            // The original position is restored here, after the mesh is built, together with the
            // adjusted rotation and scale.
            parent.localPosition = localPosition;
            var quaternion = new Quaternion();
            quaternion.eulerAngles = localRotation;
            parent.localRotation = quaternion;
            parent.localScale = localScale;
        }
    }

    /// <summary>
    /// Destroys every direct child named "MeshObject", matching the name Optimize gives the child
    /// it creates.
    /// </summary>
    protected void RemoveMeshObject(SpriteRenderer r)
    {
        foreach (var child in r.transform.GetChildTransforms())
        {
            if (child.name == "MeshObject")
            {
                GameObjectHelper.SafeDestroyObject(child.gameObject);
            }
        }
    }
}
