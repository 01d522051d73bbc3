/*
 * An empty component with no data or behaviour; only its presence on an object can be detected.
 */
using UnityEngine;
using UnityEngine.UI;

public class SvgToPngRestoreMark : MonoBehaviour
{
}
