/*
 * Makes a skinned mesh show one sprite from an atlas. It copies the renderer's mesh, squeezes its
 * UVs into the sprite's texture rectangle and swaps in the shared material of the chosen type from
 * OptimizationManager. It runs at play start or from the inspector button, and does nothing
 * without both a sprite and a manager instance.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class Convert_Sprite_SkinedBodyMesh : MonoBehaviour {
	#region Fields
	[SerializeField]
	protected Sprite m_Sprite;
	protected Sprite m_LastSprite;
	#endregion
	#region Properties
	protected Mesh m_Mesh;
	protected Mesh m_SourceMesh;
	[SerializeField] protected OptimizedSpriteMaterialType m_Type=OptimizedSpriteMaterialType.BodyAndSkirt_Material;
	#endregion
	#region Mono
	void Start () {
		if (Application.isPlaying) {
			Convert ();
		}
	}
	[Button("Convert")]
	public void ConvertObject(){
		
			Convert ();
	
	}
	protected void Convert(){
		if (m_Sprite != null && OptimizationManager.Instance!=null) {
			m_LastSprite=m_Sprite;
			SkinnedMeshRenderer r = GetComponent<SkinnedMeshRenderer> ();
			if (r != null && r.sharedMesh != null) {
				// Works on a copy so that other renderers using the same shared mesh keep their
				// UVs.
				if (m_Mesh == null || r.sharedMesh != m_Mesh) {
					m_SourceMesh = r.sharedMesh;
				}
				if (m_Mesh != null) {
					if (Application.isPlaying) Destroy (m_Mesh); else DestroyImmediate (m_Mesh);
				}
				m_Mesh = Instantiate (m_SourceMesh);
				Vector2[] cs = m_Mesh.uv;
				Texture2D t = m_Sprite.texture;
				int width = t.width;
				int height = t.height;
				Rect rr = m_Sprite.textureRect;
				Vector2 min = rr.min;
				min.x /= width;
				min.y /= height;
				Vector2 max = rr.max;
				max.x /= width;
				max.y /= height;
			
				r.sharedMaterial=OptimizationManager.Instance.GetMaterial(m_Type);
				// Maps 0..1 UVs into the rect: with min (0.25,0) and max (0.75,0.5), UV (0.5,1)
				// becomes (0.5,0.5).
				for (int i = 0; i < cs.Length; i++) {
					cs [i].x = min.x + cs [i].x * (max.x - min.x);
					cs [i].y = min.y + cs [i].y * (max.y - min.y);
				}
				m_Mesh.uv = cs;
				r.sharedMesh = m_Mesh;
			}
		}
	}
	protected void OnDestroy(){
		
		// The copy is destroyed only in play mode, and the renderer's mesh is then cleared as
		// well.
		if (m_Mesh != null && Application.isPlaying) {
			Destroy (m_Mesh);
			m_Mesh = null;
			SkinnedMeshRenderer r = GetComponent<SkinnedMeshRenderer> ();
			if (r != null) {
				r.sharedMesh = null;
			}
		}
	}
	#endregion
}
