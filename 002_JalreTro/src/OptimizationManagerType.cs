/*
 * Builds and caches the shared material for one type. The first GetMaterial instantiates the
 * Resources prefab named after the type under OptimizationMaterials and copies its SpriteRenderer
 * material. When a sprite is set, the sprite's texture becomes the main texture.
 */
using UnityEngine;

public class OptimizationManagerType : MonoBehaviour {
	#region Fields
	[SerializeField]
	protected OptimizedSpriteMaterialType m_Type;
	#endregion

	#region Properties
	protected GameObject m_Object;
	protected Material m_Material;
	#endregion

	#region API
	public OptimizedSpriteMaterialType GetMaterialType(){
		return m_Type;
	}
	public virtual Material GetMaterial(){
		if (m_Material == null) {
			m_Object =Instantiate(Resources.Load<GameObject>("OptimizationMaterials/"+m_Type.ToString()));
			m_Material =GetMaterialFromGameObject(m_Object);
		}
		return m_Material;
	}
	protected virtual Material GetMaterialFromGameObject(GameObject go){
		SpriteRenderer r= go.GetComponent<SpriteRenderer>();
		Material m=Instantiate (r.sharedMaterial);
		Sprite s=r.sprite;
		if (s != null) {
			m.mainTexture=s.texture;
		}
		return m;
	}
	protected void OnDestroy(){
		Reset ();
	}
	/// <summary>
	/// Destroys the cached material and the prefab instance, so the next GetMaterial builds them
	/// anew; this also runs on destroy.
	/// </summary>
	public void Reset(){
		if (m_Material != null) {
			DestroyImmediate (m_Material);
			m_Material = null;
		}
		if (m_Object != null) {
			DestroyImmediate (m_Object);
			m_Object = null;
		}
	}
	#endregion
}
