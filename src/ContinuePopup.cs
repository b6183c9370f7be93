/*
 * Drives the popup shown when a run ends. It offers a plain restart, a checkpoint restart paid
 * with coins or free, a checkpoint restart earned by a reward video, and an in-app purchase that
 * makes checkpoints free. OnOpened asks the store for the product price once, starts a loop that
 * writes the price into purchaseCost, prepares the checkpoint button and subscribes the video
 * handler. Every checkpoint path covers the screen, waits the transition time in RestartGameAfter
 * and then restarts from the checkpoint. A purchase pressed while prices are still downloading is
 * queued in pendingPurchase, and the price callback starts it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class ContinuePopup : MenuPanel
{
    public ResultsGui resultsPanel;
    public Text purchaseCost;
    public Button videoRewardButton;
    public Image videoRewardButtonIcon;
    public Image videoRewardGrayIcon;
    public Image videoRewardButtonBackground;
    /// <summary>
    /// SetupCheckpointButton sets this to the last variant whose ConditionalObject stays active. It
    /// keeps its earlier value when no variant is active.
    /// </summary>
    CheckpointButtonReferences checkpointButtonReference;
    public CheckpointButtonReferences[] checkpointButtonReferences;
    /// <summary>
    /// Set just before a reward video is shown, so that OnVideoFinishedResultEvent knows which
    /// reward to grant.
    /// </summary>
    VideoRewardType videoRewardType = VideoRewardType.None;
    public NotEnoughCoinsPopup coinPopup;

    ButtonController videoRewardButtonController;

    string productPrice;
    /// <summary>
    /// True from the moment RequestItemPrices sends its request until its callback runs. Purchase
    /// presses made during that time are queued rather than started.
    /// </summary>
    bool isPricesDownloading = false;
    /// <summary>
    /// The product waiting for the price request to finish. It is null when nothing is queued.
    /// </summary>
    Products? pendingPurchase = null;

    private string freeCheckpointsString = string.Empty;

    public override void OnOpened(Hashtable data)
    {
        base.OnOpened(data);
        RequestItemPrices();
        // The loop stays on this panel and appends productPrice to the label whenever a price is
        // known.
        StartCoroutine(UpdatePrices());

        freeCheckpointsString = LanguageManager.Instance.GetTextValue("Store.FreeCheckpoint");
        // This shows the localized text on its own. UpdatePrices adds the price on a later tick.
        purchaseCost.text = freeCheckpointsString;

        SetupCheckpointButton();
        // Removing the handler before adding it keeps a single subscription, however often the
        // popup opens.
        onVideoFinishedResultEvent -= OnVideoFinishedResultEvent;
        onVideoFinishedResultEvent += OnVideoFinishedResultEvent;
    }

    public void ButtonRestartGame()
    {
        ScreenTransition.Instance.Cover(ScreenTransition.TransitionDirection.LeftToRight);
        // Passing false restarts the level from its start rather than from the last checkpoint.
        StartCoroutine(RestartGameAfter(ScreenTransition.Instance.transitionTime, false));
    }

    /// <summary>
    /// The restart waits for the transition time, so the cover animation finishes before
    /// GameController.RestartGame runs.
    /// </summary>
    IEnumerator RestartGameAfter(float seconds, bool fromCheckpoint)
    {
        yield return new WaitForSeconds(seconds);
        GameController.Instance.RestartGame(fromCheckpoint);
    }

    public void ButtonCheckpointPressed()
    {
        int lastCheckpointValue = GameController.Instance.playStatsController.lastCheckpoint.lastCheckpointValue;
        int coins = SaveManager.Instance.GetTotalCollectedCoins();
        int cost = ConfigDatabase.Instance.GetCheckpointCostForValue(lastCheckpointValue);

        // Owning free checkpoints takes priority over coins. No coins are taken and the cost is
        // ignored.
        if (SaveManager.Instance.IsFreeCheckpointsGranted())
        {
            ScreenTransition.Instance.Cover(ScreenTransition.TransitionDirection.LeftToRight);
            StartCoroutine(RestartGameAfter(ScreenTransition.Instance.transitionTime, true));
        }
        else if (coins >= cost)
        {
            // The coins are deducted before the transition starts, with "Checkpoint" passed as the
            // reason.
            SaveManager.Instance.ReduceCoins(cost, "Checkpoint");
            ScreenTransition.Instance.Cover(ScreenTransition.TransitionDirection.LeftToRight);
            StartCoroutine(RestartGameAfter(ScreenTransition.Instance.transitionTime, true));

            PluginManager.Instance.Analytics.IncrementEvent(GooglePlayEvents.CheckpointUsed.ToString(), cost);
        }
        else
        {
            // This branch runs only when coins < cost, so the result is the shortfall. For
            // example, 30 coins against a cost of 50 gives 20.
            int difference = Mathf.Abs(coins - cost);

            Hashtable data = new Hashtable();
            data.Add(NotEnoughCoinsPopup.DifferenceData, difference);
            // NotEnoughCoinsPopup only checks that this key exists, so the value true is never
            // read.
            data.Add(NotEnoughCoinsPopup.NeedsBackground, true);
            MenuSystem.popupLayer.OpenPanel(coinPopup, data);
        }
    }

    public void ButtonPurchaseCheckpointPressed()
    {
        // The blocker covers the UI during the connection check, and the callback hides it on both
        // outcomes.
        WaitingBlocker.Instance.ShowWaitingBlocker();
        InternetChecker.Instance.IsConnected(connected =>
        {
            WaitingBlocker.Instance.HideWaitingBlocker();

            if (connected)
            {
                // While prices are still downloading, the product is queued and the blocker stays
                // up. The RequestItemPrices callback then starts the purchase.
                if (isPricesDownloading == true)
                {
                    pendingPurchase = Products.FreeCheckpoints;
                    WaitingBlocker.Instance.ShowWaitingBlocker();
                }
                else
                {
                    InitiatePurchase(Products.FreeCheckpoints);
                }
            }
            else
            {
                MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent(AnalyticsEvents.NoInternetConnection);
            }
        });
    }

    private void InitiatePurchase(Products product)
    {
        // Clearing the queue first stops the price callback from starting the same product a
        // second time.
        pendingPurchase = null;
        WaitingBlocker.Instance.ShowWaitingBlocker();
        PluginManager.Instance.Microtransactions.BuyProduct(product.ToString(), false, buyResult =>
        {
            WaitingBlocker.Instance.HideWaitingBlocker();

            if (buyResult.success)
            {
                // A successful purchase grants free checkpoints and also sets the remove-ads bonus
                // flag.
                SaveManager.Instance.SetFreeCheckpoints(true);
                SaveManager.Instance.SetBonusRemoveAdsGiven(true);

                // Rebuilding the button switches it to its free display right away.
                SetupCheckpointButton();

                // This is the count of appearances kept by IncrementAnalytics. It is sent, grouped
                // by RoundDown, with the purchase event.
                int freecheckpoint_number = PlayerPrefs.GetInt("Freecheckpoints_Number", 0);

                int afterImpressionsIAPgroup = AnalyticsManager.RoundDown(freecheckpoint_number, 10);
                AnalyticsManager.LogEvent(AnalyticsEvents.FreeCheckpointsBought, "afterImpressions", afterImpressionsIAPgroup.ToString());

                AnalyticsManager.LogEvent(AnalyticsEvents.InAppSucceeded + product);
            }
            else
            {
                string messageTranslated = LanguageManager.Instance.GetTextValue("Popup.Purchase.Failed");
                // The raw store error is added only in the Windows editor, so players see only the
                // localized message.
                if (PlatformChecker.PlatformType == PlatformTypes.WindowsEditor)
                {
                    messageTranslated += "\n" + buyResult.error;
                }

                // Shows one green OK button, whose callback closes the popup.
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

    public void ButtonCheckpointRewardVideo()
    {
        WaitingBlocker.Instance.ShowWaitingBlocker();
        // The blocker is hidden here on the connected path; on the offline path
        // ShowNoConnectionDialog hides it.
        InternetChecker.Instance.IsConnected(connected =>
        {
            if (connected)
            {
                WaitingBlocker.Instance.HideWaitingBlocker();

                // When no video is loaded, the press only asks for one to load. The button stays
                // as it is until SetupCheckpointButton runs again.
                if (AdvertManager.Instance.IsRewardVideoLoaded())
                {
                    // The button is grayed and disabled before the video starts, so it cannot be
                    // pressed again while the video plays.
                    videoRewardButtonIcon.gameObject.SetActive(false);
                    videoRewardGrayIcon.gameObject.SetActive(true);
                    videoRewardButton.interactable = false;

                    videoRewardType = VideoRewardType.Checkpoint;

                    // Passes the delegate field, to which OnOpened subscribed
                    // OnVideoFinishedResultEvent.
                    AdvertManager.Instance.ShowRewardVideo(onVideoFinishedResultEvent);
                }
                else
                {
                    AdvertManager.Instance.LoadRewardVideo();
                }
            }
            else
            {
                MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent(AnalyticsEvents.NoInternetConnection);
            }
        });
        // This is logged on every press, whatever the connection or video state.
        AnalyticsManager.LogEvent(AnalyticsEvents.VideoCheckpointPressed);
    }

    /// <summary>
    /// Starts as an empty delegate, so invoking it is valid before any handler is added.
    /// </summary>
    private System.Action<AdvertManager.VideoFinishedResult> onVideoFinishedResultEvent = delegate { };

    private void OnVideoFinishedResultEvent(AdvertManager.VideoFinishedResult res)
    {
        // The next video is requested first, whatever this one's result, so that one can be ready
        // for the next offer.
        AdvertManager.Instance.LoadRewardVideo();

        // Only a completed video grants the restart. Any other result just logs a failure for a
        // checkpoint video.
        if (res == AdvertManager.VideoFinishedResult.Completed)
        {
            switch (videoRewardType)
            {
                case VideoRewardType.None:
                    break;

                case VideoRewardType.Checkpoint:
                    ScreenTransition.Instance.Cover(ScreenTransition.TransitionDirection.LeftToRight);
                    StartCoroutine(RestartGameAfter(ScreenTransition.Instance.transitionTime, true));

                    AnalyticsManager.LogEvent(AnalyticsEvents.CheckpointVideoSuccess);

                    break;
            }
            // The type is reset only after a completed video. After any other result it keeps its
            // value.
            videoRewardType = VideoRewardType.None;
        }
        else
        {
            ButtonController.onClickEvent(false);
            switch (videoRewardType)
            {
                case VideoRewardType.None:
                    break;

                case VideoRewardType.Checkpoint:
                    AnalyticsManager.LogEvent(AnalyticsEvents.CheckpointVideoFailed);
                    break;
            }
        }
    }

    /// <summary>
    /// Counts how often the paid checkpoint button appears to players who don't own free
    /// checkpoints. The count is stored in PlayerPrefs under "Freecheckpoints_Number", and
    /// InitiatePurchase reads it back when a purchase succeeds.
    /// </summary>
    void IncrementAnalytics()
    {
        if (SaveManager.Instance.IsFreeCheckpointsGranted())
        {
            return;
        }

        int freecheckpoint_number = PlayerPrefs.GetInt("Freecheckpoints_Number", 0);
        freecheckpoint_number += 1;
        PlayerPrefs.SetInt("Freecheckpoints_Number", freecheckpoint_number);

        AnalyticsManager.LogEvent(AnalyticsEvents.FreeCheckpointsButtonAppeared);
    }

    /// <summary>
    /// Picks the active button variant. It shows the variant only when a checkpoint exists and the
    /// game did not end in success, then sets the video button's state and the cost or free
    /// display.
    /// </summary>
    void SetupCheckpointButton()
    {
        foreach(CheckpointButtonReferences checkpointButtonReference in checkpointButtonReferences)
        {
            // Each variant is gated by its ConditionalObject. A variant without one ends the scan,
            // so the variants after it are never checked.
            var conditionalObject = checkpointButtonReference.GetComponent<ConditionalObject>();
            if (conditionalObject == null)
                break;
            conditionalObject.Check();
            if (conditionalObject.gameObject.activeSelf)
            {
                // When several variants are active, the last one in array order is kept.
                this.checkpointButtonReference = checkpointButtonReference;
            }
        }

        if (this.checkpointButtonReference != null)
        {
            // The variant is hidden first, so it stays hidden when no checkpoint can be used.
            this.checkpointButtonReference.gameObject.SetActive(false);
            if (GameController.Instance.playStatsController.IsCheckpointAvaible()
                && GameController.Instance.state != GameState.FinishedSuccess)
            {
                // Runs each time the button is shown. IncrementAnalytics itself skips players who
                // already own free checkpoints.
                IncrementAnalytics();

                this.checkpointButtonReference.gameObject.SetActive(true);

                // The ButtonController is fetched once, the first time the button is shown, and
                // then reused.
                if (videoRewardButtonController == null)
                {
                    videoRewardButtonController = videoRewardButton.GetComponent<ButtonController>();
                }

                if (AdvertManager.Instance.IsRewardVideoLoaded())
                {
                    // The controller's originalInteractable and the Button's interactable are set
                    // together so that the two agree.
                    videoRewardButtonController.originalInteractable = true;
                    videoRewardButton.interactable = true;
                    videoRewardButtonIcon.gameObject.SetActive(true);
                    videoRewardGrayIcon.gameObject.SetActive(false);
                    videoRewardButtonBackground.color = Database.Instance.GetColor(ColorType.ButtonPurple);
                }
                else
                {
                    videoRewardButtonController.originalInteractable = false;
                    videoRewardButton.interactable = false;
                    videoRewardButtonIcon.gameObject.SetActive(false);
                    videoRewardGrayIcon.gameObject.SetActive(true);
                    videoRewardButtonBackground.color = Database.Instance.GetColor(ColorType.ButtonGray);
                }

                int lastCheckpointValue = GameController.Instance.playStatsController.lastCheckpoint.lastCheckpointValue;
                int cost = ConfigDatabase.Instance.GetCheckpointCostForValue(lastCheckpointValue);
                // A cost of 0, or owned free checkpoints, shows the free object. Otherwise the
                // coin cost is shown as text, for example "50".
                if (cost == 0 || SaveManager.Instance.IsFreeCheckpointsGranted())
                {
                    this.checkpointButtonReference.costObject.SetActive(false);
                    this.checkpointButtonReference.freeObject.SetActive(true);
                }
                else
                {
                    this.checkpointButtonReference.costObject.SetActive(true);
                    this.checkpointButtonReference.freeObject.SetActive(false);
                    this.checkpointButtonReference.checkpointCostText.text = cost.ToString();
                }
            }
        }
    }

    public void OpenResults()
    {
        MenuSystem.guiLayer.OpenPanel(resultsPanel, null);
    }

    enum VideoRewardType
    {
        None,
        Checkpoint
    }

    #region Store methods

    /// <summary>
    /// Asks the store for the FreeCheckpoints price, and is skipped once productPrice has been
    /// cached.
    /// </summary>
    void RequestItemPrices()
    {
        if (productPrice != null)
            return;

        string[] productNames = new[]
        {
            Products.FreeCheckpoints.ToString()
        };

        isPricesDownloading = true;
        PluginManager.Instance.Microtransactions.RequestProductData(productNames, productResult =>
        {
            Logger.Log("StoreGUI: Prices arrived, success: " + productResult.success);
            isPricesDownloading = false;
            if (productResult.success)
            {
                // Only one product is requested, so the loop stores that product's formatted
                // price. With several products, the last one would win.
                foreach (var product in productResult.result)
                {
                    productPrice = product.FormattedPrice;
                }
            }

            // A queued purchase starts whether or not the price request succeeded.
            if (pendingPurchase != null)
            {
                Logger.Log("StoreGUI: Pending purchase: " + pendingPurchase.ToString());
                var product = pendingPurchase.Value;
                InitiatePurchase(product);
            }


        });
    }

    /// <summary>
    /// Rewrites the label every 1.2 seconds for as long as the coroutine lives. Unity stops the
    /// coroutine when this object is deactivated or destroyed.
    /// </summary>
    IEnumerator UpdatePrices()
    {
        while (true)
        {
            if (productPrice != null)
            {
                purchaseCost.text = freeCheckpointsString + " " + productPrice;
            }
            yield return new WaitForSeconds(1.2f);
        }
    }

    #endregion
}
