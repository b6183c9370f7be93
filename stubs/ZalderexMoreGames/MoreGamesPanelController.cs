// Stand-in for the more-games panel plug-in: a panel that shows and hides with the named animations and raises onShow/onHide.
using System;
using UnityEngine;

namespace ZalderexMoreGames
{
    public class MoreGamesPanelController : MonoBehaviour
    {
        static MoreGamesPanelController instance;

        public static MoreGamesPanelController Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<MoreGamesPanelController>();
                }
                if (instance == null)
                {
                    GameObject panel = new GameObject("MoreGamesPanel");
                    DontDestroyOnLoad(panel);
                    instance = panel.AddComponent<MoreGamesPanelController>();
                }
                return instance;
            }
        }

        public Action onShow;
        public Action onHide;
        public string inAnimName = "Show";
        public string outAnimName = "Hide";

        public SystemLanguage Language { get; private set; }
        public bool IsShown { get; private set; }
        /// <summary>The animation played last (inAnimName or outAnimName).</summary>
        public string PlayedAnimation { get; private set; }

        public void SetLanguage(SystemLanguage language)
        {
            Language = language;
        }

        public void Show()
        {
            IsShown = true;
            PlayedAnimation = inAnimName;
            onShow?.Invoke();
        }

        public void Hide()
        {
            IsShown = false;
            PlayedAnimation = outAnimName;
            onHide?.Invoke();
        }
    }
}
