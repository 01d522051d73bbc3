// J06: save and restore the world (autosave on pause, focus loss and quit; SinglePlayerRoutine with the shared save,
// the default world, component states, dated additions, resets).
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class SaveTests
{
    readonly ITestOutputHelper m_Out;
    public SaveTests(ITestOutputHelper o) { m_Out = o; }

    static Transform Floor(int i) => GameObject.Find("Pandora").transform.Find("Floor" + i);

    // A box dropped on a floor, made as the game makes its objects (a deactivated copy with a fresh id), coloured.
    static DynamicObject Drop(Transform parent, int color)
    {
        var go = RegistratorNamesAndIds.InstantiateObject(FlowScene.BoxPrefab, parent);
        go.SetActive(true);
        go.GetComponent<CompositorObjectcolor>().SetColor(color);
        return go.GetComponent<DynamicObject>();
    }

    static int Color(DynamicObject o) => o.GetComponent<CompositorObjectcolor>().GetState() is IntMicroSaveData d ? d.ValueI : -99;

    [Fact]
    public void J06_PauseSavesTheWorld_AndTheNextStartRestoresIt()
    {
        string data = FlowScene.BootIntoWorld();
        var box = Drop(Floor(1), 3);
        box.transform.localPosition = new Vector3(4, 2, 0);
        string id = box.GetId();
        EngineHost.Pause(true);
        foreach (var l in FlowScene.Log) m_Out.WriteLine(l);
        Assert.True(File.Exists(Path.Combine(data, "keychain-Save_Pandora.dat")));

        FlowScene.Log.Clear();
        FlowScene.BootIntoWorld(data);
        foreach (var l in FlowScene.Log) m_Out.WriteLine(l);
        var back = RegisterManager.Instance.GetComponent<DynamicObjectsRegistrator>().GetObjectByKey(id);
        Assert.NotNull(back);
        Assert.Equal(Floor(1), back.transform.parent);
        Assert.Equal(new Vector3(4, 2, 0), back.transform.localPosition);
        Assert.Equal(3, Color(back));
    }
}
