/*
 * One SDK entry icon of the config: where its asset bundle lies (folder per platform under
 * StreamingAssets, file name and extension) and the prefab's name in it, its anchor code
 * (itemsRelativeLocation, e.g. "RB" for right-bottom), its inset from that anchor and its size in
 * UI units, and the SDK page it opens per platform.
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
            public string ios;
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
