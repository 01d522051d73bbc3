/*
 * Draws an animated two-point guide line from an attachment holder to the matching transform on
 * the dragged part. Each frame it scrolls the texture and scales width and tiling to the camera
 * zoom. It destroys itself once either end is gone.
 */
using UnityEngine;

public class CompositorConnectionLine : MonoBehaviour
{
	protected Material m_Material;

	protected float m_Offset;

	protected Vector3[] m_Points = new Vector3[2];

	protected Transform m_HolderTransform;

	protected Transform m_SnapperTransform;

	protected void Awake()
	{
		// Uses a per-line copy of the material so offset and tiling changes touch only this line;
		// OnDestroy frees the copy.
		m_Material = Object.Instantiate(GetComponent<LineRenderer>().material);
		GetComponent<LineRenderer>().material = m_Material;
	}

	public void Set(CompositorSnapper s, CompositorSnapperHolder sh)
	{
		string snapperHolderTransformName = sh.GetSnapperHolderTransformName();
		ObjectBase parentObject = s.GetParentObject();
		// The snapper end is found by the name the holder gives, searched within the part's object
		// scope.
		m_SnapperTransform = parentObject.FindInObjectScope(snapperHolderTransformName);
		m_HolderTransform = sh.transform;
	}

	protected void LateUpdate()
	{
		if (m_SnapperTransform != null && m_HolderTransform != null)
		{
			m_Points[1] = m_SnapperTransform.position;
			m_Points[0] = m_HolderTransform.position;
			// Both ends are put at the same depth, 2 units below the snapper's z.
			m_Points[0].z = (m_Points[1].z = m_Points[1].z - 2f);
			LineRenderer component = GetComponent<LineRenderer>();
			component.SetPositions(m_Points);
			component.positionCount = 2;
			float orthoFinalScale = 1f / CameraControll.Instance.GetOrthoFinalScale();
			// The offset scrolls 4 texture widths per second and wraps into the range 0 to 1.
			m_Offset = (m_Offset + 4f * Time.deltaTime) % 1f;
			m_Material.mainTextureOffset = new Vector2(m_Offset, 0f);
			// The length is measured in zoom-adjusted units: if GetOrthoFinalScale returns 2,
			// width is 0.5, and a 2-unit line gives num 4 and tiling 20.
			float num = Vector2.Distance(m_Points[0], m_Points[1]) / orthoFinalScale;
			m_Material.mainTextureScale = new Vector2(5f * num, 1f);
			GetComponent<LineRenderer>().widthMultiplier = orthoFinalScale;
		}
		else
		{
			Object.DestroyImmediate(base.gameObject);
		}
	}

	protected void OnDestroy()
	{
		Object.Destroy(m_Material);
	}
}
