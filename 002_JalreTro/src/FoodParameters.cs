/*
 * Holds per-food settings; a mouth can eat the food only when that mouth's type appears in
 * m_TypeCanBeEaten, and the other flags are not read here.
 */
using System.Collections.Generic;
using UnityEngine;

public class FoodParameters : MonoBehaviour
{
    public bool m_IsSpices = false;
    public List<FoodMouthType> m_TypeCanBeEaten;
    public Color m_Color = new Color(0, 0, 0, 1);
    public bool m_CanBeBaked = true;
    public bool m_CanBeBoiled = true;     
    
    public virtual bool CanEat(MouthEater eater)
    {
        return m_TypeCanBeEaten.Contains(eater.GetMouthType());
    }
}
