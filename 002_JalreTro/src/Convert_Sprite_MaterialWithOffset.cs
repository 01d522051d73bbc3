/*
 * At play start, points this renderer's material at the sprite's whole texture and sets offset and
 * scale so that only the sprite's rectangle shows, optionally flipped vertically.
 */
using UnityEngine;

public class Convert_Sprite_MaterialWithOffset : MonoBehaviour {
	#region Fields
	[SerializeField]
	protected Sprite m_Sprite;
	[SerializeField] protected bool m_FlipX;
	[SerializeField] protected bool m_FlipY;
	#endregion

	#region Properties
	protected Material m_Material;
	#endregion

	#region Mono
	void Start () {
		if(Application.isPlaying)
		Convert ();
	}
	protected void Convert(){
		Renderer r = GetComponent<Renderer> ();
		if (r != null) {
			// Renderer.material gives this renderer its own material copy, which is why OnDestroy
			// destroys it.
			m_Material = r.material;
			if (m_Material != null) {
				Texture2D t = m_Sprite.texture;
				m_Material.mainTexture = t;
				int width = t.width;
				int height = t.height;
				Rect rr = m_Sprite.textureRect;
				// A 512x256 texture with rect (128,64)-(256,128) gives offset (0.25,0.25) and
				// scale (0.25,0.25). With m_FlipY, the scale y becomes -0.25 and the offset y
				// becomes 0.5.
				Vector2 min = rr.min;
				min.x /= width;
				min.y /= height;
				Vector2 max = rr.max;
				max.x /= width;
				max.y /= height;
				Vector2 offset = min;
				Vector2 scale = max - min;
				if (m_FlipY) {
					scale.y = -scale.y;
					offset.y = max.y;
				}
				m_Material.mainTextureOffset=offset;
				m_Material.mainTextureScale=scale;
				r.material = m_Material;
			}
		}

	}
	protected void OnDestroy(){
		if (m_Material != null) {
			Destroy (m_Material);
			m_Material = null;
		}
	}
	#endregion
}
