/*
 * Editor button that builds one magic animal for every pairing of animal prefab and head, laid out
 * in a grid three units apart for preview.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class MagicAnimalBuild : MonoBehaviour
{
    [SerializeField]
    protected GameObject[] m_Animals;

    [SerializeField]
    protected GameObject[] m_Heads;

    [Button("Build")]
    protected void Build()
    {
        var j = 0;
        foreach (var a in m_Animals)
        {
            var i = 0;
            foreach (var h in m_Heads)
            {
                // Each head gets a column i and each animal a row j, so animal 1 with head 2 lands
                // at (6, 3, 0). The instance is named after the head.
                var save = new MagicAnimalMicroSaveData();
                save.NewPrefab = a.name;
                save.HeadName = h.name;
                save.Clothes = -1;
                var animal = MagicAnimalManager.Instance.CreateMagicAnimal(save).transform;
                animal.position = new Vector3(i * 3, j * 3, 0);

                animal.name = h.name;

                ++i;
            }
            ++j;
        }
    }
}
