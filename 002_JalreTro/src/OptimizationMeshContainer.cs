/*
 * Holds the raw vertex, index, normal and color arrays of one mesh piece, read from an SVG
 * renderer, a PolygonBuilding or a ColorPolygon. SharedMeshes chooses between the shared mesh and
 * the renderer's own instance. AutoDestroy decides whether the source components are removed after
 * reading, along with the GameObject if nothing else is left on it.
 */
using UnityEngine;
public class OptimizationMeshContainer
{
	public Vector3[] Vectors;
	public Vector3[] Normals;
	public int[] Triangles;
	public Color32[] Colors;
	public Vector2[] uv;
	public bool SharedMeshes;
	public bool AutoDestroy=true;
	public void ConspectSvg(Transform t){
		SVGImporter.SVGRenderer svg=t.GetComponent<SVGImporter.SVGRenderer>();
		if(svg!=null){
			MeshFilter f=t.GetComponent<MeshFilter>();
			MeshRenderer r=t.GetComponent<MeshRenderer>();
			if(f!=null){
				Mesh m=null;
				if(SharedMeshes){
					m=f.sharedMesh;
				}else{
					m=f.mesh;
				}
				if(m!=null){
					Vectors=m.vertices;
					Triangles=m.triangles;
					Normals=m.normals;
					Colors=m.colors32;
					if (r != null) {
						if(r.sharedMaterial!=null){
							Color c=Color.white;
							if(r.sharedMaterial.HasProperty("_Color")){
								c=r.sharedMaterial.color;
							}
							// White leaves the colors as they are; otherwise each vertex color is
							// multiplied by the material color, so about (1,0.5,0.5,1) times
							// (0.5,1,1,1) gives (0.5,0.5,0.5,1).
							if(c!=Color.white){
							for(int i=0;i<Colors.Length;i++){
								Colors[i]=(Color)Colors[i]*c;
							}
							}
						}
					}

				}



			}
			if(AutoDestroy){
				GameObject.DestroyImmediate(svg);
				GameObject.DestroyImmediate(r);
				if(f!=null){
					GameObject.DestroyImmediate(f.mesh);
					GameObject.DestroyImmediate(f);
				}
				DestroyTransform(t);
			}
		}

	}
	
	
	
	public void ConspectPolygon(Transform t){
		PolygonBuilding pol=t.GetComponent<PolygonBuilding>();
		if(pol!=null){
			MeshFilter f=t.GetComponent<MeshFilter>();
			MeshRenderer r=t.GetComponent<MeshRenderer>();
			if(f!=null  && r!=null && f.mesh!=null){
				Mesh m=null;
				if(SharedMeshes){
					m=f.sharedMesh;
				}else{
					m=f.mesh;
				}
				if(m!=null){
					Vectors=m.vertices;
					Triangles=m.triangles;
					// Every vertex gets the material color, and the normals are zero vectors.
					Normals = new Vector3[Vectors.Length];
					Colors =new Color32[Vectors.Length];
					Color c=r.sharedMaterial.color;
					for(int i=0;i<Colors.Length;i++){
						Colors[i]=(Color32)c;
					}
					
					
				}

				
				
			}
			if(AutoDestroy){
				GameObject.DestroyImmediate(r);
				GameObject.DestroyImmediate(f.mesh);
				GameObject.DestroyImmediate(f.sharedMesh);
				GameObject.DestroyImmediate(f);
				GameObject.DestroyImmediate(pol);
				DestroyTransform(t);
			}
		}
		
	}
	/// <summary>
	/// Returns null when t has no ColorPolygon; this container's own arrays are never filled.
	/// </summary>
	public OptimizationMeshContainer ConspectColorPolygon(Transform t){
		ColorPolygon cp=t.GetComponent<ColorPolygon>();
		if(cp!=null){
			OptimizationMeshContainer res=cp.BuildData();
			if(AutoDestroy){
				MeshFilter f=t.GetComponent<MeshFilter>();
				MeshRenderer r=t.GetComponent<MeshRenderer>();
				GameObject.DestroyImmediate(cp);
			
				GameObject.DestroyImmediate(f.mesh);
				GameObject.DestroyImmediate(f.sharedMesh);
				GameObject.DestroyImmediate(f);
				GameObject.DestroyImmediate(r);
			}
			return res;
		}return null;
		
	}
	protected void DestroyTransform(Transform t){
		if(AutoDestroy){
			// Removes the GameObject only when a single component remains on it and it has no
			// children.
			if(t.GetComponents<Component>().Length<2 && t.GetChildTransforms().Length==0){
				t.gameObject.SafeDestroyObject();
			}
		}
	}
}
