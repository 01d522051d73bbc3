/*
 * Declares ad placement records pairing an ad kind with a placement id string, the ad kinds, and a
 * show/close interface.
 */
using System;

namespace JalreTro
{
    [Serializable]
    public struct AdPlacement
    {
        public jalreTroType name;
        public string placement_id;
    }

    public enum jalreTroType
    {
        BannerAD,
        OpenAD,
        RewardAD,
        InterstitalAD
    }

    public interface jalreTroInterface
    {
        void ShowJalreTro();
        void CloseJalreTro();
    }
}
