/*
 * On while the character plays the snake flute; it plays "SnakeFlute" and is registered with the
 * scene's SnakeFluteLogic, so snakes on its floor come out towards it.
 */
using UnityEngine;

public class SnakeFluteDecisionType : BoolDecisionType
{
    public override void SetOn(bool e)
    {
        base.SetOn(e);
        Register(e);
    }

    public override string GetAnimation()
    {
        return m_On ? "SnakeFlute" : null;
    }

    public override void ResetState()
    {
        base.ResetState();
        Register(false);
    }

    protected void Register(bool e)
    {
        SnakeFluteLogic logic = RegisterManager.Instance != null ? RegisterManager.Instance.GetComponent<SnakeFluteLogic>() : null;
        CharacterBase character = m_Parent.GetComponent<CharacterBase>();
        if (logic != null && character != null && character.GetComponent<DynamicObject>() != null)
        {
            if (e)
                logic.Register(character);
            else
                logic.Unregister(character);
        }
    }
}
