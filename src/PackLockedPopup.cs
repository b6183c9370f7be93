/*
 * Explains that a level pack is locked, showing the stars still missing and the collected/total
 * count, and offers an early unlock through an in-app purchase. The opener passes total stars,
 * collected stars and the pack number. The pack number is kept in a field because the purchase
 * callback and the unlocked popup also use it. After a connection check, pack 1 buys UnlockPack2
 * and pack 2 buys UnlockPack3. On success the pack is saved as purchased, PackUnlockedPopup opens
 * without a star count, and any LevelSelectGui refreshes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class PackLockedPopup : MenuPanel
{
    public const string starsData = "stars";
    public const string collectedStarsData = "collectedStars";
    public const string levelPackNumberData = "levelPackNumber";
    public Text message;
    public Text starsText;
    public PackUnlockedPopup packUnlockedPopup;
    private int levelPackNumber;

    public override void OnOpened(Hashtable data)
    {
        base.OnOpened(data);
        // All three values must be boxed ints.
        int totalStars = (int)data[starsData];
        int collectedStars = (int)data[collectedStarsData];
        levelPackNumber = (int)data[levelPackNumberData];

        var messageTranslated = LanguageManager.Instance.GetTextValue("StageSelect.PackLockedPopup.Message");
        // The placeholder is filled with the stars still missing. For example, total 30 and
        // collected 18 gives 12 here and "18/30" in starsText.
        message.text = string.Format(messageTranslated, totalStars - collectedStars);
        starsText.text = $"{collectedStars}/{totalStars}";
    }

    public void ButtonUnlockEarly()
    {
        // Logs a pack-specific event with the player's total stars grouped by RoundDown. This
        // happens before the connection check.
        AnalyticsManager.LogEvent(AnalyticsEvents.UnlockButtonPressed + "_" + levelPackNumber, starsData,
                                  AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedStars(), 10).ToString());

        WaitingBlocker.Instance.ShowWaitingBlocker();
        InternetChecker.Instance.IsConnected(connected =>
        {
            WaitingBlocker.Instance.HideWaitingBlocker();

            if (connected)
            {
                InitiatePurchase(levelPackNumber);
            }
            else
            {
                MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent(AnalyticsEvents.NoInternetConnection);
            }
        });
    }

    private void InitiatePurchase(int packNumber)
    {
        // Pack numbers other than 1 and 2 return before the blocker appears, so the press does
        // nothing.
        var product = Products.UnlockPack2;
        switch (packNumber)
        {
            case 1:
                product = Products.UnlockPack2;
                break;
            case 2:
                product = Products.UnlockPack3;
                break;
            default:
                return;
        }

        WaitingBlocker.Instance.ShowWaitingBlocker();
        PluginManager.Instance.Microtransactions.BuyProduct(product.ToString(), buyResult =>
        {
            WaitingBlocker.Instance.HideWaitingBlocker();

            if (buyResult.success)
            {
                Logger.Log("Purchase success!");
                SaveManager.Instance.IncrementIAP();
                // Uses the field levelPackNumber, which is also the value ButtonUnlockEarly passed
                // in as packNumber.
                SaveManager.Instance.PurchaseLevelPack(levelPackNumber);

                AnalyticsManager.LogEvent(AnalyticsEvents.InAppSucceeded + product);

                ShowPackUnlockedPopup(levelPackNumber);
            }
            else
            {
                string messageTranslated = LanguageManager.Instance.GetTextValue("Popup.Purchase.Failed");
                if (PlatformChecker.PlatformType == PlatformTypes.WindowsEditor)
                {
                    messageTranslated += "\n" + buyResult.error;
                }

                MenuSystem.ShowPopupMessage(MessagePopup.IconType.Alert,
                                            messageTranslated,
                                            1,
                                            new[] { Color.green },
                                            new[] { LanguageManager.Instance.GetTextValue("Popup.Generic.Ok") },
                                            button => 
                                            {
                                                MenuSystem.popupLayer.CloseCurrent();
                                            });

                AnalyticsManager.LogEvent(AnalyticsEvents.InAppFailed + product, "error", buyResult.error);
            }
        });
    }

    private void ShowPackUnlockedPopup(int packNumber)
    {
        var data = new Hashtable();
        // The localization key is one higher than the pack number. For example, pack 1 gives
        // "Stagepack.2", which matches UnlockPack2.
        var levelPackName = LanguageManager.Instance.GetTextValue("Stagepack." + (packNumber + 1));
        data.Add(PackUnlockedPopup.LevelPackNameData, levelPackName);
        // levelpackRequirements is indexed by the pack number. PackUnlockedPopup reads this value
        // even though it hides the stars.
        var neededStars = ConfigDatabase.Instance.progressConfig.levelpackRequirements[packNumber];
        data.Add(PackUnlockedPopup.NeededStarsData, neededStars);
        // PackUnlockedPopup only checks that this key exists. It then hides its star objects and
        // skips the count-up.
        data.Add(PackUnlockedPopup.WithoutStarsData, true);
        MenuSystem.popupLayer.OpenPanel(packUnlockedPopup, data);
        // Refreshes the level select screen, if the scene has one, so the pack appears unlocked.
        // The ?. skips the call when none is found.
        FindObjectOfType<LevelSelectGui>()?.RefreshSelf();
    }
}
