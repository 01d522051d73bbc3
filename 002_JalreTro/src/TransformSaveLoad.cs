/*
 * Saves the local position, Euler rotation and scale of each child returned by GetChildTransforms
 * into a JSON file under ExportedObj/, and writes those values back by matching child names. The
 * file is named either by the inspector field Name or by the truncated id of the
 * InteractableObject that owns this transform. A save and a load therefore find each other's files
 * only when both use the same naming button pair.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class TransformSaveLoad : AdvancedMonoBehaviour
{
    [SerializeField]
    protected string Name;
    [Button("Save by name")]
    protected void SaveByName()
    {
        Save(Name, transform);
    }
    [Button("Load by name")]
    protected void LoadByName()
    {
        Load(Name, transform);
    }
    [Button("Save as object")]
    protected void SaveAsObject()
    {
        string id = RegistratorNamesAndIds.TruncateId(InteractableObject.StaticGetParentObject(transform).GetId());
        Save(id, transform);
    }
    [Button("Load as object")]
    protected void LoadAsObject()
    {
        string id = RegistratorNamesAndIds.TruncateId(InteractableObject.StaticGetParentObject(transform).GetId());
        Load(id, transform);
    }

    protected void Save(string name, Transform t)
    {
        // Save overwrites any existing file with this name, and File.WriteAllText throws if the
        // ExportedObj folder does not exist relative to the working directory.
        Transform[] children = t.GetChildTransforms();
        var data = new TransformSaveLoadData();
        data.Path = new string[children.Length];
        data.Position = new Vector3[children.Length];
        data.Rotation = new Vector3[children.Length];
        data.Scale = new Vector3[children.Length];
        for (int i = 0; i < children.Length; ++i)
        {
            data.Path[i] = children[i].name;
            data.Position[i] = children[i].transform.localPosition;
            data.Rotation[i] = children[i].transform.localEulerAngles;
            data.Scale[i] = children[i].transform.localScale;
        }
        string dataStr = JsonUtility.ToJson(data);
        System.IO.File.WriteAllText("ExportedObj/" + name, dataStr);
        Debug.Log("Save " + name);
    }
    protected void Load(string name, Transform t)
    {
        Transform[] children = t.GetChildTransforms();
        // Throws if the file is missing. Children are matched to entries by name only, so a child
        // with no entry keeps its values, and if several entries share a name the last one read
        // wins.
        var data = JsonUtility.FromJson<TransformSaveLoadData>(System.IO.File.ReadAllText("ExportedObj/" + name));
        for (int i = 0; i < children.Length; ++i)
        {
            for (int j = 0; j < data.Path.Length; ++j)
            {
                if (data.Path[j] == children[i].name)
                {
                    children[i].transform.localPosition = data.Position[j];
                    children[i].transform.localEulerAngles = data.Rotation[j];
                    children[i].transform.localScale = data.Scale[j];
                }
            }
        }
        Debug.Log("Load " + name);
    }
}
