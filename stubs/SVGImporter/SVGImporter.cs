// Stand-in for the SVG Importer asset (namespace SVGImporter): SVGAsset, an imported vector graphic, and
// SVGRenderer, the component that shows one with a tint colour. Nothing is tessellated or drawn.
using UnityEngine;

namespace SVGImporter
{
    public class SVGAsset : ScriptableObject { }

    public class SVGRenderer : MonoBehaviour
    {
        [SerializeField] private SVGAsset m_VectorGraphics;
        [SerializeField] private Color m_Color = Color.white;

        public SVGAsset vectorGraphics { get { return m_VectorGraphics; } set { m_VectorGraphics = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }
}
