/*
 * Spider eyes that follow things. Each frame, both eyes turn toward the final object in the drag
 * registrator's collection. While the spider is held, the eyes also jump to random angles every
 * 0.5 to 1.5 seconds, and a Wow expression repeats every 3 seconds. Release stops both loops,
 * plays the release sound and sets both eyes to a fixed angle.
 */
using UnityEngine;
using System.Linq;
using System.Collections;

public class SpiderEyeTracking : InteractableObject
{
    Transform m_LeftEye;
    Transform m_RightEye;
    
    int m_LastRandom;

    /// <summary>
    /// The model for each key is looked up by the base class when CreatePlacementModel is called
    /// with that key.
    /// </summary>
    protected override void Init()
    {
        base.Init();

        m_LeftEye = transform.Find("Eyes/LeftOpen");
        m_RightEye = transform.Find("Eyes/RightOpen");
    }

    void Update()
    {
        var con = RegisterManager.Instance.GetComponent<DragObjectsRegistrator>().GetObjects();
        if (con.Count > 0)
        {
            // Last() takes the final entry in the collection's enumeration order.
            var obj = con.Last().Value;
            float angle = GetRelativeAngle(m_LeftEye.position, obj.GetTransform().position);
            RotateEye(true, false, angle);
             angle = GetRelativeAngle(m_RightEye.position, obj.GetTransform().position);
             RotateEye(false, true, angle);
        }
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        
        this.Run<CharacterEmotions>(e => e.PlayExpression(ExpressionType.Neutral_NoSound, false, false, 1));
        
        // Started on every press; ActionUp's StopAllCoroutines is what ends them.
        StartCoroutine(JumpyEyes());
        StartCoroutine(LoopVocals());
    }


    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);
        StopAllCoroutines();
        
        SoundManager.Instance.CreateAudio(CastleSounds.Floor1.SpiderRelease, 0, false, transform);
        
        // Gives both eyes a z rotation of 30 degrees.
        RotateEye(true, true, -150);
    }

    void RotateEye(bool left, bool right,  float angle)
    {
        // Eyes are rotated by 180 + angle; for example, a target straight above (90) gives z =
        // 270.
        if (left) m_LeftEye.localEulerAngles = new Vector3(0, 0, 180 + angle);
        if (right) m_RightEye.localEulerAngles = new Vector3(0, 0, 180 + angle);
    }

    private float GetRelativeAngle(Vector2 origin, Vector2 TouchPoint)
    {
        Vector2 diff = TouchPoint - origin;
        float Angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
        // Atan2 returns -180 to 180, and negatives are shifted up; for example, -90 becomes 270.
        Angle = (Angle < 0) ? 360 + Angle : Angle;
        return Angle;
    }
    
    IEnumerator JumpyEyes()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(0.5f, 1.5f));
            // With integer arguments, the angle is a whole number from 0 to 359.
            float angle = Random.Range(0, 360);
            
            RotateEye(true, true, angle);

        }
    }
    
    IEnumerator LoopVocals()
    {
        while (true)
        {
            this.Run<CharacterEmotions>(e => e.PlayExpression(ExpressionType.Wow, false, false, 1));
            
            yield return new WaitForSeconds(3);
        }
    }

    public override void ResetState()
    {
        base.ResetState();
        // Stops the loops without the release sound or the eye reset that ActionUp performs.
        StopAllCoroutines();
    }
}
