/*
 * Universal hit tool specialised to strike MineHitTarget objects, with no added behaviour.
 */
using UnityEngine;

public class MineTool : UniversalHitTool<MineHitTarget>
{
    
}
