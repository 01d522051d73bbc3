/*
 * Merges the meshes of child SVG renderers, PolygonBuilding and ColorPolygon objects, as chosen by
 * the three flags, into one mesh on this GameObject, drawn with the shared Svg material. DoPack
 * gathers the pieces and reads each one through OptimizationMeshContainer. Add then moves each
 * piece into this object's space and appends it to the v, t, n and c lists. The source objects are
 * kept, because the containers are told not to destroy them.
 */
using UnityEngine;
using System.Collections.Generic;

public class InstantSvgPolygonToMeshOptimization : MonoBehaviour {
	#region Fields
	[SerializeField]
	protected bool m_Svg;
	[SerializeField] protected bool m_PolygonBuilding;
	[SerializeField] protected bool m_ColorPolygonBuilding;
	#endregion
	#region Methods
	protected List<Vector3> v=new List<Vector3>();
	protected List<int> t=new List<int>();
	protected List<Vector3> n=new List<Vector3>();
	protected List<Color32> c=new List<Color32>();
	protected int count;
	#endregion

	protected void DoPack(){
		List<Transform> transforms=new List<Transform>();
		if(m_Svg){
			SVGImporter.SVGRenderer[] svgs=GetComponentsInChildren<SVGImporter.SVGRenderer>();
			foreach(SVGImporter.SVGRenderer svg in svgs){

				transforms.Add (svg.transform);
			}
		
		}
		if(m_PolygonBuilding){
			PolygonBuilding[] polys=GetComponentsInChildren<PolygonBuilding>();
			foreach(PolygonBuilding sp in polys){
				
				transforms.Add(sp.transform);
			}
		}
		if(m_ColorPolygonBuilding){
			ColorPolygon[] polys=GetComponentsInChildren<ColorPolygon>();
			foreach(ColorPolygon sp in polys){
				
				transforms.Add(sp.transform);
			}
		}
		// Sorts by world z, highest first, so higher-z pieces are appended first and come earlier
		// in the merged triangle list.
		transforms.Sort ((Transform entity1, Transform entity2) => {return entity2.position.z.CompareTo(entity1.position.z);});
	
		// Each transform goes through all three readers; a reader finds nothing when its component
		// is missing, and Add ignores null or empty results.
		foreach(Transform tt in transforms){
			
			OptimizationMeshContainer conspt=new OptimizationMeshContainer();
			conspt.AutoDestroy=false;
			conspt.SharedMeshes=true;
			conspt.ConspectSvg(tt);
			Add(conspt,tt);
			
			conspt=new OptimizationMeshContainer();
			conspt.AutoDestroy=false;
			conspt.SharedMeshes=true;
			conspt.ConspectPolygon(tt);
			Add(conspt,tt);
			conspt=new OptimizationMeshContainer();
			conspt.AutoDestroy=false;
			conspt.SharedMeshes=true;
			// ConspectColorPolygon returns a new container built by ColorPolygon.BuildData instead
			// of filling conspt, so its return value is what gets added.
			OptimizationMeshContainer cpt=		conspt.ConspectColorPolygon(tt);

			Add(cpt,tt);
		}
		MeshFilter f=	gameObject.AddComponent<MeshFilter>();
		Mesh m=new Mesh();
		m.MarkDynamic();
		m.vertices=v.ToArray();
		m.triangles=t.ToArray();
		m.colors32=c.ToArray();
		if(n!=null){
			m.normals=n.ToArray();
		}

		f.sharedMesh=m;
		MeshRenderer r= gameObject.AddComponent<MeshRenderer>();
		if(r!=null && OptimizationManager.Instance!=null){
			r.sharedMaterial=OptimizationManager.Instance.GetMaterial(OptimizedSpriteMaterialType.Svg_Material);
		}
		if(m_AutoDestroy){
			Destroy (this);
		}
	}
	protected virtual void BeforeSetMesh(OptimizationMeshContainer container){
		
	}
	/// <summary>
	/// Temporarily resets this transform to identity to read tt's local-to-world matrix as if the
	/// packer sat at the origin, which puts vertices in the packer's local space. A second matrix,
	/// the first without its translation, carries only rotation and scale for the normals.
	/// </summary>
	protected void Add(OptimizationMeshContainer container,Transform tt){
		if(container!=null){
			if(container.Vectors!=null){

				if(container.Vectors.Length!=0){
					Vector3 hpos=transform.position;
					Quaternion hrot=transform.rotation;
					Vector3 hscale =transform.localScale;
					transform.position=new Vector3(0,0,0);
					transform.localScale=new Vector3(1,1,1);
					transform.rotation=Quaternion.identity;
					Matrix4x4 matr=tt.localToWorldMatrix;
					transform.position=hpos;
					transform.rotation=hrot;
					transform.localScale= hscale;
					Matrix4x4 matr1=matr;
					matr1.SetColumn(3,new Vector4(0,0,0,1));
					for(int i=0;i<container.Vectors.Length;i++){
						container.Vectors[i]=matr.MultiplyPoint3x4(container.Vectors[i]);

					}
					for(int i=0;i<container.Normals.Length;i++){
						container.Normals[i]=matr1.MultiplyPoint3x4(container.Normals[i]);
						
					}

					// Subclasses see the transformed vertices and normals here, before the
					// triangle indices are shifted.
					BeforeSetMesh(container);

					// Indices shift by the number of vertices already merged: with 4 vertices in
					// v, triangle 0,1,2 becomes 4,5,6. This must happen before v grows.
					for(int i=0;i<container.Triangles.Length;i++){
						container.Triangles[i]=container.Triangles[i]+v.Count;
					}
					t.AddRange(container.Triangles);
					v.AddRange(container.Vectors);
					if(container.Normals!=null){
						n.AddRange(container.Normals);
					}else{
						n=null;
					}
					c.AddRange(container.Colors);
					count++;
				}

			}
		}
	}
	protected bool m_AutoDestroy=true;
}
