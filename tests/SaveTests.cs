// J06: save and restore the world (autosave on pause, focus loss and quit; SinglePlayerRoutine with the shared save,
// the default world, component states through GetState/ApplyState, dated additions, resets).
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveTests
{
    /// <summary>
    /// Looked up by name on every use, so after a second boot it finds the freshly loaded world
    /// rather than the one from before.
    /// </summary>
    static Transform World => GameObject.Find("Pandora").transform;
    static Transform Floor0 => World.Find("Floor0/Dynamic");
    /// <summary>
    /// For example, Key(data, "Save_Pandora") gives data/keychain-Save_Pandora.dat, the file the
    /// tests look for after an autosave.
    /// </summary>
    static string Key(string data, string key) => Path.Combine(data, "keychain-" + key + ".dat");
    static DynamicObject ById(string id) => RegisterManager.Instance.GetComponent<DynamicObjectsRegistrator>().GetObjectByKey(id);
    /// <summary>
    /// Compares each registry key after TruncateId against the prefab name, so every box counts
    /// whatever id it was given.
    /// </summary>
    static int Count(string prefab) => RegisterManager.Instance.GetComponent<DynamicObjectsRegistrator>().GetObjects().Keys.Count(k => RegistratorNamesAndIds.TruncateId(k) == prefab);

    // An object dropped into the world, made as the game makes its objects (a deactivated copy with a fresh id).
    static DynamicObject Drop(Transform parent, int color)
    {
        var go = RegistratorNamesAndIds.InstantiateObject(FlowScene.BoxPrefab, parent);
        // The copy comes back deactivated, so it is switched on before its colour is set.
        go.SetActive(true);
        go.GetComponent<CompositorObjectcolor>().SetColor(color);
        return go.GetComponent<DynamicObject>();
    }

    /// <summary>
    /// Reads the colour through GetState, the same state the save stores, so after a reload it
    /// checks what ApplyState put back.
    /// </summary>
    static int Color(DynamicObject o) => ((IntMicroSaveData)o.GetComponent<CompositorObjectcolor>().GetState()).ValueI;

    [Theory]
    [InlineData("pause")]
    [InlineData("focus")]
    [InlineData("quit")]
    public void J06_AutoSave_OnPauseFocusLossOrQuit_AndTheNextStartRestoresTheWorld(string trigger)
    {
        // The returned data folder is passed to the second boot, which then reads the saves
        // written here.
        string data = FlowScene.BootIntoWorld();
        var box = Drop(Floor0, 3);
        box.transform.localPosition = new Vector3(4, 2, 0);
        string id = box.GetId();
        // No save exists before the trigger, so the file found afterwards can only have been
        // written by that trigger.
        Assert.False(File.Exists(Key(data, "Save_Pandora")));
        if (trigger == "pause") EngineHost.Pause(true);
        else if (trigger == "focus") EngineHost.Focus(false);
        else EngineHost.Quit();
        Assert.Contains(id, File.ReadAllText(Key(data, "Save_Pandora")));

        FlowScene.BootIntoWorld(data);
        var back = ById(id);
        Assert.Equal(Floor0, back.transform.parent);
        Assert.Equal(new Vector3(4, 2, 0), back.transform.localPosition);
        Assert.Equal(3, Color(back));
        // Loading leaves the world save in place rather than using it up.
        Assert.True(File.Exists(Key(data, "Save_Pandora")));
    }

    [Fact]
    public void J06_Load_RebuildsObjects_InTheSavedOrder_AndInsideTheirParents()
    {
        string data = FlowScene.BootIntoWorld();
        var boxes = new[] { Drop(Floor0, 1), Drop(Floor0, 2), Drop(Floor0, 3) };
        // The inner box sits under the first box's Slot child, so its parent exists only once the
        // first box has been rebuilt.
        string inner = Drop(boxes[0].transform.Find("Slot"), 4).GetId();
        var ids = boxes.Select(b => b.GetId()).ToArray();
        EngineHost.Pause(true);

        FlowScene.BootIntoWorld(data);
        // Floor0's children must come back in creation order; this compares their names with the
        // ids, so each restored object is expected to be named by its id.
        Assert.Equal(ids, Floor0.Cast<Transform>().Select(t => t.name).ToArray());
        Assert.Equal(new[] { 1, 2, 3 }, ids.Select(i => Color(ById(i))).ToArray());
        Assert.Equal(ById(ids[0]).transform.Find("Slot"), ById(inner).transform.parent);
        Assert.Equal(4, Color(ById(inner)));
    }

    [Fact]
    public void J06_SharedObjects_GoToTheSharedSave_NotTheWorldSave_AndComeBack()
    {
        string data = FlowScene.BootIntoWorld();
        // One box goes under Shared and one under Floor0, so each save file has one id to hold and
        // one to leave out.
        string shared = Drop(World.Find("Shared"), 5).GetId(), own = Drop(Floor0, 6).GetId();
        EngineHost.Pause(true);
        string share = File.ReadAllText(Key(data, "ProjectShare")), world = File.ReadAllText(Key(data, "Save_Pandora"));
        Assert.Contains(shared, share);
        Assert.DoesNotContain(own, share);
        Assert.Contains(own, world);
        Assert.DoesNotContain(shared, world);

        FlowScene.BootIntoWorld(data);
        Assert.Equal(World.Find("Shared"), ById(shared).transform.parent);
        Assert.Equal(5, Color(ById(shared)));
        Assert.Equal(6, Color(ById(own)));
    }

    [Theory]
    [InlineData("Save_Pandora")]
    [InlineData("ProjectShare")]
    public void J06_BrokenSave_WipesEverySave_AndTheDefaultWorldLoads(string broken)
    {
        string data = FlowScene.BootIntoWorld();
        Drop(World.Find("Shared"), 5);
        Drop(Floor0, 6);
        EngineHost.Pause(true);
        // Writes cut-off JSON over one of the two saves after both have been written.
        File.WriteAllText(Key(data, broken), "{\"DynamicObjects\":[{\"Id\":");

        FlowScene.BootIntoWorld(data);
        // Both saves are gone, not only the broken one.
        Assert.False(new SaveLoadRoutineBase().HasSaves());
        Assert.Equal(1, Count("Box"));                                               // the default world's own
        Assert.Equal(0, CameraControll.Instance.GetComponent<CameraFloorer>().GetCurrentFloor());
    }

    // The seasonal list: a gift for Pandora in date, a box for Pandora out of date, a box for another world; Pandora's
    // default world empty (its own box and gift would count as the additions already there).
    static void RegisterAdditions()
    {
        // The default level is empty, so any Gift or Box found can only have come from the
        // additions list.
        Resources.Register("Save/Pandora/Default/0_Pandora_DefaultLevelData", new TextAsset("{\"DynamicObjects\":[],\"ObjectsStates\":[]}"));
        // The first and third entries have a wide From–To span, while the second spans only 1 to 2
        // and is the out-of-date one.
        Resources.Register("Save/Additionals/AdditionalsByDate", new TextAsset("{\"Objects\":[" +
            "{\"From\":0,\"To\":99991231,\"Save\":\"Gift\",\"Project\":\"Pandora\"}," +
            "{\"From\":1,\"To\":2,\"Save\":\"Box\",\"Project\":\"Pandora\"}," +
            "{\"From\":0,\"To\":99991231,\"Save\":\"Box\",\"Project\":\"Valley\"}]}"));
        // Each addition holds one object with id n%1, placed under Pandora/Floor0.
        foreach (var n in new[] { "Gift", "Box" })
            Resources.Register("Save/Additionals/" + n, new TextAsset("{\"DynamicObjects\":[{\"Id\":\"" + n + "%1\",\"Path\":\"Pandora/Floor0\"," +
                "\"Scale\":{\"x\":1,\"y\":1,\"z\":1}}],\"ObjectsStates\":[]}"));
    }

    [Fact]
    public void J06_DatedAdditions_ComeInsideTheirDates_IntoTheirWorld_Once()
    {
        string data = FlowScene.Boot(false);
        // Registered after booting but before stepping into the world, so the resources exist when
        // the world first loads.
        RegisterAdditions();
        Assert.True(FlowScene.StepUntil(FlowScene.InWorld));
        Assert.Equal(1, Count("Gift"));
        // No box appears: the Pandora box is out of date, and the other box belongs to Valley.
        Assert.Equal(0, Count("Box"));
        EngineHost.Pause(true);

        FlowScene.Boot(false, data);
        RegisterAdditions();
        Assert.True(FlowScene.StepUntil(FlowScene.InWorld));
        // The same data folder and the same list still give one gift, so an addition that was
        // already brought in is not added again.
        Assert.Equal(1, Count("Gift"));
    }
}
