/*
 * Turns the dragon's Animation components on in game mode and off in GUI mode; entering the GUI
 * also switches off fire and flip. Enabling takes effect at once, while disabling waits ten
 * FixedUpdate steps. PostCharacterCreate collects the child Animation components into the array
 * that is toggled.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ColorDragonSelectificator : CharacterSelectificator
{
    [SerializeField]
    protected Animation[]           m_Animations;

    protected int                   m_Refresh;
    protected bool                  m_Enabled;

    protected void Animate(bool e)
    {
        m_Enabled = e;
        if (!e)
        {
            // A SetGame or ResetState call within those ten steps sets the counter to zero, which
            // cancels the pending disable.
            m_Refresh = 10;
        }
        else
        {
            foreach( Animation a in m_Animations )
                a.enabled = m_Enabled;
            m_Refresh = 0;
        }
    }

    public override void SetGame()
    {
        base.SetGame();
        Animate(true);
    }

    public override void SetGui()
    {
        base.SetGui();
        Animate(false);

        RunChilds<ColorDragonFire>( delegate( ColorDragonFire f )
        {
            f.EnableFire(false);
        } );

        Run<ColorDragonFlipDragger>( delegate( ColorDragonFlipDragger f )
        {
            f.SetFlip(false);
        } );
    }

    public override void ResetState()
    {
        base.ResetState();
        Animate(true);
    }


    protected void AddAnimation( Animation a )
    {
        if (m_Animations == null)
            m_Animations = new Animation[0];
        // Appends by rebuilding the array, so an Animation collected twice is added twice.
        List<Animation> l = m_Animations.ToList();
        l.Add( a );
        m_Animations = l.ToArray();
        
    }

    protected void FixedUpdate()
    {
        if (m_Refresh>0)
        {
            m_Refresh--;
            // This runs once, as the counter reaches zero, and applies whichever state was last
            // requested.
            if (m_Refresh<=0)
            {
                foreach( Animation a in m_Animations )
                    a.enabled = m_Enabled;
            }
        }
    }


    public void PostCharacterCreate()
    {
        RunChilds<Animation>( delegate( Animation a )
        {
            AddAnimation(a);
        } );
    }
}
