// Stand-in for the Google Mobile Ads plug-in's main-thread executor: ad events reach the game in a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Common
{
    public class MobileAdsEventExecutor : MonoBehaviour
    {
        static MobileAdsEventExecutor instance;
        readonly List<Action> queue = new List<Action>();

        public static MobileAdsEventExecutor Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject host = new GameObject("MobileAdsMainThreadExecuter");
                    DontDestroyOnLoad(host);
                    instance = host.AddComponent<MobileAdsEventExecutor>();
                }
                return instance;
            }
        }

        /// <summary>Runs the action in the next Update.</summary>
        public static void ExecuteInUpdate(Action action)
        {
            Instance.queue.Add(action);
        }

        void Update()
        {
            List<Action> actions = new List<Action>(queue);
            queue.Clear();
            foreach (Action action in actions)
            {
                action();
            }
        }
    }
}
