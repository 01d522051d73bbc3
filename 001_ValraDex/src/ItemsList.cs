/*
 * One SDK entry icon of the config: where its asset bundle lies (folder under StreamingAssets,
 * file name and extension) and the prefab's name in it, its anchor code (itemsRelativeLocation,
 * e.g. "RB" for right-bottom), its inset from that anchor and its size in UI units, and the SDK
 * page it opens. Folder and page are per-platform values of which only the Android one is read,
 * on every platform.
 */
using System;

namespace ValraDex
{
    [Serializable]
    public class ItemsList
    {
        [Serializable]
        public class PlatformValue
        {
            public string android;
        }

        [Serializable]
        public class ItemsLocation
        {
            public float x;
            public float y;
        }

        [Serializable]
        public class ItemsSize
        {
            public float width;
            public float height;
        }

        public PlatformValue filePath;
        public string fileName;
        public string fileFormat;
        public string assetName;
        public string itemsRelativeLocation;
        public ItemsLocation itemsLocation;
        public ItemsSize itemsSize;
        public PlatformValue method;
    }
}
