// Tests that prove mends of slips a reading found (/work/shared/READING.md), for jobs whose own test files other
// helpers hold; each under a comment naming its job.
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static TestWorld;

public class ReadingFixesTests
{
    // ---- J26 world props: the sky's clouds (CloudsMover) ----
    [Theory]
    [InlineData(2f)]
    [InlineData(-2f)]
    public void J26_Clouds_LeaveOnlyWhenPastTheFarMarker_AndComeBackFromBeyondTheNearOne(float speed)
    {
        // Markers at x -10 and 10; a cloud 4 wide starts inside the view, 2 from the edge it drifts to.
        float start = speed > 0 ? -8 : 8;
        Transform cloud = null;
        Build(root =>
        {
            var sky = Obj("Sky", root.transform);
            var l = Obj("L", sky.transform); l.transform.position = new Vector3(-10, 8, 0);
            var r = Obj("R", sky.transform); r.transform.position = new Vector3(10, 8, 0);
            var c = Obj("Cloud", sky.transform);
            c.transform.position = new Vector3(start, 8, 0);
            var sr = c.AddComponent<SpriteRenderer>();
            sr.sprite = Sprite.Create(new Texture2D(128, 64), new Rect(0, 0, 128, 64), new Vector2(0.5f, 0.5f), 32);
            Add<CloudsMover>(sky, "m_Speed", speed, "m_Renderers", new List<Renderer> { sr }, "m_L", l.transform, "m_R", r.transform);
            cloud = c.transform;
        });
        float last = start;
        for (int i = 0; i < 300 && Mathf.Abs(cloud.position.x - last) < 1; i++) { last = cloud.position.x; EngineHost.Step(); }
        // It wrapped once wholly out of view (centre 2 past the far marker) and re-enters wholly outside the other side.
        Assert.InRange(Mathf.Abs(last), 11.9f, 12.1f);
        Assert.Equal(Mathf.Sign(speed) * 12f, cloud.position.x, 3);
        NoErrors();
    }

    // ---- J26 world props: the diamond shop's scrolling shelf (LoopingShelfButton) ----
    [Fact]
    public void J26_ShopShelf_ItemsAreOffWhileItScrolls_AndBackOnceItStops()
    {
        PhysicsBody item = null;
        Vector3 at = new Vector3(5, 3, 0);
        Build(root =>
        {
            var shelf = Obj("Shelf", root.transform);
            var slots = Obj("Slots", shelf.transform);
            item = Body(Obj("Slot0", slots.transform), "Item", PhysicsBodyType.Click, Vector2.one);
            var scroll = Obj("Scroll", shelf.transform);
            var clip = scroll.AddComponent<Animation>();
            clip.AddClip(new AnimationClip("Scroll", 1f), "Scroll");
            clip.clip = clip.GetClip("Scroll");
            var button = Obj("Button", shelf.transform);
            button.transform.position = at;
            Body(button, "Click", PhysicsBodyType.Click, Vector2.one);
            Add<LoopingShelfButton>(button, "m_SnapperHoldersRoot", slots.transform, "m_Animation", Add<OptiMomentFactorAnimation>(scroll, "m_Animation", clip),
                "m_Speed", 50f, "m_Direction", 1f, "m_ShelfCount", 4);
        });
        Input.SetTouch(0, Screen(at), TouchPhase.Began); EngineHost.Step();
        for (int i = 0; i < 10; i++) { Input.SetTouch(0, Screen(at), TouchPhase.Stationary); EngineHost.Step(); }
        Assert.False(item.IsEnabled());                         // the shelf turns under the finger
        Input.SetTouch(0, Screen(at), TouchPhase.Ended); EngineHost.Step();
        EngineHost.Run(1f);
        Assert.True(item.IsEnabled());                          // stopped on the next shelf
        NoErrors();
    }
}
