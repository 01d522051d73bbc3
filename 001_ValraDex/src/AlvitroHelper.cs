/*
 * The SDK account state that the game reads, kept from the native SDK's replies to Login and Auth,
 * and the game's entry points for login, purchase (Auth), the purchase area and the exit dialog.
 * A reply is JSON: {"code":..,"msg":..,"logged":..,"userType":..,"premium":..,"areas":[..]}. Each
 * reply replaces the whole state; UserTypeCallBack hears a changed user type and AuthEvent hears
 * the premium flag after every reply. Until a reply arrives nobody is logged in, the user type is
 * 0 and nothing is paid for. Replies go to the AlvitroGlobal overlay as their receiver.
 */
using System;
using UnityEngine;

namespace ValraDex
{
    public static class AlvitroHelper
    {
        /// <summary>
        /// Called with the new user type whenever a reply changes it.
        /// </summary>
        public static Action<int> UserTypeCallBack;

        /// <summary>
        /// Called with IsPremiumAccount after each Login or Auth reply, so locks and ads can follow it.
        /// </summary>
        public static Action<bool> AuthEvent;

        private static int _userType = 0;

        /// <summary>
        /// Account kind from the SDK: 1 gets the "free" purchase button, 2 the "buy" one, and above
        /// 2 the button is hidden.
        /// </summary>
        public static int UserType
        {
            get { return _userType; }
            private set
            {
                if (_userType == value)
                    return;
                _userType = value;
                if (UserTypeCallBack != null)
                {
                    UserTypeCallBack(value);
                }
            }
        }

        public static bool IsLogged { get; private set; }

        /// <summary>
        /// True when everything is paid for (all areas and no ads).
        /// </summary>
        public static bool IsPremiumAccount { get; private set; }

        /// <summary>
        /// Purchase areas ("D", "E", "F", "G") paid for one by one.
        /// </summary>
        private static string[] _premiumAreas = new string[0];

        public static bool GetInnerIAPPremiumAccount(string area)
        {
            return IsPremiumAccount || Array.IndexOf(_premiumAreas, area) >= 0;
        }

        public static void Login()
        {
            Alvitro.Login(AlvitroGlobal._alvitroGlobal, OnAccountReply);
        }

        /// <summary>
        /// Opens the purchase for the area set last through IAPAreaSet ("" for everything); the
        /// current user type tells the SDK which offer to show.
        /// </summary>
        public static void Auth()
        {
            Alvitro.Auth(UserType, AlvitroGlobal._alvitroGlobal, OnAccountReply);
        }

        public static void IAPAreaSet(string area)
        {
            Alvitro.IAPAreaSet(area);
        }

        public static void Show_exit_dialog()
        {
            Alvitro.CallShowExitDialog();
        }

        [Serializable]
        private class AccountReply
        {
            public string msg;
            public bool logged;
            public int userType;
            public bool premium;
            public string[] areas;
        }

        private static void OnAccountReply(string reply)
        {
            AccountReply account = null;
            try
            {
                account = JsonUtility.FromJson<AccountReply>(reply);
            }
            catch (Exception)
            {
            }
            if (account == null)
            {
                Debug.LogWarning("alvitro account reply not understood: " + reply);
                return;
            }
            Debug.Log("alvitro account: " + account.msg);
            IsLogged = account.logged;
            IsPremiumAccount = account.premium;
            _premiumAreas = account.areas ?? new string[0];
            UserType = account.userType;
            if (AuthEvent != null)
            {
                AuthEvent(IsPremiumAccount);
            }
        }
    }
}
