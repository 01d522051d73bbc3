/*
 * Loads one game scene additively at a time and unloads the previous one when the world name
 * changes. The name of the loaded scene is the shared state that decides what to unload next. Each
 * load is wrapped in a result object. It holds activation back until loading reaches Unity's 0.9
 * threshold, and a coroutine on World then releases it. Callers poll IsFinished, which also stops
 * the load benchmark.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WorldAsyncResult {
    protected AsyncOperation m_Operation;

    public void SetAsync(AsyncOperation o) {
        m_Operation = o;
        // With activation held back, Unity stops the load at progress 0.9 until StartLoading
        // releases it.
        m_Operation.allowSceneActivation = false;
    }
    public IEnumerator StartLoading() {
        while (!m_Operation.isDone) {
            // Progress stops at 0.9 while activation is off, so reaching that value means the data
            // is in and the scene may activate; isDone turns true after activation.
            if (m_Operation.progress >= 0.9f)
                m_Operation.allowSceneActivation = true;
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();
    }
    /// <summary>
    /// Returns false when no load was started on this result.
    /// </summary>
    public bool IsFinished() {
        if (m_Operation != null) {
            var f = m_Operation.isDone;
            if (f) {
                Benchmark.Stop("Load scene");
                Loger.Log("Game", () => { return "(scene load " + Benchmark.Get("Load scene") + " ms)"; });
            }
            return f;
        }
        return false;
    }
}
public class World : AdvancedMonoBehaviour {

    public static World Instance;

    protected string m_WorldName = string.Empty;

    protected void Awake() { InstanceStart(ref Instance); }
    protected void OnDestroy() { InstanceStop(ref Instance); }

    public WorldAsyncResult SetWorld(string world) {
        // An empty name means leaving every world, so the per-world managers are reset first.
        if (world == string.Empty) {
            HintsManager.Instance.Reset();
            AchievementManager.Instance.Reset();
            OptimizationManager.Instance.Reset();
        }
        
        // Unloads only when switching to a different name; asking for the current world keeps it
        // loaded.
        if (m_WorldName != world && m_WorldName != string.Empty) {
            AnalyticsManager.SetCustomKey("World", "None");
            Loger.Log("Game", () => { return "scene destroy " + m_WorldName; });
            Benchmark.Start("Unload scene");
            var unload = SceneManager.UnloadSceneAsync(m_WorldName);
            if (unload != null) {
                unload.completed += (op) => {
                    Benchmark.Stop("Unload scene");
                    Loger.Log("Game", () => { return "(scene unload " + Benchmark.Get("Unload scene") + " ms)"; });
                };
            }
            // Clearing the name makes the check below load any non-empty world; for an empty
            // request both names are empty and nothing loads.
            m_WorldName = string.Empty;
        }

        var wr = new WorldAsyncResult();

        if (world != m_WorldName) {
            AnalyticsManager.SetCustomKey("World", world);
            Loger.Log("Game", () => { return "scene load " + world; });
            Benchmark.Start("Load scene");
            wr.SetAsync(SceneManager.LoadSceneAsync(world, LoadSceneMode.Additive));
            // The coroutine runs on World, so the scene activates only while this component is
            // active.
            StartCoroutine(wr.StartLoading());
            m_WorldName = world;
        }
        return wr;
    }
    public string GetWorld() {
        return m_WorldName;
    }
    
}
