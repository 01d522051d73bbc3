// Stand-in for the ValraDex SDK's iOS native plugin: the [DllImport("__Internal")] entry points
// that BugoiOS would declare, here a static class. Each gives the same answers as the Android
// stand-in (AlvitroSdkJava), a reply on the next frame through the reply callback that the plugin
// is handed (as a [MonoPInvokeCallback] function would be).
using UnityEngine;

public static class BugoiOSNative
{
    public delegate void ReplyCallback(string reply);

    public static void _AlvitroInit(ReplyCallback reply) { AlvitroSdkJava.Handle("init", null, Wrap(reply)); }
    public static void _AlvitroLogin(ReplyCallback reply) { AlvitroSdkJava.Handle("login", null, Wrap(reply)); }
    public static void _AlvitroAuth(int type, ReplyCallback reply) { AlvitroSdkJava.Handle("auth", "type " + type, Wrap(reply)); }
    public static void _AlvitroLog(string json) { AlvitroSdkJava.Handle("log", json, null); }
    public static void _AlvitroCall(string args) { AlvitroSdkJava.Handle("call", args, null); }
    public static void _AlvitroShow() { AlvitroSdkJava.Handle("show", null, null); }
    public static void _AlvitroRate() { AlvitroSdkJava.Handle("rate", null, null); }
    public static void _AlvitroParentalLock(ReplyCallback reply) { AlvitroSdkJava.Handle("parentalLock", null, Wrap(reply)); }
    public static void _AlvitroShowMarket(string data, ReplyCallback reply) { AlvitroSdkJava.Handle("showMarket", data, Wrap(reply)); }
    public static void _AlvitroIAPAreaSet(string area) { AlvitroSdkJava.Handle("iapAreaSet", area, null); }

    private static System.Action<string> Wrap(ReplyCallback reply)
    {
        return reply == null ? null : (System.Action<string>)(s => reply(s));
    }
}
