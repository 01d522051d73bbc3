/*
 * Four ad event payloads, each setting one counter field to "1" and log_type to "ad". Each static
 * method builds one payload, writes a coloured console line with its ToString form, such as
 * "ad_view:1", and passes the object to Alvitro.Log.
 */
using ValraDex;
using UnityEngine;

public class JalreTroLog
{
    public class jalreTroViewLog
    {
        /// <summary>
        /// These public fields make up the object passed to Alvitro.Log, so renaming one changes
        /// what is handed over.
        /// </summary>
        public string ad_view;
        public string log_type;
        public jalreTroViewLog()
        {
            ad_view ="1";
            log_type ="ad";

        }

        public override string ToString()
        {
            return "ad_view:"+ad_view;
        }
    }

    public class jalreTroClickLog
    {
        public string ad_click;
        public string log_type;
        public jalreTroClickLog()
        {
            ad_click = "1";
            log_type = "ad";

        }

        public override string ToString()
        {
            return "ad_click:" + ad_click;
        } 
    }
    public class alvitroRewardAdViewLog
    {
        public string ad_tcview;
        public string log_type;
        public alvitroRewardAdViewLog()
        {
            ad_tcview = "1";
            log_type = "ad";

        }
        public override string ToString()
        {
            return "ad_tcview:" + ad_tcview;
        } 
    }
    public class alvitroRewardAdClickLog
    {
        public string ad_tcclick;
        public string log_type;
        public alvitroRewardAdClickLog()
        {
            ad_tcclick = "1";
            log_type = "ad";

        }
        public override string ToString()
        {
            return "ad_tcclick:" + ad_tcclick;
        } 
    }


    public static void  AdViewLog()
    {
        var o = new jalreTroViewLog();
        Debug.Log("<color=darkblue> jalreTroViewLog :" + o.ToString() + "</color>");
        Alvitro.Log(o);
    }
    public static void AdClickLog()
    {
        var o = new jalreTroClickLog();
        Debug.Log("<color=darkblue> jalreTroClickLog :" + o.ToString()+"</color>");
        Alvitro.Log(o);
    }
    public static void RewardAdViewLog()
    {
        var o =new  alvitroRewardAdViewLog();
        Debug.Log("<color=darkblue> alvitroRewardAdViewLog :" + o.ToString() + "</color>");
        Alvitro.Log(o);
    }
    public static void RewardAdClickLog()
    {
        var o=new  alvitroRewardAdClickLog();
        Debug.Log("<color=darkblue> alvitroRewardAdClickLog :" + o.ToString() + "</color>");
        Alvitro.Log(o);
    }
}
