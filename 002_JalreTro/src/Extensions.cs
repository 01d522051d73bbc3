/*
 * Extension methods on engine and system types. The particle ones write through the emission and
 * main modules: EnableEmission switches emission without stopping the particles already alive,
 * EnableRenderer shows or hides the particle renderer, and the start colour and size setters
 * replace the module value (SetStartColorMin and SetStartColorMax turn it into a random pick
 * between two colours). Shuffle reorders a list in place with UnityEngine.Random, and TruncateId
 * is RegistratorNamesAndIds.TruncateId in extension form.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Extensions
{
    public static void EnableEmission(this ParticleSystem ps, bool enable)
    {
        ParticleSystem.EmissionModule emission = ps.emission;
        emission.enabled = enable;
    }

    public static void EnableRenderer(this ParticleSystem ps, bool enable)
    {
        Renderer r = ps.GetComponent<Renderer>();
        if (r != null)
        {
            r.enabled = enable;
        }
    }

    public static void EmitionRateOverTime(this ParticleSystem ps, float rate)
    {
        ParticleSystem.EmissionModule emission = ps.emission;
        emission.rateOverTime = rate;
    }

    public static void SetStartColor(this ParticleSystem ps, Color color)
    {
        ParticleSystem.MainModule main = ps.main;
        main.startColor = color;
    }

    public static void SetStartColorMin(this ParticleSystem ps, Color color)
    {
        ParticleSystem.MainModule main = ps.main;
        ParticleSystem.MinMaxGradient gradient = main.startColor;
        main.startColor = new ParticleSystem.MinMaxGradient(color, gradient.colorMax);
    }

    public static void SetStartColorMax(this ParticleSystem ps, Color color)
    {
        ParticleSystem.MainModule main = ps.main;
        ParticleSystem.MinMaxGradient gradient = main.startColor;
        main.startColor = new ParticleSystem.MinMaxGradient(gradient.colorMin, color);
    }

    /// <summary>
    /// Each new particle gets a random start size between min and max.
    /// </summary>
    public static void SetStartSize(this ParticleSystem ps, float min, float max)
    {
        ParticleSystem.MainModule main = ps.main;
        main.startSize = new ParticleSystem.MinMaxCurve(min, max);
    }

    /// <summary>
    /// Fisher-Yates: every order is equally likely.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }

    public static string TruncateId(this string id)
    {
        return RegistratorNamesAndIds.TruncateId(id);
    }
}
