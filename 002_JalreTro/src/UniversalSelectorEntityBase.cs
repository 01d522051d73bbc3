/*
 * Base for one item in a selector strip: the view places it with Move at a local x offset and
 * hit-tests presses with CanSelect. The base Compare returns 0, IsPressed returns false and Eject
 * returns null.
 */
using UnityEngine;


public class UniversalSelectorEntityBase : AdvancedMonoBehaviour
{
    [SerializeField]
    protected float m_Width;

    protected Vector3 m_Position;

    public virtual float GetWidth()
    {
        return m_Width;
    }

    public virtual int Compare( UniversalSelectorEntityBase a )
    {
        return 0;
    }

    public virtual bool IsPressed()
    {
        return false;
    }

    public virtual void FinalizeMove()
    {
        transform.localPosition = m_Position;
    }

    public void Move( float x, int index )
    {
        m_Position = new Vector3(x, 0.0f, 0.0f);
        FinalizeMove();
    }

    public bool CanSelect(Vector3 position)
    {
        Vector3 startPos = transform.position;
        float globalScale = transform.lossyScale.x;
        float width = m_Width * globalScale;

        // The hit box extends right from the entity's position by its scaled width, and 5 units
        // down. Position (2, 0), width 3 and scale 0.5 accept x in (2, 3.5) and y in (-5, 0), with
        // the bounds excluded.
        if (startPos.x < position.x && position.x < startPos.x + width)
        {
            if (startPos.y - 5.0f < position.y && position.y < startPos.y)
            {
                return true;
            }
        }

        return false;
    }

    public virtual GameObject Eject( int fingerIndex )
    {
        return null;
    }
}
