/*
 * Base MonoBehaviour with helpers that run a delegate on every component of a type, found on,
 * above or below an object, either now or after a delay. It also has invokers that swallow
 * exceptions, a ref-based pair to register and clear an instance, and coroutine waits. The
 * instance Run methods pass this to the static versions, and delayed calls are coroutines owned by
 * the given behaviour.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class AdvancedMonoBehaviour : MonoBehaviour
{
    /// <summary>
    /// Invokes d and discards any exception it throws, so the caller carries on regardless.
    /// </summary>
    public void SafeRun(NoArgumentDelegate d)
    {
        try
        {
            d();
        }
        catch (System.Exception)
        {
        }
    }

    public static void StaticSafeRun(NoArgumentDelegate d)
    {
        try
        {
            d();
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// Stores this object, cast to T, into the caller's variable, and InstanceStop clears it again;
    /// the cast throws if this is not a T.
    /// </summary>
    public void InstanceStart<T>(ref T instance) where T : AdvancedMonoBehaviour
    {
        instance = (T)this;
    }

    public void InstanceStop<T>(ref T instance) where T : AdvancedMonoBehaviour
    {
        instance = null;
    }

    /// <summary>
    /// Calls f once for each T on the component's own GameObject. A null component is logged and
    /// ignored, and a null f does nothing.
    /// </summary>
    public static void StaticRun<T>(Component component, ComponentRunnerDelegate<T>.Run f)
    where T : Component
    {
        if (component == null)
        {
            Debug.Log("component == null on static run");
            return;
        }

        if (f != null)
        {
            foreach (var c in component.GetComponents<T>())
            {
                f(c);
            }
        }
    }

    /// <summary>
    /// Same as StaticRun, but the component type is given at run time.
    /// </summary>
    public static void StaticRun(Component component, ComponentRunnerDelegate2.Run f, System.Type type)
    {
        if (component == null)
        {
            Debug.Log("component == null on static run");
            return;
        }

        if (f != null)
        {
            foreach (var c in component.GetComponents(type))
            {
                f(c);
            }
        }
    }

    /// <summary>
    /// Visits T components on the object itself, then those returned by GetComponentsInParent.
    /// </summary>
    public static void StaticRunParent<T>(Component component, ComponentRunnerDelegate<T>.Run f)
    where T : Component
    {
        if (component == null)
        {
            Debug.Log("component == null on static run");
            return;
        }

        if (f != null)
        {
            foreach (var c in component.GetComponents<T>())
            {
                f(c);
            }
            foreach (var c in component.GetComponentsInParent<T>())
            {
                if (c.gameObject == component.gameObject)
                {
                    continue;
                }
                f(c);
            }
        }
    }

    /// <summary>
    /// GameObjectHelper.FindComponentsWithTreeException, with ObjectBase as the second type
    /// argument, decides which T components under the transform are visited.
    /// </summary>
    public static void StaticRunChildsObjectScope<T>(Component component, ComponentRunnerDelegate<T>.Run f)
    where T : Component
    {
        if (component == null)
        {
            Debug.Log("component == null on static run");
            return;
        }

        if (f != null)
        {
            foreach (var c in GameObjectHelper.FindComponentsWithTreeException<T, ObjectBase>(component.transform))
            {
                f(c);
            }
        }
    }

    /// <summary>
    /// The caller supplies the second type argument here, and component must not be null.
    /// </summary>
    public static void StaticRunChilds<T, TE>(Component component, ComponentRunnerDelegate<T>.Run f)
    where T : Component
    {
        if (f != null)
        {
            foreach (var c in GameObjectHelper.FindComponentsWithTreeException<T, TE>(component.transform))
            {
                f(c);
            }
        }
    }

    /// <summary>
    /// Uses GetComponentsInChildren, which covers this object and its active descendants.
    /// </summary>
    public static void StaticRunChilds<T>(Component component, ComponentRunnerDelegate<T>.Run f)
        where T : Component
    {
        if (f != null)
        {
            var components = component.GetComponentsInChildren<T>();

            for (var i = 0; i < components.Length; i++)
            {
                f(components[i]);
            }
        }
    }

    /// <summary>
    /// Starts one coroutine per T on the component, and each waits delay seconds of scaled time
    /// before calling f.
    /// </summary>
    public static void StaticRunDelayed<T>(MonoBehaviour component, ComponentRunnerDelegate<T>.Run f, float delay)
    where T : Component
    {
        if (f != null)
        {
            var components = component.GetComponents<T>();

            for (var i = 0; i < components.Length; i++)
            {
                // Copying into res gives each closure its own component instead of sharing the
                // loop index.
                var res = components[i];
                // The coroutine runs on the passed behaviour, so disabling or destroying that
                // behaviour cancels pending calls.
                component.StartCoroutine(Delayed(() => { f(res); }, delay));
            }
        }
    }

    public void Run<T>(ComponentRunnerDelegate<T>.Run f)
    where T : Component
    {
        StaticRun(this, f);
    }

    public void RunChildsObjectScope<T>(ComponentRunnerDelegate<T>.Run f)
    where T : Component
    {
        StaticRunChildsObjectScope(this, f);
    }

    public void RunChilds<T>(ComponentRunnerDelegate<T>.Run f)
    where T : Component
    {
        StaticRunChilds(this, f);
    }

    public void RunParent<T>(ComponentRunnerDelegate<T>.Run f)
    where T : Component
    {
        StaticRunParent<T>(this, f);
    }

    public void RunChilds<T, TE>(ComponentRunnerDelegate<T>.Run f)
    where T : Component
    {
        StaticRunChilds<T, TE>(this, f);
    }

    public void RunDelayed<T>(ComponentRunnerDelegate<T>.Run f, float delay)
    where T : Component
    {
        StaticRunDelayed(this, f, delay);
    }

    static IEnumerator Delayed(ActionDelegate d, float delay)
    {
        yield return new WaitForSeconds(delay);

        d();
    }

    protected IEnumerator DelayedMethod(NoArgumentDelegate d, float time)
    {
        yield return new WaitForSeconds(time);
        
        d();
    }

    /// <summary>
    /// Virtual so subclasses such as AdvancedMonoBehaviourWithInit can override Unity's Start.
    /// </summary>
    public virtual void Start()
    {
    }
}
