// Tests of job J11 (the camera: floors, zoom, point moves, secondary cameras, hidden rooms), in the scene of TestWorld.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Each case rebuilds TestWorld's scene, drives it by frames and simulated drags, and finishes with
/// NoErrors.
/// </summary>
public class CameraTests
{
    static Transform Cam { get { return TestWorld.Cam.transform; } }

    /// <summary>A lift between the floors (local heights 1 and 13), as a level holds it.</summary>
    static Transform Lift()
    {
        // The lift stays inactive while Elevator's fields are set; its platform starts at local
        // height 1, the lower floor, and the platform is returned so its height can be read.
        var go = new GameObject("Lift");
        go.SetActive(false);
        go.transform.SetParent(TestWorld.Root.transform, false);
        var platform = TestWorld.Obj("Platform", go.transform).transform;
        platform.localPosition = new Vector3(-15, 1, 0);
        TestWorld.Add<Elevator>(go, "m_ElevatorFloorPosition", new List<float> { 1, 13 }, "m_Transform", platform, "m_ElevatorCollider", platform,
            "m_LoopSound", new SoundType("LiftLoop"), "m_EndSound", new SoundType("LiftEnd"), "m_StartSound", new SoundType(""));
        go.SetActive(true);
        return platform;
    }

    [Fact]
    public void J11_FloorUpButton_GlidesTheCameraUp_WithInputBlocked_MovesTheLift_ThenHandsBackToTheUser()
    {
        // The effect and the LiftEnd sound are registered so the floor change and the lift have
        // something to play.
        TestWorld.Build();
        TestWorld.Effect(ParticleType.RockShardsLine);
        TestWorld.Sound("LiftEnd");
        var lift = Lift();
        var box = TestWorld.Item("Box", new Vector3(-3, 3, 0));
        EngineHost.Step();

        TestWorld.Drag(new Vector3(7, 2), new Vector3(7, 2), 2);                   // the up button
        EngineHost.Step();
        Assert.NotNull(TestWorld.Control.GetComponent<CameraFloorMover>());
        // The floor index changes at once, while both floors stay shown during the glide.
        Assert.Equal(1, TestWorld.Control.GetComponent<CameraFloorer>().GetCurrentFloor());
        Assert.True(TestWorld.Floors[0].gameObject.activeSelf && TestWorld.Floors[1].gameObject.activeSelf);
        // The floor change opens its own stage on the analytics stack.
        Assert.Equal("A1", alvitroLog.cacheLogStack.Peek().stage_name);
        Assert.Equal(300, Application.targetFrameRate);                            // "floor_change" keeps the frame rate up
        EngineHost.Run(0.5f);
        float y = Cam.localPosition.y;
        Assert.InRange(y, 5.5f, 16.5f);                                            // on the way
        TestWorld.Drag(new Vector3(-3, 3 + y - 5), new Vector3(0, 3 + y - 5), 2);   // touches are ignored meanwhile
        Assert.NotEqual("InputDown", TestWorld.Model(box));

        EngineHost.Run(1.5f);                                                      // 12 units at 7 per second
        // The camera starts at height 5 and rises 12, the gap between floors 1 and 13, giving 17.
        Assert.Equal(17f, Cam.localPosition.y, 0.01f);
        Assert.NotNull(TestWorld.Control.GetComponent<CameraUserMover>());
        Assert.Null(TestWorld.Control.GetComponent<CameraFloorMover>());
        EngineHost.Run(2f);                                                        // the lift starts after 0.7 s, 4 units a second
        // Once the glide and the lift are done, the lower floor is hidden.
        Assert.False(TestWorld.Floors[0].gameObject.activeSelf);
        Assert.Equal(13f, lift.localPosition.y, 0.01f);                           // the lift followed
        Assert.False(Cam.Find("Buttons/Up/FloorUp").gameObject.activeSelf);       // no floor above
        Assert.True(TestWorld.Plays(lift, "LiftEnd"));

        TestWorld.Drag(new Vector3(7, 12 + 0.8f), new Vector3(7, 12 + 0.8f), 2);   // the down button works again
        EngineHost.Step();
        // The down press takes the index back to floor 0 straight away.
        Assert.Equal(0, TestWorld.Control.GetComponent<CameraFloorer>().GetCurrentFloor());
        TestWorld.NoErrors();
    }

    [Fact]
    public void J11_InstantFloorSwitch_PlacesTheCameraAtOnce_ShowsOnlyThatFloor_LiftsJumpSilently()
    {
        TestWorld.Build();
        TestWorld.Sound("LiftEnd");
        var lift = Lift();
        EngineHost.Step();

        TestWorld.Control.SwitchFloor(5, 3f, true);                                // as a load does; past the last floor
        // Floor 5 is past the last floor, so the top one is used, giving height 17, and the 3
        // becomes the camera's x.
        Assert.Equal(new Vector3(3, 17, -10), Cam.localPosition);
        Assert.NotNull(TestWorld.Control.GetComponent<CameraUserMover>());
        // The lift is already at 13, and its end sound does not play.
        Assert.Equal(13f, lift.localPosition.y, 0.01f);
        Assert.False(TestWorld.Plays(lift, "LiftEnd"));
        // By 0.6 seconds only the chosen floor is shown.
        EngineHost.Run(0.6f);
        Assert.False(TestWorld.Floors[0].gameObject.activeSelf);
        Assert.True(TestWorld.Floors[1].gameObject.activeSelf);
        TestWorld.NoErrors();
    }

    [Fact]
    public void J11_Zoomer_SizesTheViewByTheNearestZoomSegment()
    {
        TestWorld.Build(root =>
        {
            var zone = TestWorld.Obj("ZoomZone", TestWorld.Control.transform);
            var a = TestWorld.Obj("A", zone.transform); a.transform.position = new Vector3(10, 5);
            var b = TestWorld.Obj("B", zone.transform); b.transform.position = new Vector3(14, 5);
            TestWorld.Add<CameraZoomerEntity>(zone, "m_A", a.transform, "m_B", b.transform, "m_MinDistance", 1f, "m_MaxDistance", 3f, "m_ZoomSize", 2f);
            TestWorld.Control.gameObject.AddComponent<CameraZoomer>();
        });
        // Size 5 is the default, used while far from any segment.
        Assert.Equal(5f, TestWorld.Cam.orthographicSize);                          // far from the segment

        TestWorld.Control.SetLocalPosition(new Vector3(8, 5, 0));                  // 2 from its end
        EngineHost.Step();
        // At distance 2, halfway between the minimum 1 and maximum 3, half of the zoom size 2 is
        // added: 5 + 1 = 6, and the scale follows 6 / 5 = 1.2.
        Assert.Equal(6f, TestWorld.Cam.orthographicSize, 0.001f);
        Assert.Equal(1.2f, Cam.localScale.x, 0.001f);
        TestWorld.Control.SetLocalPosition(new Vector3(12, 5.5f, 0));              // on it
        EngineHost.Step();
        // 0.5 from the segment is inside the minimum distance, so the full zoom applies: 5 + 2 =
        // 7.
        Assert.Equal(7f, TestWorld.Cam.orthographicSize, 0.001f);
        TestWorld.NoErrors();
    }

    [Fact]
    public void J11_CharacterPanelLowersTheCameraParent_AndRaisesItBack()
    {
        TestWorld.Build();
        var parent = Cam.parent;
        var mover = TestWorld.Control.GetComponent<CameraParentSelectorMover>();
        // The camera parent is lowered by 2 over about a second: partway at 0.4 seconds, at -2 by
        // 1 second, and back to 0 a second after raising.
        mover.TweenMainCamera(true);
        EngineHost.Run(0.4f);
        Assert.InRange(parent.localPosition.y, -1.99f, -0.01f);
        EngineHost.Run(0.6f);
        Assert.Equal(-2f, parent.localPosition.y, 0.001f);
        mover.TweenMainCamera(false);
        EngineHost.Run(1f);
        Assert.Equal(0f, parent.localPosition.y, 0.001f);
        TestWorld.NoErrors();
    }

    [Fact]
    public void J11_PointMover_GlidesToItsPointAfterTheDelay_ThenBackToTheFloorAndTheUser()
    {
        TestWorld.Build();
        var mover = TestWorld.Control.ChangeMover<CameraPointMover>();             // as the compositor starts it
        mover.SetTargetPosition(new Vector2(6, 7));
        mover.SetBackToGameXOffset(-2);
        mover.SetDelay(0.3f);
        EngineHost.Run(0.25f);
        // Before the 0.3-second delay ends the camera has not moved from its base (0,5,-10).
        Assert.Equal(new Vector3(0, 5, -10), Cam.localPosition);
        EngineHost.Run(4f);
        // The target is checked in world position.
        Assert.Equal(6f, Cam.position.x, 0.01f);
        Assert.Equal(7f, Cam.position.y, 0.01f);

        Cam.parent.localPosition = new Vector3(0, -2, 0);                         // the character panel lowers the camera parent meanwhile
        mover.MoveToGame();
        EngineHost.Run(4f);
        // Local x is 6 plus the offset -2 = 4, and local y is the base 5, even though the parent
        // was lowered to -2.
        Assert.Equal(4f, Cam.localPosition.x, 0.01f);                              // the base height, shifted back by the offset
        Assert.Equal(5f, Cam.localPosition.y, 0.01f);
        Assert.Null(TestWorld.Control.GetComponent<CameraPointMover>());
        Assert.NotNull(TestWorld.Control.GetComponent<CameraUserMover>());
        TestWorld.NoErrors();
    }

    [Fact]
    public void J11_SecondaryCameras_ShowOnlyTheVisiblePartOfTheirBox()
    {
        Camera viewport = null, window = null;
        TestWorld.Build(root =>
        {
            // A box 8 x 4 centred at (0,0) whose lower half is below the screen (the view is y 0..10).
            var lb = TestWorld.Obj("LB", root.transform); lb.transform.position = new Vector3(-4, -2, 0);
            var rt = TestWorld.Obj("RT", root.transform); rt.transform.position = new Vector3(4, 2, 0);
            var vp = TestWorld.Obj("Viewport", root.transform);
            viewport = vp.AddComponent<Camera>();
            viewport.orthographic = true;
            TestWorld.Add<CameraSetViewport>(vp, "m_Mul", 2f, "m_Size", 2f, "m_Aspect", 2f, "m_LeftBottom", lb.transform, "m_RightTop", rt.transform, "m_Camera", viewport);
            // A window box x 6..12, y 2..6 at depths -1 and 1, of which the view shows x 6..8.9.
            var wlb = TestWorld.Obj("WLB", root.transform); wlb.transform.position = new Vector3(6, 2, -1);
            var wrt = TestWorld.Obj("WRT", root.transform); wrt.transform.position = new Vector3(12, 6, 1);
            window = TestWorld.Obj("Window", root.transform).AddComponent<Camera>();
            window.orthographic = true;
            TestWorld.Add<CameraSetResolution>(window.gameObject, "m_LeftBottom", wlb.transform, "m_RightTop", wrt.transform, "m_Camera", window);
        });
        EngineHost.Step();

        // Only the top half of the box, y 0..2 and x -4..4, is on screen: centre (0,1), half
        // height 1, aspect 8 / 2 = 4.
        Assert.Equal(new Vector3(0, 1, 0), viewport.transform.position);           // the centre of the visible part
        Assert.Equal(1f, viewport.orthographicSize, 0.001f);
        Assert.Equal(4f, viewport.aspect, 0.001f);
        // The view's right edge is half its height, 5, times the screen aspect 1920 / 1080, about
        // 8.89.
        float right = 5 * 1920f / 1080;
        // The visible window part x 6..8.89, y 2..6 has its centre at ((6 + 8.89) / 2, 4), with z
        // midway between -1 and 1, and half its height 4 gives size 2.
        Assert.Equal(new Vector3((6 + right) / 2, 4, 0), window.transform.position);
        Assert.Equal(2f, window.orthographicSize, 0.001f);
        TestWorld.NoErrors();
    }

    [Fact]
    public void J11_RoomSwitch_HidesTheRoomOffScene_AndBringsItBackWithItsBodiesAndCamera()
    {
        Transform room = null;
        PhysicsBody wall = null;
        Camera roomCam = null;
        BoxCollider2D door = null;
        ElevatorRoomSwitch lever = null;
        TestWorld.Build(root =>
        {
            var park = TestWorld.Obj("Park", root.transform); park.transform.position = new Vector3(100, 100, 0);
            TestWorld.Add<HiddenObjects>(TestWorld.Obj("HiddenObjects", root.transform), "m_Destination", park.transform);
            room = TestWorld.Obj("Room", TestWorld.Floors[0]).transform;
            room.position = new Vector3(10, 3, 0);
            wall = TestWorld.Body(room.gameObject, "Wall", PhysicsBodyType.Click, Vector2.one);
            roomCam = TestWorld.Obj("RoomCamera", room).AddComponent<Camera>();
            door = room.gameObject.AddComponent<BoxCollider2D>();
            var candidates = TestWorld.Add<HideCandidates>(TestWorld.Obj("Candidates", root.transform), "Transforms", new List<Transform> { room },
                "m_Colliders", new List<Collider2D> { door });
            var go = TestWorld.Obj("Lever", root.transform);
            go.transform.position = new Vector3(-8, 3, 0);
            TestWorld.Body(go, "Click", PhysicsBodyType.Click, Vector2.one);
            TestWorld.Add<ElevatorRoomSwitch>(go, "m_Animation1", Pieces.TwoState("Handle", go.transform), "m_Animation2", Pieces.TwoState("Doors", go.transform), "m_Candidates", candidates);
            lever = go.GetComponent<ElevatorRoomSwitch>();
        });
        EngineHost.Step();
        // The room starts parked under Park, with its camera, body and door collider all off.
        Assert.Equal("Park", room.parent.name);                                     // off at the start
        Assert.False(roomCam.enabled || wall.IsEnabled() || door.enabled);

        TestWorld.Drag(new Vector3(-8, 3), new Vector3(-8, 3), 2);
        Assert.Equal("Park", room.parent.name);                                     // the doors are still moving
        // Once the doors finish, the room is back on floor 0 at its original position, with
        // everything switched on.
        EngineHost.Run(1f);
        Assert.Same(TestWorld.Floors[0], room.parent);
        Assert.Equal(new Vector3(10, 3, 0), room.position);
        Assert.True(roomCam.enabled && wall.IsEnabled() && door.enabled);

        TestWorld.Drag(new Vector3(-8, 3), new Vector3(-8, 3), 2);
        // On closing, touch is cut at once, but the room stays visible until the doors finish.
        Assert.Same(TestWorld.Floors[0], room.parent);                             // seen while closing, but not touchable
        Assert.False(wall.IsEnabled() || door.enabled);
        EngineHost.Run(1f);
        // After the close, the room is parked again and its camera is off.
        Assert.Equal("Park", room.parent.name);
        Assert.False(roomCam.enabled);
        TestWorld.NoErrors();
    }
}
