/*
 * Defines the dragon's concrete actions. The earthquake and fire actions just play a clip through
 * the animation base and lock the dragon, and idle plays a clip with no countdown. The
 * take-and-place actions choose their clip and the expression shown on release, while eat-food and
 * unmount change how the object is grabbed and checked. Give-fruit and mount reuse the
 * take-and-give flow with their own take clip, and stuck releases the object at once.
 */
using UnityEngine;

public class SnakeDragonEarthQuakePlacementModel : SnakeDragonAnimationPlacementModelBase
{
    public override void Construct()
    {
        // The dragon stays locked until the clip ends; the base AnimationFinished then unlocks it
        // and picks the next action.
        StartAnimation("EarthQuake1", .4f);
        Lock(true);
    }
}

public class SnakeDragonEatFoodPlacementModel : SnakeDragonTakeAndPlacementModelBase
{
    /// <summary>
    /// Instead of being snapped, the object is fed to the eater and the action ends at once.
    /// </summary>
    protected override void SnapObject()
    {
        var play = ((SnakeDragonDynamicBehaviour)m_Parent);
        var params_ = ((SnakeDragonTakeAndPlacePlacementModelParams)m_Parameters);
        play.GetEater().EatFood(params_.Object.gameObject);

        m_AnimationState = int.MaxValue;
        m_Parent.GetComponent<SnakeDragonLogic>().StartNewAction();
    }

    /// <summary>
    /// Food is checked against the registered food list instead of the characters.
    /// </summary>
    protected override bool IsObjectStillAvailable()
    {
        var params_ = ((SnakeDragonTakeAndPlacePlacementModelParams)m_Parameters);
        var ds = RegisterManager.Instance.GetComponent<SnakeDragonRegistrator>().GetFood();

        bool found = ds.Contains(params_.Object);
        if (!found)
            ExtraFinalize();

        return found;
    }
}

public class SnakeDragonFirePlacementModel : SnakeDragonAnimationPlacementModelBase
{
    public override void Construct()
    {
        StartAnimation("Fire", .5f);
        Lock(true);
    }

    /// <summary>
    /// Key frames in the clip switch the jaw and fire on and off, so the flames follow the
    /// animation timing.
    /// </summary>
    public override void AnimationKeyFrame(string key)
    {
        if (key == "Fire")
        {
            this.Run<SnakeDragonNeckCenter>(e => e.OpenJaw(true));
            this.Run<SnakeDragonNeckCenter>(c => c.SetFire(true));
        }
        if (key == "NoFire")
        {
            this.Run<SnakeDragonNeckCenter>(c => c.SetFire(false));
            this.Run<SnakeDragonNeckCenter>(e =>
            {
                e.CloseJaw(true);
            });
        }
    }

    public override void Destruct()
    {
        // Fire is switched off here as well, so it does not stay on if the model is replaced
        // between the two key frames.
        base.Destruct();
        this.Run<SnakeDragonNeckCenter>(c => c.SetFire(false));
    }
}

public class SnakeDragonGiveFruitPlacementModel : SnakeDragonTakeAndGivePlacementModelBase
{
    public SnakeDragonGiveFruitPlacementModel()
    {
        m_TakeAnimationName = "FruitTake";
    }

    /// <summary>
    /// The fruit exists only from this point. It is created and stored in the parameters, so the
    /// base snap, end-position and mount steps use it, and its ArmsUpMount becomes the mounted
    /// component.
    /// </summary>
    protected override void SnapObject()
    {
        var dragger = ((SnakeDragonDynamicBehaviour)m_Parent);
        var params_ = ((SnakeDragonTakeAndGivePlacementModelParams)m_Parameters);
        var id = dragger.GetFruitCreator().CreateObject();
        params_.Object = id.GetComponent<DynamicObject>();
        params_.ObjectComponent = id.GetComponent<ArmsUpMount>();
        base.SnapObject();
    }

    /// <summary>
    /// This always returns true, because no fruit exists to lose until SnapObject creates it.
    /// </summary>
    protected override bool IsObjectStillAvailable()
    {
        return true;
    }
}

public class SnakeDragonIdlePlacementModel : SnakeDragonAnimationPlacementModelBase
{
    public override void Construct()
    {
        // x % 1 is always 0, so this always yields "Idle1".
        var name = "Idle" + (UnityEngine.Random.Range(0, 10000) % 1 + 1).ToString();
        StartAnimation(name, 1);
        // MaxValue stops the countdown, so idle never ends on its own and lasts until another
        // model replaces it.
        m_Time = float.MaxValue;
    }
}

public class SnakeDragonMountPlacementModel : SnakeDragonTakeAndGivePlacementModelBase
{
    public SnakeDragonMountPlacementModel()
    {
        m_TakeAnimationName = "LairTake";
    }
}

public class SnakeDragonPrisonPlacementModel : SnakeDragonTakeAndPlacementModelBase
{
    public SnakeDragonPrisonPlacementModel()
    {
        m_IniAnimationName = "Prison";
    }
}

public class SnakeDragonSmallTreePlacementModel : SnakeDragonTakeAndPlacementModelBase
{
    public SnakeDragonSmallTreePlacementModel()
    {
        m_IniAnimationName = "SmallTree";
    }

    protected override void PlayExpresionForObject(DynamicObject obj)
    {
        obj.Run<CharacterEmotions>(e => e.PlayExpressionDelayed(ExpressionType.Laugh, .5f));
    }
}

public class SnakeDragonStuckPlacementModel : PlacementModelBase
{
    /// <summary>
    /// Not animated: it gives the object a PostDrag placement and asks for the next action in the
    /// same call.
    /// </summary>
    public override void Construct()
    {
        var prm = ((SnakeDragonTakeAndPlacePlacementModelParams)m_Parameters);
        prm.Object.Run<BehaviourModelBase>(b => b.CreatePlacementModel("PostDrag", "", null));
        m_Parent.GetComponent<SnakeDragonLogic>().StartNewAction();
    }
}

public class SnakeDragonUnmountPlacementModel : SnakeDragonTakeAndPlacementModelBase
{
    public SnakeDragonUnmountPlacementModel()
    {
        m_IniAnimationName = "Lair";
    }

    protected override void PlayExpresionForObject(DynamicObject obj)
    {
    }

    /// <summary>
    /// Anything riding the object is force-unmounted before the object is snapped to the head.
    /// </summary>
    protected override void SnapObject()
    {
        ((SnakeDragonTakeAndPlacePlacementModelParams)m_Parameters).Object.Run<Mount>(b =>
        {
            if(b.IsMounted())
                b.GetTrigger().UnMountForcedAll();
        });

        base.SnapObject();
    }

    /// <summary>
    /// The object counts as available only while it is found among the children of a registered
    /// object and is still mounted.
    /// </summary>
    protected override bool IsObjectStillAvailable()
    {
        var prm = ((SnakeDragonTakeAndPlacePlacementModelParams)m_Parameters);
        var ds = RegisterManager.Instance.GetComponent<SnakeDragonRegistrator>().GetObjects();
        bool available = false;
        foreach (var d in ds.Values)
        {
            AdvancedMonoBehaviour.StaticRunChilds<DynamicObject>(d, e =>
            {
                if (prm.Object == e)
                {
                    e.Run<Mount>(m =>
                    {
                        if (m.IsMounted())
                            available = true;
                    });
                }
            });
            if (available)
                break;
        }

        if (!available)
        {
            Lock(false);

            //no unmount
            m_AnimationState = 3;
            m_Parent.GetComponent<SnakeDragonLogic>().StartNewAction();
        }

        return available;
    }
}
