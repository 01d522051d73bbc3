/*
 * Sends stage and special-item events to Alvitro analytics. A static stack, at most two deep,
 * tracks an outer stage and one nested stage. LevelLog closes the outer stage when a nested one
 * starts, and LogStageEnd closes the top stage and reopens the outer one. Both calls close the
 * reward ad UI first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValraDex;

public class alvitroLog : MonoBehaviour
{
    public class alvitroLevelLog
    {
        public string order;
        public string stage_name;
        public string stage_action;
        public string log_type;
        /// <summary>
        /// order is always "0". stage_action starts as the passed value and is later set to "1"
        /// when the stage is closed, or to "0" when it is reopened.
        /// </summary>
        public alvitroLevelLog(string pStage_name, string pStage_action)
        {
            this.order = "0";
            this.stage_name = pStage_name;
            this.stage_action = pStage_action;
            this.log_type = "stage_stay";
        }
        public override string ToString()
        {
            return "order:" + this.order + ",stage_name:" + this.stage_name + ",stage_action:" + this.stage_action;
        }

    }
    public class alvitroSpecialObjectLog{
        public string item_name;
        public string op_value;
        public string log_type;
        
        public alvitroSpecialObjectLog(string pItem_name){

            this.item_name = pItem_name;
            this.op_value = "1";
            this.log_type = "special_object";
        }

        public override string ToString() {
            return "item_name:" + this.item_name;
        }
    }

    public static void SpecialObjectLog(string pItem_name){
        alvitroSpecialObjectLog log = new alvitroSpecialObjectLog(pItem_name);
        Debug.Log("<color=darkblue> SpecialObjectLog :" + log.ToString() + "</color>");
        Alvitro.Log(log);
    }

    /// <summary>
    /// Shared by every caller; it holds at most two entries because LevelLog drops a third.
    /// </summary>
    public static Stack<alvitroLevelLog> cacheLogStack = new Stack<alvitroLevelLog>();

    public static void LevelLog(string pStage_name, string pStage_action, bool switchFloor = false)
    {
        // Runs before the depth check, so even a dropped call closes the reward ad UI.
        AlvitroSingleton<JalreTroControl>.Instance.CloseRewardAdUI();
        
        if(cacheLogStack.Count >= 2) {
            return;
        }

        // Example: LevelLog("A","0") pushes A. LevelLog("B","0") then logs A with action "1" and
        // pushes B. Any further LevelLog is dropped. With switchFloor true, A is not logged again.
        if(cacheLogStack.Count == 1 && switchFloor == false) {

            var preLog = cacheLogStack.Peek();
            // Peek returns the stacked object itself, so the change stays on that entry.
            preLog.stage_action = "1";
            Debug.Log("<color=darkblue> bugolog :" + preLog.ToString() + "</color>");
            Alvitro.Log(preLog);
        }

        var log = new alvitroLevelLog(pStage_name, pStage_action);
        Debug.Log("<color=darkblue> bugolog :" + log.ToString() + "</color>");
        cacheLogStack.Push(log);
        Alvitro.Log(log);

    }


    /// <summary>
    /// Continuing the example: pops B and logs it with "1". It then logs A with "0" and loads the
    /// opening ad. A stays on the stack for a later LogStageEnd.
    /// </summary>
    public static void LogStageEnd(bool switchFloor = false) {
        AlvitroSingleton<JalreTroControl>.Instance.CloseRewardAdUI();

        // With an empty stack nothing is logged, though the reward ad UI has already been closed.
        if (cacheLogStack.Count == 0) {
            return;
        }
        var log = cacheLogStack.Pop();
        log.stage_action = "1";
        Debug.Log("<color=darkblue> bugolog :" + log.ToString() + "</color>");
        Alvitro.Log(log);

        if (cacheLogStack.Count == 1 && switchFloor == false) {
            var preLog = cacheLogStack.Peek();
            preLog.stage_action = "0";
            Debug.Log("<color=darkblue> bugolog :" + preLog.ToString() + "</color>");
            Alvitro.Log(preLog);

            AlvitroSingleton<JalreTroControl>.Instance.LoadOpenAd();
        }

    }

}
