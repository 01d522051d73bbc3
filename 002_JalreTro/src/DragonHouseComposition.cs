/*
 * House composition that splits merged meshes when editing starts, so parts can be dragged and
 * recoloured. It merges them again when editing stops and around loading. StartCompositor saves
 * the original parent, waits half a second, then moves the house under the compositor's
 * destination and tweens it to the origin. StopCompositor moves it back at once and tweens it
 * home. Snap holder calls are turned off while editing.
 */
using UnityEngine;

public class DragonHouseComposition : ColorComposition
{
	protected Transform m_Parent;

	public override void StartCompositor(Compositor c, Transform parent)
	{
		// Saved so StopCompositor can return the house, then cleared there.
		m_Parent = base.transform.parent;
		RunChilds(delegate(DragonHouseMeshMerge mm)
		{
			mm.Unmerge();
		});
		base.StartCompositor(c, parent);
		TweenAdaptive.Begin(base.transform).Stop().Delay(0.5f)
			.StartMethod(delegate
			{
				base.transform.parent = parent;
			})
			.LocalPosition(Vector3.zero)
			.LocalRotation(Vector3.zero)
			.LocalScale(Vector3.one)
			.FinishMethod(delegate
			{
				SetPhysicsOnMovingEnd(true);
			})
			.Go();
		RunChilds(delegate(ColorDragonSnapperHolderCall shc)
		{
			shc.Enable(false);
		});
	}

	public override void StopCompositor()
	{
		base.StopCompositor();
		RunChilds(delegate(DragonHouseMeshMerge mm)
		{
			mm.Merge();
		});
		base.transform.parent = m_Parent;
		m_Parent = null;
		TweenAdaptive.Begin(base.transform).Stop().LocalPosition(Vector3.zero)
			.LocalRotation(Vector3.zero)
			.LocalScale(Vector3.one)
			.FinishMethod(delegate
			{
				SetPhysicsOnMovingEnd(false);
			})
			.Go();
		RunChilds(delegate(ColorDragonSnapperHolderCall shc)
		{
			shc.Enable(true);
		});
	}

	public override void Colorify(GameObject obj)
	{
		StaticRunChilds(obj.transform, delegate(ObjectBase o)
		{
			DragonHouseObjectType component = o.GetComponent<DragonHouseObjectType>();
			if (component != null)
			{
				int num = (int)component.GetObjectType();
				// A part type with no stored colour gets index 0, which is also written back.
				if (!m_Colors.ContainsKey(num))
				{
					m_Colors[num] = 0;
				}
				int index = m_Colors[num];
				component.RunChildsObjectScope(delegate(CompositorObjectColorContainer c)
				{
					c.SetColor(index);
				});
			}
		});
	}

	public override void PostLoad()
	{
		// Splits the meshes so loading works on the separate renderers, then merges them again.
		RunChilds(delegate(DragonHouseMeshMerge mm)
		{
			mm.Unmerge();
		});
		base.PostLoad();
		RunChilds(delegate(DragonHouseMeshMerge mm)
		{
			mm.Merge();
		});
	}

	protected override int GetInitialColor(int type)
	{
		// Picks a random house colour index and ignores the type; with 8 colours, a roll of 654321
		// gives 654321 % 8 = 1.
		return Random.Range(0, 1000000) % DragonHouseManager.Instance.GetHouseColorsCount();
	}
}
