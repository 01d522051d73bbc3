/*
 * Strips a dragon part of the interaction components on its children: bottoms, dynamic objects,
 * behaviour models and the compositor snapping pieces. It also removes the neck collider object,
 * and leaves the geometry and any Verlet behaviour model in place.
 */
using UnityEngine;

public class ColorDragonPart : InteractableObject
{
    [SerializeField]
    protected Transform m_NeckColliders;

    /// <summary>
    /// Each pass finds the child components of one type and destroys them at once, so later passes
    /// and code run in the same frame no longer find them.
    /// </summary>
    public void CleanParts()
    {
        RunChilds<ObjectBottom>( delegate( ObjectBottom b )
        {        
            GameObject.DestroyImmediate(b);        
        } );

        RunChilds<DynamicObject>( delegate( DynamicObject b )
        {        
            // Each dynamic object gets its Disable call before the component is destroyed.
            b.Disable();
            GameObject.DestroyImmediate(b);
        } );

        RunChilds<BehaviourModelBase>( delegate( BehaviourModelBase b )
        {        
            // Verlet behaviour models are kept and every other behaviour model is removed.
            if ( b is VerletDynamicBehaviourModel )
                return;
            GameObject.DestroyImmediate(b);
        } );

        RunChilds<CompositorSnapper>( delegate( CompositorSnapper b )
        {
            GameObject.DestroyImmediate(b);
        } );

        RunChilds<CompositorConnectionMarker>( delegate( CompositorConnectionMarker b )
        {
            GameObject.DestroyImmediate(b);
        } );

        RunChilds<CompositorSnapperHolderPhysicsCircle>( delegate( CompositorSnapperHolderPhysicsCircle b )
        {
            GameObject.DestroyImmediate(b);
        } );

        RunChilds<CompositorSnapperPhysicsCircle>( delegate( CompositorSnapperPhysicsCircle b )
        {
            GameObject.DestroyImmediate(b);
        } );

        RunChilds<CompositorSnapper>( delegate( CompositorSnapper b )
        {
            GameObject.DestroyImmediate(b);
        } );

        RunChilds<CompositorSnapperHolder>( delegate( CompositorSnapperHolder b )
        {
            GameObject.DestroyImmediate(b);
        } );

        // The neck collider reference is optional; when it is set, its whole game object is
        // removed through the helper.
        if (m_NeckColliders != null)
            GameObjectHelper.SafeDestroyObject(m_NeckColliders.gameObject, false);
    }
}
