/*
 * In-game panel, active only in debug mode, that labels the current stage each frame and offers
 * buttons to toggle ball invincibility, finish the game, finish with extra collected points or add
 * coins. In a daily challenge the label is the name of the generated section holding the ball's
 * track index; in a normal stage it is the 1-based pack and level number.
 */
using UnityEngine;
using UnityEngine.UI;
using UMU;

public class DebugIngameGui : MonoBehaviour
{
    public Text invincibleButtonText;
    public Text stageInfoText;

    NativeSourceManager player;
    int oldBeat = 0;

    private void Start()
    {
        gameObject.SetActive(DebugMode.IsDebug);
        invincibleButtonText.text = "Invincible off";
    }

    void Update ()
    {
        if (GameController.Instance != null)
        {
            if (GameController.Instance.IsDailyChallenge && GameController.Instance.ballController != null
                    && GameController.Instance.ballController.ball != null)
            {
                var index = GameController.Instance.ballController.ball.GetPosition().index;

                // Sections are matched as half-open ranges [fromIndex, toIndex); the loop does not
                // stop, so if ranges overlap the last match sets the label.
                foreach (var section in DailyChallengeBuilder.Instance.generatedSections)
                {
                    if (section.fromIndex <= index
                        && index < section.toIndex)
                    {
                        stageInfoText.text = section.name;
                    }
                }
            }
            if (GameController.Instance.IsNormalStage && stageInfoText != null)
            {
                // Pack and level numbers are zero-based, so pack 0 level 4 shows as 1-5.
                stageInfoText.text = (GameController.Instance.stageData.levelPackNumber + 1) + "-" + (GameController.Instance.stageData.levelNumber + 1);
            }
        }
    }

    #region Button Callbacks
    public void OnChacngeInputField()
	{
		
	}

	public void ButtonInvinciblePressed()
	{
		GameController.Instance.ballController.DebugInvincible = !GameController.Instance.ballController.DebugInvincible;

		if(GameController.Instance.ballController.DebugInvincible)
		{
			invincibleButtonText.text = "Invincible on";
		}
		else
		{
			invincibleButtonText.text = "Invincible off";
		}
	}

	public void ButtonCompletePressed()
	{
		GameController.Instance.FinishGame();
	}

    /// <summary>
    /// Appends that many entries at (0, 0) to the collected-points list, so the list is that much
    /// longer when FinishGame runs.
    /// </summary>
    public void ButtonCompleteWithPointsPressed(int points)
    {
        for (var i = 0; i < points; i++)
        {
            GameController.Instance.PlayStats.pointsCollected.AddLast(new Position(0, 0));
        }
        GameController.Instance.FinishGame();
    }

	public void ButtonAddCoinsPressed()
	{
		SaveManager.Instance.AddCoinsOutsideOfStage( 100 );
	}
    #endregion
}
