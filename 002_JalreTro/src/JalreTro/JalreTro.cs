/*
 * Base for the banner and native ads; holds the placement both use when they load.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JalreTro
{
    public class JalreTro : MonoBehaviour
    {
        [SerializeField]
        public AdPlacement pAdPlacement;
    }
}
