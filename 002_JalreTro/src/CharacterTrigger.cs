/*
 * Base for character attachment points: tracks the single Mount attached here and coordinates
 * mounting with the Mount itself. Mount replaces any current item by force-dropping it to the
 * character's ground level, then attaches silently and notifies the mount. UnMount clears state
 * and refreshes animation before notifying the mount. On load, the link is rebuilt from Mount
 * components found among this object's children.
 */
using UnityEngine;

public class CharacterTrigger : InteractableObject
{
	protected Mount m_MountedObject;
	
	public virtual bool CanMount(Mount mount)
	{
		// A character cannot mount its own items.
		if (mount.GetParentObject() == GetParentObject())
			return false;
		return true;
	}

    public virtual void Mount(Mount mount)
    {

        if (GetParentCharacter() != null)
        {
            GetParentCharacter().Run<DynamicScaler>(s => s.RescalePreservedTransforms() );
        }


        Mount curMount = GetMounted();
		if (curMount != null)
		{
            // The previous item is dropped rather than stacked, since only one mount is tracked
            // per trigger.
            UnMountForced(curMount);
        }

        MountSilent(mount);
		mount.OnMounted(this);
	}

    public virtual void FastMount(Mount m)
    {
        UnMountForcedAll();
        Mount(m);

        //Find-and-Finish fast movement state
        var model = m.GetComponent<BehaviourModelBase>();
        // Only an in-progress MountSnap placement is finished instantly, and its ActionFinished
        // callback is cleared before InstantFinalization is called.
        if (model != null && model.GetCurModelType() == "MountSnap")
        {
            var param = (PlacementModelBaseParams)model.GetCurModel().GetParameters();
            if (param is StandardMountSnapPlacementModelParams)
            {
                ((StandardMountSnapPlacementModelParams)param).ActionFinished = null;
            }
            model.GetCurModel().InstantFinalization();    
        }
        
    }

    public virtual void MountSilent(Mount mount)
    {
        m_MountedObject = mount;
        RecalcAnimation();
    }

    public void UnMountForcedAll()
    {
        if (m_MountedObject != null)
        {
            UnMountForced(m_MountedObject);
        }
    }

    protected virtual void UnMountForced(Mount mount)
    {
        UnMount(mount);

        // unmounted object will be teleported on the ground

        var obj = GetParentObject();

        // The drop point keeps the mount parent's x and z but uses the character's y plus its
        // ground-bottom offset.
        var target = mount.GetParentObject().transform.position;

        // remove original height of destination (mount) and add height of new target (character)
        target.y = obj.transform.position.y;
        obj.Run<ObjectBottom>( b =>
        {
            target.y += b.GetOffset(ObjectBottomType.Ground).y;
        });

        target.y -= 0.01f ; // small offset to prevent accidental enabling of falling

        mount.Run<BehaviourModelBase>(m => {

            m.UnLockForced();
            m.CreatePlacementModel("UnMountForced", string.Empty, new StandardForcedUnmountPlacementModelParams(target));
        });
    }

    public virtual void UnMount(Mount mount, bool force = false)
	{
		m_MountedObject = null;
        RecalcAnimation();

        mount.OnUnMounted(this);
	}

	public virtual void PlayEffects(Mount mount)
	{
		//Play effect optional
	}
	
	public Mount GetMounted()
	{
		return m_MountedObject;		
	}

	public CharacterBase GetParentCharacter()
	{
		if (GetParentObject() != null)
			return GetParentObject().GetComponent<CharacterBase>();
		return null;
	}

	/// <summary>
	/// Whether a mounted item may switch on the character's behaviour; the body trigger can refuse.
	/// </summary>
	public virtual bool IsInteractable()
	{
		return true;
	}

	/// <summary>
	/// Clear the state, usually when we reload the scene
	/// </summary>
	public override void ResetState()
	{
		m_MountedObject = null;
	}

	public override StateMicroSaveData GetState()
	{
		//if mounted, we need to keep track of it
		if(m_MountedObject != null)
			return new StateMicroSaveData();
		return null;
	}

	public override void ApplyState(StateMicroSaveData data)
	{
		//Restore mounted objects
		foreach (Transform child in GameObjectHelper.GetChildTransforms(transform))
		{
			// Unlike PostLoad, this attaches every child Mount without checking CanMount, and with
			// several children the last one becomes the tracked mount.
			Mount mount = child.GetComponent<Mount>();
			if (mount != null)
			{
				MountSilent(mount);
				mount.OnMountedSilent(this);
			}
		}
	}

	public override void PostLoad()
	{
		base.PostLoad();

		//Restore mounted objects
		foreach (Transform child in GameObjectHelper.GetChildTransforms(transform))
		{
			AdvancedMonoBehaviour.StaticRun<Mount>(child, (Mount m) => {
				if (CanMount(m))
				{
					MountSilent(m);
					m.OnMountedSilent(this);
				}
			});
		}
	}

	public virtual void RecalcAnimation()
	{
		
	}

	public virtual string GetTriggerTransformName()
	{
		return string.Empty;
	}

}
