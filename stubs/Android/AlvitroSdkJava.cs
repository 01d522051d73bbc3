// Stand-in for the ValraDex SDK's native side (the Java class com.valradex.alvitro.AlvitroSDK that
// the Android bridge AlvitroAndroid calls, and the same answers for the iOS plugin stand-in).
// Static methods; calls with a callback get one reply string, on the next frame, through
// com.valradex.alvitro.AlvitroCallback.onResult(String):
//   init(activity, cb)              {"code":0,"msg":"init success"}
//   login(activity, cb)             refused, not logged in: {"code":1,"msg":"not logged in","logged":false,
//                                   "userType":1,"premium":false,"areas":[]}
//   auth(activity, type, cb)        purchase refused, nothing paid: the same account state, "purchase refused"
//   parentalLock(activity, cb)      {"code":1,"msg":"parental check not passed"}
//   showMarket(activity, data, cb)  {"code":0,"msg":"market opened"}
//   getChannel(activity, cb)        "official"
//   log(json), call(args), hideSplash, showExitDialog, show, rate, iapAreaSet(area): acknowledged
//   (written to the console), no reply.
// No call ever logs a user in, makes an account premium or unlocks a purchase area.
namespace UnityEngine
{
    internal static class AlvitroSdkJava
    {
        internal const string ClassName = "com.valradex.alvitro.AlvitroSDK";

        private const string Account = "\"logged\":false,\"userType\":1,\"premium\":false,\"areas\":[]";

        /// <summary>The native SDK's reply to a call, or null for calls that only get acknowledged.</summary>
        internal static string Reply(string call)
        {
            switch (call)
            {
                case "init": return "{\"code\":0,\"msg\":\"init success\"}";
                case "login": return "{\"code\":1,\"msg\":\"not logged in\"," + Account + "}";
                case "auth": return "{\"code\":1,\"msg\":\"purchase refused\"," + Account + "}";
                case "parentalLock": return "{\"code\":1,\"msg\":\"parental check not passed\"}";
                case "showMarket": return "{\"code\":0,\"msg\":\"market opened\"}";
                case "getChannel": return "official";
                default: return null;
            }
        }

        /// <summary>Writes the call to the console (the SDK's own log) and sends its reply, if any, on the next frame.</summary>
        internal static void Handle(string call, string detail, System.Action<string> reply)
        {
            Debug.Log("[AlvitroSDK] " + call + (detail != null ? " " + detail : ""));
            string answer = Reply(call);
            if (answer != null && reply != null)
                JavaThread.Post(() => reply(answer));
        }

        internal static void Register()
        {
            JavaObject sdk = new JavaObject(ClassName);
            foreach (string call in new[] { "init", "login", "auth", "parentalLock", "showMarket", "getChannel",
                "log", "call", "hideSplash", "showExitDialog", "show", "rate", "iapAreaSet" })
            {
                string name = call;
                sdk.Methods[name] = a =>
                {
                    AndroidJavaProxy cb = JavaVM.Arg<AndroidJavaProxy>(a);
                    string detail = JavaVM.Arg<string>(a);
                    if (name == "auth")
                        detail = "type " + a[1];
                    Handle(name, detail, cb == null ? null : (System.Action<string>)(s => JavaVM.Callback(cb, "onResult", s)));
                    return null;
                };
            }
            JavaVM.Define(ClassName, sdk, null);
        }
    }
}
