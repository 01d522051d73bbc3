/*
 * At start, hands each child SpriteRenderer not marked with InstantSpriteToMeshSkip to the
 * inherited Optimize with m_Type, then removes this component.
 */
using UnityEngine;

public class InstantSpriteToMeshOptimization :SpriteToMeshOptimization {
	
	#region Fields
	[SerializeField]
	protected OptimizedSpriteMaterialType m_Type;
	public override void Start ()
	{
		RunChilds<SpriteRenderer> (r=>{
			if(r.GetComponent<InstantSpriteToMeshSkip>()==null){
				Optimize(r.transform,true,m_Type);
			}
		});
		GameObjectHelper.Destroy (this);
	}
	#endregion
}
