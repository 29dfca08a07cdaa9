// Stand-in for the Tapjoy Unity plugin (TapjoyUnity): Connect raises OnConnectSuccess; a placement
// is ready after RequestContent; ShowContent raises show, then dismiss on the next frame. The
// currency balance is 0 unless a test's own call sets StandInBalance. Nothing is paid or earned.
using System;
using UnityEngine;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public static event Action OnConnectSuccess;
        public static event Action<string, int> OnGetCurrencyBalanceResponse;
        public static event Action<string, int> OnEarnedCurrency;
        /// <summary>For tests only: the balance the offer wall reports.</summary>
        public static int StandInBalance;
        public static bool IsConnected { get; private set; }

        public static void Connect()
        {
            IsConnected = true;
            Debug.Log("Tapjoy connected");
            if (OnConnectSuccess != null) OnConnectSuccess();
        }

        public static void GetCurrencyBalance()
        {
            if (OnGetCurrencyBalanceResponse != null) OnGetCurrencyBalanceResponse("pt", StandInBalance);
        }

        internal static void Reset()
        {
            IsConnected = false;
            StandInBalance = 0;
            OnConnectSuccess = null;
            OnGetCurrencyBalanceResponse = null;
            OnEarnedCurrency = null;
            TJPlacement.Reset();
        }
    }

    public class TJPlacement
    {
        public static event Action<TJPlacement> OnContentShow, OnContentDismiss, OnRequestSuccess, OnContentReady;
        public static event Action<TJPlacement, string> OnRequestFailure;
        readonly string name;
        bool ready;

        TJPlacement(string name) { this.name = name; }
        public static TJPlacement CreatePlacement(string name) { return new TJPlacement(name); }

        public void RequestContent()
        {
            ready = true;
            if (OnRequestSuccess != null) OnRequestSuccess(this);
            if (OnContentReady != null) OnContentReady(this);
        }

        public bool IsContentReady() { return ready; }

        public void ShowContent()
        {
            Debug.Log("Tapjoy " + name + " shown");
            if (OnContentShow != null) OnContentShow(this);
            Engine.Later(() =>
            {
                Debug.Log("Tapjoy " + name + " dismissed");
                if (OnContentDismiss != null) OnContentDismiss(this);
            });
        }

        internal static void Reset()
        {
            OnContentShow = OnContentDismiss = OnRequestSuccess = OnContentReady = null;
            OnRequestFailure = null;
        }
    }
}
