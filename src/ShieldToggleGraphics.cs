using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One shield pack offered before a stage: shieldValue shields for coinValue coins. Turning its
/// toggle on or off before the run reports the selection to GameController; a pack the player
/// cannot pay for is not selected and the not-enough-coins popup opens instead.
/// </summary>
public class ShieldToggleGraphics : MonoBehaviour
{
    public int shieldValue;
    public int coinValue;
    public Toggle toggle;
    public Button rewardVideoButton;
    public Text coinsText;
    public Text useButtonText;
    public GameObject selectedGraphics;
    public NotEnoughCoinsPopup coinPopup;

    void Start()
    {
        coinsText.text = coinValue.ToString();
        toggle.onValueChanged.AddListener(OnToggleChanged);
    }

    /// <summary>
    /// Changes after the run started (the in-game panel clears its toggles when it closes) leave
    /// the run's shields alone.
    /// </summary>
    private void OnToggleChanged(bool isOn)
    {
        var state = GameController.Instance.state;
        if (state != GameState.Initialized && state != GameState.BallAppeared)
        {
            return;
        }
        int coins = SaveManager.Instance.GetTotalCollectedCoins();
        if (isOn && coins < coinValue)
        {
            toggle.SetIsOnWithoutNotify(false);
            Hashtable data = new Hashtable();
            data.Add(NotEnoughCoinsPopup.DifferenceData, coinValue - coins);
            data.Add(NotEnoughCoinsPopup.NeedsBackground, true);
            GameGuiController.Instance.popupPanelManager.OpenPanel(coinPopup, data);
            NotEnoughCoinsPopup.isNotEnoughOpen = true;
            return;
        }
        ChangeGraphicsForUseButton(isOn);
        GameController.Instance.onShieldPackSelection(this);
    }

    public void ChangeGraphicsForUseButton(bool selected)
    {
        selectedGraphics.SetActive(selected);
    }
}
