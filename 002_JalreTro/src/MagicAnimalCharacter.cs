/*
 * Builds a magic animal from saved data. ApplyHeadMagic first destroys what the last application
 * created, then copies the chosen head's parts from its prefab onto the animal head and grows the
 * chosen add-ons. It then tints body and add-ons by colour index and, in play mode, merges body
 * meshes into one. Every created transform is kept in m_Ct so that Clear can remove it. ApplyState
 * runs the whole cycle, while ResetState only clears. Body, shadow and light each share one
 * material copy, which OnDestroy frees.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MagicAnimalCharacter : CharacterBase
{
	[SerializeField] protected Transform m_HeadTransform;
	[SerializeField] protected Transform m_AnimalHeadCenterTransform;

	/// <summary>
	/// Each group of renderers ends up sharing one material, so a single colour change tints the
	/// whole group.
	/// </summary>
	[SerializeField] protected MeshRenderer[] m_BodyRenderers;
	[SerializeField] protected MeshRenderer[] m_ShadowRenderers;
	[SerializeField] protected MeshRenderer[] m_LightingRenderers;

	/// <summary>
	/// Roots whose readable child meshes are merged into m_OptimizeMeshFilter; after merging, those
	/// children lose their own filter and renderer.
	/// </summary>
	[SerializeField] protected Transform[] m_OptimizeMerge;
	[SerializeField] protected MeshFilter m_OptimizeMeshFilter;
    /// <summary>
    /// When true, meshes under m_OptimizeMergeMoving are merged as well.
    /// </summary>
    [SerializeField] protected bool m_OptimizeMeshFilterFlag;
	[SerializeField] protected Transform[] m_OptimizeMergeMoving;

	protected Material m_BodyMaterial;
	protected Material m_ShadowMaterial;
	protected Material m_LightMaterial;

	/// <summary>
	/// Every transform created by ApplyHeadMagic and SetSprout; Clear destroys them.
	/// </summary>
	protected List<Transform> m_Ct = new List<Transform>();

    protected MagicAnimalMicroSaveData m_Data;

    protected override void Awake()
    {
        Run<CharacterSound>((CharacterSound s) => s.SetPitch(1.85f));
    }

	public override StateMicroSaveData GetState()
	{
        return m_Data;
	}
	
	public override void ApplyState(StateMicroSaveData data)
	{
        // The cast throws unless the data is a MagicAnimalMicroSaveData.
        m_Data = (MagicAnimalMicroSaveData)data;
		ApplyHeadMagic(m_Data);
	}

	protected void SetSprout(SproutType t, int index)
	{
		// A negative index means no add-on of this type. Each child sprout of the requested type
		// creates one, and the result is tracked for Clear.
		if (index >= 0)
		{
			RunChilds<MagicAnimalSprout>((MagicAnimalSprout s) =>
			                             {
				if (s.GetSproutType() == t)
				{
					Transform ts = s.CreateSprout(index);
					if (ts != null)
					{
						m_Ct.Add(ts);
					}
				}
			});
		}
	}

	protected void Clear()
	{
		foreach (var t in m_Ct)
		{
			// DestroyImmediate removes the copies at once, so the fresh copies made next in
			// ApplyHeadMagic never exist alongside the old ones.
			DestroyImmediate(t.gameObject);
		}
		m_Ct.Clear();

		// Detaches eyes, parameters and mouth animation, which point into the destroyed head
		// copies.
		AdvancedMonoBehaviour.StaticRun<CharacterEyes>(transform, e => e.SetEyes(null));
		AdvancedMonoBehaviour.StaticRun<CharacterBase>(transform, e => e.SetParameters(null));
		AdvancedMonoBehaviour.StaticRun<CharacterEmotions>(transform, e => e.SetAnimation(null));
	}
	
	public void ApplyHeadMagic(MagicAnimalMicroSaveData d)
	{
        m_Data = d;
		Clear();

        //Attach custom head if available.
        GameObject headObj = (GameObject)Resources.Load("CharactersHeads/" + d.HeadName);
        CharacterHead head = headObj.GetComponent<CharacterHead>();
        // The x scale of the prefab's HeadCenterTopMark sets the scale for every copied part.
        float fScale = head.transform.Find("HeadCenterTopMark").localScale.x;
        Transform centerMark = head.CopyTransforms(m_HeadTransform, "HeadCenterTopMark", Vector3.zero, fScale);
        // Offset that moves the copied parts so the head's centre mark lands on the animal's head
        // centre. For example, an animal centre at (2, 3) and a copied mark at (1.5, 3.5) give an
        // offset of (0.5, -0.5). The mark itself is copied with a zero offset, so only the later
        // copies are shifted.
        Vector2 centMark = (Vector2)(m_AnimalHeadCenterTransform.position - centerMark.position);
        m_Ct.Add(centerMark);
        m_Ct.Add(head.CopyTransforms(m_HeadTransform, "AnimalHead", (Vector3)centMark, fScale));
        Transform faceTrigger = head.CopyTransforms(m_HeadTransform, "FaceTrigger", (Vector3)centMark, fScale);
        // Face triggers under the copy get a scale multiplier of 1.3.
        AdvancedMonoBehaviour.StaticRunChilds<CharacterFaceTrigger>(faceTrigger, (CharacterFaceTrigger f) => f.SetMulScale(1.3f));
        m_Ct.Add(faceTrigger);
        m_Ct.Add(head.CopyTransforms(m_HeadTransform, "EyesMarkers", (Vector3)centMark, fScale));
        Transform eyes = head.CopyTransforms(m_HeadTransform, "Eyes", (Vector3)centMark, fScale);
        AdvancedMonoBehaviour.StaticRun<CharacterEyes>(transform, e => e.SetEyes(eyes));
        m_Ct.Add(eyes);
        // From here on, Parameters on this character returns the head's data.
        AdvancedMonoBehaviour.StaticRun<CharacterBase>(transform, e => e.SetParameters(head.Parameters()));
        Transform mouth = head.CopyTransforms(m_HeadTransform, "Mouth", (Vector3)centMark, fScale);
        AdvancedMonoBehaviour.StaticRun<CharacterEmotions>(transform, e =>
                                                            {
			Animation anim = null;
			// If the mouth holds several Animation components, the last one visited is used.
			AdvancedMonoBehaviour.StaticRunChilds<Animation>(mouth, (Animation an) => anim = an);
			e.SetAnimation(anim);
		});
        m_Ct.Add(mouth);

		SetSprout(SproutType.Back, d.Wing);
		SetSprout(SproutType.Head, d.Head);
		SetSprout(SproutType.Tail, d.Tail);
		SetSprout(SproutType.Ear, d.Ear);

 		// All body and sprout colours come from the manager through the single colour index.
 		SetBodyColors(MagicAnimalManager.Instance.GetBodyColor(d.Color),
			             MagicAnimalManager.Instance.GetBodyShadowColor(d.Color),
			             MagicAnimalManager.Instance.GetBodyLightColor(d.Color));

		SetSproutColors(MagicAnimalManager.Instance.GetSproutColor(d.Color),
			           MagicAnimalManager.Instance.GetSproutLightColor(d.Color));

		// Merging destroys the source filters and renderers, so outside play mode the parts stay
		// separate.
		if (Application.isPlaying)
			Optimize();
	}

	protected void Optimize()
	{
		// Merges readable meshes into one. Vertices are moved into the target filter's space,
		// triangle indices are shifted by the running vertex offset and vertex colours are
		// multiplied by the material colour. The source filters and renderers are then destroyed.
		List<MeshFilter> filters = new List<MeshFilter>();

        //Only render body.
        foreach (Transform root in m_OptimizeMerge)
		{
			AdvancedMonoBehaviour.StaticRunChilds<MeshFilter>(root, (MeshFilter r) => 
			      {
				Mesh m = r.sharedMesh;
				if (m != null && m.isReadable == true)
				filters.Add(r);
			});
		}

		if (m_OptimizeMeshFilterFlag == true)
		{
		    foreach (Transform root in m_OptimizeMergeMoving)
		    {
		    	AdvancedMonoBehaviour.StaticRunChilds<MeshFilter>(root, (MeshFilter r) => 
		    	{
		    	    Mesh m = r.sharedMesh;
		    	    if (m != null && m.isReadable == true)
		    	    {
		    	    	filters.Add(r);
		    	    }
		    	});
		    }
		}

		// Sorted by descending z, so parts with higher z come first in the merged triangle list.
		filters.Sort((MeshFilter x, MeshFilter y) => y.transform.position.z.CompareTo(x.transform.position.z));

		List<Vector3> v = new List<Vector3>();
		List<int> t = new List<int>();
		List<Color32> c = new List<Color32>();

		foreach (var f in filters)
		{
			MeshRenderer r = f.GetComponent<MeshRenderer>();
			var mesh = f.sharedMesh;

			if (mesh.isReadable == true)
			{
				Vector3[] verts = mesh.vertices;
                Color32[] cols = mesh.colors32;
				int[] tris = mesh.triangles;

				//Apply triangles.
				int triIndex = t.Count;
				t.AddRange(tris);

				int vOffset = v.Count;
				for (int i = 0; i < tris.Length; i++)
				{
					// Indices are shifted by the vertex count so far; if earlier meshes hold 4
					// vertices, index 0 of this mesh becomes 4.
					t[triIndex + i] = t[triIndex + i] + vOffset;
				}

                try
                {
                    // Any exception while reading the material colour is swallowed, and this
                    // mesh's colours are added unscaled.
                    Color col = r.sharedMaterial.color;
                    for (int i = 0; i < cols.Length; i++)
                    {
                        Color ol = cols[i];
                        ol.r = ol.r * col.r;
                        ol.g = ol.g * col.g;
                        ol.b = ol.b * col.b;
                        ol.a = ol.a * col.a;
                        cols[i] = ol;
                    }
                }
                catch (Exception)
                {
                }

				c.AddRange(cols);

				//Move vertices and apply them.
				triIndex = v.Count;
				v.AddRange(verts);
				
				for (int i = 0; i < verts.Length; i++)
				{
					Vector3 ol = v[triIndex + i];
					// Each point goes from the part's local space to world space and then into the
					// merged filter's local space, so every part keeps its place in the merged
					// mesh.
					ol = f.transform.TransformPoint(ol);
					ol = m_OptimizeMeshFilter.transform.InverseTransformPoint(ol);
					v[triIndex + i] = ol;
				}
				
				//Clear material, clear shared mesh.
				DestroyImmediate(f);
				DestroyImmediate(r);
			}
		}


        if (v.Count > 0)
        {
            // Vertices are set before triangles so that every new index already points at an
            // existing vertex. With no readable meshes, the target mesh is left as it was.
            m_OptimizeMeshFilter.mesh.vertices = v.ToArray();
            m_OptimizeMeshFilter.mesh.colors32 = c.ToArray();
            m_OptimizeMeshFilter.mesh.triangles = t.ToArray();
        }
	}

	protected void SetBodyColors(Color body, Color shadow, Color light)
	{
		if (m_BodyMaterial == null)
		{
			// r.material makes a per-renderer copy. The first renderer's copy becomes the group
			// material; it is made once and reused on later calls.
			foreach (var r in m_BodyRenderers)
			{
				if (m_BodyMaterial == null)
					m_BodyMaterial = r.material;
			}
		}

		if (m_ShadowMaterial == null)
		{
			foreach (var r in m_ShadowRenderers)
			{
				if (m_ShadowMaterial == null)
					m_ShadowMaterial = r.material;
			}
		}

		if (m_LightMaterial == null)
		{
			foreach (var r in m_LightingRenderers)
			{
				if (m_LightMaterial == null)
					m_LightMaterial = r.material;
			}
		}
		
		m_BodyMaterial.color = body;
		m_ShadowMaterial.color = shadow;
		// The light group may be empty, so its material is optional.
		if (m_LightMaterial != null)
			m_LightMaterial.color = light;

		foreach (var r in m_BodyRenderers)
		{
			r.sharedMaterial = m_BodyMaterial;
		}

		foreach (var r in m_ShadowRenderers)
		{
			r.sharedMaterial = m_ShadowMaterial;
		}

		if (m_LightMaterial != null)
		{
			foreach (var r in m_LightingRenderers)
			{
				r.sharedMaterial = m_LightMaterial;
			}
		}
	}

	protected void SetSproutColors(Color body, Color light)
	{
		// All child sprouts are tinted, including the ones just created.
		RunChilds<MagicAnimalSprout>((MagicAnimalSprout s) => s.SetColors(body, light));
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		// These are the material copies made in SetBodyColors; this object owns them and frees
		// them here.
		if (m_BodyMaterial != null)
			Destroy(m_BodyMaterial);
		m_BodyMaterial = null;
		
		if (m_ShadowMaterial != null)
			Destroy(m_ShadowMaterial);
		m_ShadowMaterial = null;

		if (m_LightMaterial != null)
			Destroy(m_LightMaterial);
		m_LightMaterial = null;
	}

	public override void ResetState()
	{
		base.ResetState();
		// Only clears: m_Data is kept.
		Clear();
	}

	/// <summary>
	/// Null until ApplyState or ApplyHeadMagic runs. CharacterBase reads it to carry head, clothes
	/// and origin prefab through repeated conversions.
	/// </summary>
	public MagicAnimalMicroSaveData GetData()
	{
		return m_Data;
	}
}
