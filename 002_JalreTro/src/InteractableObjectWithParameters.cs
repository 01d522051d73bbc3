/*
 * An interactable that carries a DataObject asset. GetConvertedParameters returns the asset as the
 * requested type, or null when it is missing or of another type.
 */
using UnityEngine;

public class InteractableObjectWithParameters : InteractableObject
{
    [SerializeField]
    public DataObject m_ParameterObject;

    public T GetConvertedParameters<T>() where T : DataObject
    {
        if (m_ParameterObject == null)
        {
            return null;
        }

        if (m_ParameterObject is T == false)
        {
            return null;
        }

        return (T)m_ParameterObject;
    }

    public void SetParameters(DataObject prm)
    {
        m_ParameterObject = prm;
    }
}
