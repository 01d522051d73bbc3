/*
 * Builds the list of candidate actions in priority tiers. Objects stuck on m_SnappedTransform
 * pre-empt everything else. Next, snapped island characters force a lone EarthQuake. Otherwise it
 * collects prison, small-character, unmount and eat-food variants, a capped random sample of mount
 * and fruit-give pairings, and occasional random screem, fire and quake variants. The registries
 * it reads are fetched in the base class Start, so it must not run before that. Finally,
 * candidates aimed at the object of the last chosen variant are removed, so the same object is not
 * handled twice in a row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SnakeDragonLogicActions : SnakeDragonLogicOutside
{
    [SerializeField]
    protected Transform m_SnappedTransform;

    /// <summary>
    /// Written by StartNewAction after each choice and read at the end of GetPossibleActions; it is
    /// null or holds a variant with a non-null Object.
    /// </summary>
    protected SnakeDragonLogicVariant m_LastVariant;

    //------------------------------------------
    protected List<SnakeDragonLogicVariant> GetPossibleActions()
    {
        List<SnakeDragonLogicVariant> result = new List<SnakeDragonLogicVariant>();

        // Each child of m_SnappedTransform that Run finds a DynamicObject on yields a Stuck
        // variant for that object.
        foreach (Transform t in m_SnappedTransform.GetChildTransforms())
        {
            t.Run<DynamicObject>(delegate (DynamicObject d)
            {
                SnakeDragonLogicVariant v = new SnakeDragonLogicVariant();
                v.Name = "Stuck";
                v.Object = d;
                result.Add(v);
            });
        }

        // Stuck objects must be dealt with first, so nothing else is offered while any remain.
        if (result.Count > 0)
        {
            // do not do other actions yet
            return result;
        }

        // While any character is snapped on the island, the only option is a quake. DoEarthQuake
        // forcibly releases snapped characters and unmounts their riders.
        if (m_SnakeIslandReg.GetSnappedCharacters().Count > 0)
        {
            SnakeDragonLogicVariant v = new SnakeDragonLogicVariant();
            v.Name = "EarthQuake";
            result.Add(v);
            return result;
        }

        foreach (DynamicObject d in m_SnakeIslandReg.GetPrisonCharacters())
        {
            SnakeDragonLogicVariant v = new SnakeDragonLogicVariant();
            v.Name = "Prison";
            v.Object = d;
            result.Add(v);
        }

        foreach (DynamicObject d in m_SnakeIslandReg.GetSmallCharacters())
        {
            SnakeDragonLogicVariant v = new SnakeDragonLogicVariant();
            v.Name = "SmallTree";
            v.Object = d;
            result.Add(v);
        }

        // Each mounted object becomes an Unmount candidate, except food, which stays lifted.
        foreach (DynamicObject d in m_SnakeIslandReg.GetMounts())
        {
            if (d.CompareTag("Food"))
            {
                // food lifted by monster
                continue;
            }

            SnakeDragonLogicVariant v = new SnakeDragonLogicVariant();
            v.Name = "Unmount";
            v.Object = d;
            result.Add(v);    
        }

        // mount random
        {
            // Mount candidates are every lair object carrying a Mount, paired with every
            // CharacterTrigger of every island character, after the filters below.
            List<SnakeDragonLogicVariant> randResult = new List<SnakeDragonLogicVariant>();

            Dictionary<string, Transform> objects = m_SnakeLairReg.GetObjects();

            List<DynamicObject> characters = m_SnakeIslandReg.GetCharacters();

            foreach (Transform t in objects.Values)
            {
                t.Run<Mount>(delegate (Mount m)
                {
                    foreach (DynamicObject d in characters)
                    {
                        int dh = d.GetComponent<DynamicObject>().GetId().GetHashCode();

                        d.RunChilds<CharacterTrigger>(delegate (CharacterTrigger tr)
                        {
                            int h = tr.GetHashCode();

                            // A pair whose summed hashes are even is dropped, so only about half
                            // of the pairs are considered. Triggers already holding something are
                            // skipped, and both the trigger and the mount must accept each other.
                            if (Mathf.Abs(dh + h) % 2 == 0)
                            {
                                return; // even / odd random
                            }

                            if (tr.GetMounted() != null)
                            {
                                // busy
                                return;
                            }

                            if (!tr.CanMount(m))
                            {
                                return;
                            }

                            if (m.CanBeMounted(tr) == false)
                            {
                                return;
                            }

                            SnakeDragonLogicVariant v = new SnakeDragonLogicVariant();
                            v.Name = "Mount";
                            // Object is the lair object itself, which is what StartNewAction
                            // stores and later filters on.
                            v.Object = t.GetComponent<DynamicObject>();
                            v.DestinationInteractableObject = tr;
                            v.SourceInteractableObject = m;
                            randResult.Add(v);

                        });
                    }
                });
            }

            // add only 5
            // because there may be too many possible

            if (randResult.Count > 0)
            {
                // Draws up to five distinct pairings without replacement. For example, with 3
                // candidates the loop adds all 3 and breaks when the list empties.
                for (int i = 0; i < 5; i++)
                {
                    int r = UnityEngine.Random.Range(0, 10000) % randResult.Count;
                    result.Add(randResult[r]);
                    randResult.RemoveAt(r);

                    if (randResult.Count == 0)
                        break;
                }
            }
        }

        // Roughly a 1 in 15 chance per call, because a uniform float in [0,15) must fall below 1.
        if (UnityEngine.Random.Range(0f, 15f) < 1f)
        {
            SnakeDragonLogicVariant v = new SnakeDragonLogicVariant();
            v.Name = "Screem";
            result.Add(v);
        }

        // Fire is offered only when no fire is already burning, and then only about 1 time in 10.
        if (CanDoFire())
        {
            if (UnityEngine.Random.Range(0f, 10f) < 1f)
            {
                SnakeDragonLogicVariant v = new SnakeDragonLogicVariant();
                v.Name = "Fire";
                result.Add(v);
            }
        }

        // An independent, roughly 1 in 15 chance of a quake, separate from the forced quake above.
        if (UnityEngine.Random.Range(0f, 15f) < 1f)
        {
            SnakeDragonLogicVariant v = new SnakeDragonLogicVariant();
            v.Name = "EarthQuake";
            result.Add(v);
        }

        // Each food item on the island becomes an EatFood candidate.
        foreach (DynamicObject d in m_SnakeIslandReg.GetFood())
        {
            SnakeDragonLogicVariant v = new SnakeDragonLogicVariant();
            v.Name = "EatFood";
            v.Object = d;
            result.Add(v);
        }

        // give food a character
        {
            List<SnakeDragonLogicVariant> randResult = new List<SnakeDragonLogicVariant>();

            foreach (DynamicObject d in m_SnakeIslandReg.GetCharacters())
            {
                // Only characters whose DynamicObject hash is even are considered for receiving
                // fruit.
                int h = d.GetComponent<DynamicObject>().GetHashCode();
                if (h % 2 == 0)
                {
                    // A character qualifies only if none of its hands holds food and at least one
                    // hand is free; each free hand then becomes a separate FruitGive candidate.
                    bool hasFood = false;
                    bool hasTrigger = false;
                    d.RunChilds<CharacterTriggerHand>(delegate (CharacterTriggerHand tr)
                    {
                        Mount m = tr.GetMounted();

                        // Implicit Unity bool check: an empty hand marks the character as able to
                        // receive fruit.
                        if (!m)
                        {
                            hasTrigger = true;
                            return;
                        }

                        if (m.GetParentObject().CompareTag("Food"))
                        {
                            hasFood = true;
                        }
                    });

                    if (!hasFood)
                    {
                        if (hasTrigger)
                        {
                            d.RunChilds<CharacterTriggerHand>(delegate (CharacterTriggerHand tr)
                            {
                                if (tr.GetMounted() == null)
                                {
                                    SnakeDragonLogicVariant v = new SnakeDragonLogicVariant();
                                    v.Name = "FruitGive";
                                    v.DestinationInteractableObject = tr;
                                    randResult.Add(v);
                                }
                            });
                        }
                    }
                }
            }

            // The same cap of five distinct random picks as for mounts.
            if (randResult.Count > 0)
            {
                // add only 5
                // because there may be too many possible

                for (int i = 0; i < 5; i++)
                {
                    int r = UnityEngine.Random.Range(0, 10000) % randResult.Count;
                    result.Add(randResult[r]);
                    randResult.RemoveAt(r);

                    if (randResult.Count == 0)
                        break;
                }
            }
        }

        // Removes every candidate whose Object matches the last one. Object-less candidates
        // survive, because m_LastVariant always has a non-null Object when set.
        if (m_LastVariant != null)
        {
            for (int i = result.Count - 1; i >= 0; i--)
            {
                if (m_LastVariant.Object == result[i].Object)
                {
                    result.RemoveAt(i);
                }
            }
        }

        return result;
    }
}
