// Tests of jobs J09 (snap into holders and release) and J10 (spawn objects from creators), in the scene of TestWorld.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SnapTests
{
    /// <summary>A draggable item that snaps: TestWorld.Item plus its Snapper and a Snapper body.</summary>
    static GameObject Snappable(string name, Vector3 at, float width = 1f)
    {
        var go = TestWorld.Item(name, at);
        go.SetActive(false);
        TestWorld.Add<Snapper>(go, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapper>());
        TestWorld.Add<ObjectBottom>(go, "m_Width", width);
        TestWorld.Body(go, "SnapBody", PhysicsBodyType.Snapper, new Vector2(width, 1));
        go.SetActive(true);
        return go;
    }

    /// <summary>A static object holding a holder of type T with `slots` spots 1 apart (left to right from `at`), and a
    /// SnapperHolder body around them. The holder's data accepts the names given.</summary>
    static T Holder<T>(string name, Vector3 at, int slots, params object[] fields) where T : SnapperHolder
    {
        return Holder<T>(name, at, slots, null, fields);
    }

    static T Holder<T>(string name, Vector3 at, int slots, System.Action<GameObject> extra, params object[] fields) where T : SnapperHolder
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(TestWorld.Root.transform, false);
        go.transform.position = at;
        go.AddComponent<StaticObject>();
        var spots = new List<Transform>();
        for (int i = 0; i < slots; i++)
        {
            var s = TestWorld.Obj("Slot" + i, go.transform);
            s.transform.localPosition = new Vector3(i, 0, 0);
            spots.Add(s.transform);
        }
        var data = ScriptableObject.CreateInstance<DataSnapperHolder>();
        data.m_SnapNames.Add("Box");
        data.m_Effect = ParticleType.MagicDust;
        var h = TestWorld.Add<T>(go, "m_SnapTransforms", spots, "m_SnapTransformName", "", "m_ConcurentSnapperHolders", new SnapperHolder[0],
            "m_ParameterObject", data);
        for (int i = 0; i + 1 < fields.Length; i += 2) TestWorld.Set(h, (string)fields[i], fields[i + 1]);
        TestWorld.Body(go, "HolderBody", PhysicsBodyType.SnapperHolder, new Vector2(slots + 1, 1.5f), new Vector2((slots - 1) * 0.5f, 0));
        extra?.Invoke(go);
        go.SetActive(true);
        return h;
    }

    static void World()
    {
        TestWorld.Build();
        TestWorld.Sound(CastleSounds.Snap);
        TestWorld.Effect(ParticleType.MagicDust);
    }

    [Fact]
    public void J09_DroppedOnAHolder_SnapsIntoTheNearestFreeSpot_WithEffects_AndReleasesWhenPicked()
    {
        World();
        var shelf = Holder<SnapperHolder>("Shelf", new Vector3(5, 5, 0), 3);
        var box = Snappable("Box", new Vector3(-2, 3, 0));
        EngineHost.Step();

        TestWorld.Drag(new Vector3(-2, 3), new Vector3(6.2f, 4.4f));              // the box hangs 0.6 under the finger
        Assert.Equal("Snap", TestWorld.Model(box));
        EngineHost.Run(0.6f);
        Assert.Equal("IdleAfterSnap", TestWorld.Model(box));
        Assert.Same(shelf.GetSnapTransforms()[1], box.transform.parent);
        Assert.Equal(new Vector3(6, 5, 0), box.transform.position);
        Assert.Same(shelf, box.GetComponent<Snapper>().GetSnapperHolder());
        Assert.True(TestWorld.Plays(shelf.transform, CastleSounds.Snap));
        Assert.NotNull(GameObject.Find("MagicDust(Clone)"));

        TestWorld.Drag(new Vector3(6, 5), new Vector3(-3, 5));
        Assert.Null(box.GetComponent<Snapper>().GetSnapperHolder());
        EngineHost.Run(1.5f);
        Assert.Equal("IdleGround", TestWorld.Model(box));
        Assert.Equal(new Snapper[3], shelf.GetSnappedSnappers());
        Assert.Empty(TestWorld.Errors);
    }

    [Fact]
    public void J09_Snapper_TakesTheFrontmostHolderThatAccepts()
    {
        World();
        var back = Holder<SnapperHolder>("Back", new Vector3(6, 5, 0), 1);
        var chosen = Holder<SnapperHolder>("Chosen", new Vector3(6, 5, -0.2f), 1);
        var full = Holder<SnapperHolder>("Full", new Vector3(6, 5, -1), 1);
        TestWorld.Obj("Occupant", full.GetSnapTransforms()[0]).AddComponent<Snapper>();
        var other = Holder<SnapperHolder>("Other", new Vector3(6, 5, -0.5f), 1);
        other.Parameters().m_SnapNames.Clear();
        Holder<SnapperHolder>("Concurrent", new Vector3(6, 5, -0.9f), 1, "m_ConcurentSnapperHolders", new SnapperHolder[] { full });
        Holder<SnapperHolder>("Hidden", new Vector3(7, 5, -0.8f), 1);                 // behind a block
        TestWorld.PolyBody("Block", new Vector3(7, 5, -2), PhysicsBodyType.InteractionBlockInvertDirection,
            new[] { new Vector2(-0.3f, -0.3f), new Vector2(0.3f, -0.3f), new Vector2(0.3f, 0.3f), new Vector2(-0.3f, 0.3f) }).transform.position = new Vector3(7, 5, -2);
        var box = Snappable("Box", new Vector3(-2, 3, 0));
        EngineHost.Step();

        TestWorld.Drag(new Vector3(-2, 3), new Vector3(6, 4.4f)));
        EngineHost.Run(0.6f);
        Assert.Equal("Chosen/Slot0", box.transform.parent.parent.name + "/" + box.transform.parent.name);
        Assert.Empty(TestWorld.Errors);
    }
}
