/*
 * The SDK entry icon config, read from StreamingAssets/Alvitro/alvitroEnterIconConfig.json with
 * JsonUtility: one ItemsList entry per icon, in display order.
 */
using System;

namespace ValraDex
{
    [Serializable]
    public class EnterIconConfig
    {
        public ItemsList[] itemsList;
    }
}
