/*
 * Keeps one shared material per OptimizedSpriteMaterialType, each supplied by a child
 * OptimizationManagerType registered in Awake. A later child with the same type replaces an
 * earlier one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Security.Permissions;
[Serializable]
[ExecuteInEditMode]
public class OptimizationManager : AdvancedMonoBehaviour {
	public static OptimizationManager Instance;
	protected Dictionary<OptimizedSpriteMaterialType,OptimizationManagerType> m_Materials=new Dictionary<OptimizedSpriteMaterialType, OptimizationManagerType> ();
	#region Mono
	protected void Awake(){
		this.InstanceStart (ref Instance);
		RunChilds<OptimizationManagerType> (t => m_Materials [t.GetMaterialType ()] = t);
	}
	protected void OnDestroy(){
		this.InstanceStop (ref Instance);
	}
	#endregion

	public Material GetMaterial(OptimizedSpriteMaterialType type){
		// Throws KeyNotFoundException when no child registered the type; the material itself is
		// built on first request.
		return m_Materials [type].GetMaterial ();
	}
	public void Reset(){//Editor
		foreach(OptimizationManagerType t in m_Materials.Values){
			t.Reset();
		}
	}
	
}
