// Stand-in for the more-games panel plug-in: a panel that shows and hides and raises onShow/onHide.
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
        public string inAnimName;
        public string outAnimName;

        public void SetLanguage(SystemLanguage language)
        {
        }

        public void Show()
        {
            onShow?.Invoke();
        }

        public void Hide()
        {
            onHide?.Invoke();
        }
    }
}
