/*
 * Tracks one run's stats (progress, collected points and coins, checkpoint) and reports them when
 * the run ends. Nothing happens until Init, which seeds playStats, subscribes to the game
 * controller's start, pickup, end and tile-jump events, caches the nearest exit per lane and
 * spawns saved record markers. The handlers then update playStats and raise onPlayStatsChanged. On
 * game end the stats go to the save manager, leaderboards and analytics, split by normal stage,
 * daily challenge or tutorial. StageData is a plain holder for a stage's resource name, pack and
 * level number.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayStatsController : MonoBehaviour {
	/// <summary>
	/// Live stats of the current run, set in Init and changed by the event handlers.
	/// </summary>
	[HideInInspector]
	public PlayStats playStats;
	/// <summary>
	/// Snapshot of playStats from the restored checkpoint or the last SaveCheckpoint; null means
	/// the run started from the beginning, which OnGameStarted uses to decide whether to count a
	/// new try.
	/// </summary>
	[HideInInspector]
	public PlayStats lastCheckpoint;
	/// <summary>
	/// Raised after each change to playStats; it starts as an empty delegate so it can be invoked
	/// without a null check.
	/// </summary>
	public Action onPlayStatsChanged = () => {};
	/// <summary>
	/// Receives the index of each level pack whose star requirement this run crossed.
	/// </summary>
	public Action<int> onLevelPackUnlocked = a => {};

	//cache of the calculated exits, how many blocks until we arrive at the end of the level
	private Dictionary<int, int> exitsForLane = new Dictionary<int, int>();

	public PlayStatsController () {

	}

	/// <summary>
	/// True once a checkpoint exists, either restored in Init or saved by SaveCheckpoint.
	/// </summary>
	public bool IsCheckpointAvaible() {
		return !(lastCheckpoint == null);
	}

	/// <summary>
	/// With null data a fresh run starts and lastCheckpoint stays null; otherwise the run resumes
	/// from the checkpoint stats and a new PlayStats built from them becomes lastCheckpoint.
	/// </summary>
	public void Init(PlayStats checkpointData) {
		if(checkpointData == null) {
			playStats = new PlayStats();
		}else{
			this.playStats = checkpointData;
			lastCheckpoint = new PlayStats(playStats);
		}

		GameController.Instance.onGameStarted += OnGameStarted;
		GameController.Instance.onPickup += OnPickup;
		GameController.Instance.onGameEnded += OnGameEnded;
		GameController.Instance.levelController.onJumpedOnTile += OnJumpedOnTile;

		//Calculate exits
		CalculateStageExits();

		// Record markers exist only for normal stages and daily challenges.
		InitRecordMarkers();

		// Listeners get one notification right away so they can show the starting values.
		onPlayStatsChanged();
	}

	/// <summary>
	/// Spawns a marker at each lane's saved record position, reading stage progress for normal
	/// stages and daily progress for daily challenges; tutorials get none.
	/// </summary>
	private void InitRecordMarkers() {
		if(GameController.Instance.IsNormalStage) {
			var progress = GameController.Instance.saveManager.GetLevelProgress(GameController.Instance.stageData.levelPackNumber, GameController.Instance.stageData.levelNumber);
			foreach(var position in progress.recordsPerLane.Values) {
				GameController.Instance.levelController.level.SpawnRecordMarker(position);
			}
		}else if(GameController.Instance.IsDailyChallenge) {
			var progress = GameController.Instance.saveManager.GetDailyChallengeProgress();
			foreach(var position in progress.recordsPerLane.Values) {
				GameController.Instance.levelController.level.SpawnRecordMarker(position);
			}
		}
	}

	/// <summary>
	/// Builds exitsForLane: each end position's tile height is mapped to a lane, and the lowest
	/// index seen for that lane is kept.
	/// </summary>
	private void CalculateStageExits() {
		var positions = GameController.Instance.levelController.level.data.endPositions;
		foreach(var position in positions) {
			var lane = LaneCalculator.GetLaneHeightForTileHeight(position.height, ConfigDatabase.Instance.levelConfig);
			var index = position.index;
			// Example: end positions at index 120 and 95 on the same lane leave 95 as that lane's
			// exit.
			if(exitsForLane.ContainsKey(lane)) {
				if(index < exitsForLane[lane]) {
					exitsForLane[lane] = index;
				}
			}else{
				exitsForLane.Add(lane, index);
			}
		}
	}

	/// <summary>
	/// Writes the checkpoint value and position into playStats first, then builds lastCheckpoint
	/// from playStats so the snapshot includes them.
	/// </summary>
	public void SaveCheckpoint(Position position) {
		playStats.lastCheckpointValue = GameController.Instance.levelController.level.data.GetCheckpointValue(position);
		playStats.lastCheckpointPosition = position;
		lastCheckpoint = new PlayStats(playStats);
	}

	/// <summary>
	/// Progress is the tile index divided by the cached exit of the tile's lane, clamped to 0..1.
	/// </summary>
	private void OnJumpedOnTile (Tile tile) {
		var laneHeight = LaneCalculator.GetLaneHeightForTileHeight(tile.data.position.height, ConfigDatabase.Instance.levelConfig);
		var position =  tile.data.position.index;
		int end;
		if(exitsForLane.TryGetValue(laneHeight, out end)) {
			// Example: index 40 with exit 80 gives 0.5; index 90 with exit 80 clamps to 1. Lanes
			// without an exit leave progress and listeners untouched.
			playStats.progress = Mathf.Clamp01(position / (float)end);
			onPlayStatsChanged();
		}
	}

	/// <summary>
	/// A try is counted only when no checkpoint exists, so resuming from a checkpoint does not add
	/// one.
	/// </summary>
	private void OnGameStarted() {
		if(!IsCheckpointAvaible()) {
			if(GameController.Instance.IsNormalStage) {
				SaveManager.Instance.IncrementNumberOfTries(GameController.Instance.stageData.levelPackNumber, GameController.Instance.stageData.levelNumber);
				// One-based stage number across packs: pack 2, level 3 with 10 stages per pack
				// gives 2*10+3+1 = 24.
				var stage = GameController.Instance.stageData.levelPackNumber * ConfigDatabase.Instance.stagesInPack + GameController.Instance.stageData.levelNumber + 1 ;
				AnalyticsManager.CheckedLogEvent("Level_" + stage + "_FirstTry", "platform", PlatformChecker.PlatformType.ToString());
			}else if(GameController.Instance.IsDailyChallenge) {
				SaveManager.Instance.IncrementDailyTries();
			}else if(GameController.Instance.IsTutorial) {
				SaveManager.Instance.IncrementTutorialTries(GameController.Instance.tutorialData.sectionNumber);
			}
		}

		onPlayStatsChanged();
	}

	/// <summary>
	/// A successful run forces progress to 1 before anything is saved or sent.
	/// </summary>
	private void OnGameEnded(bool success) {
		if(success) {
			playStats.progress = 1.0f;
		}
		if(GameController.Instance.IsNormalStage) {
			if(success) {
				// Called before this run is passed to SaveManager.GameEnded; it treats the saved
				// points as the earlier result.
				CheckForLevelPackUnlock();
			}
			SaveManager.Instance.BallKilled(GameController.Instance.stageData.levelPackNumber, GameController.Instance.stageData.levelNumber, GameController.Instance.ballController.ball.GetPosition());
			SaveManager.Instance.GameEnded(GameController.Instance.stageData.levelPackNumber, GameController.Instance.stageData.levelNumber, playStats, success);
			SendNormalAnalytics(success);
			SendLeaderboardData();
		}else if(GameController.Instance.IsDailyChallenge) {
			// Daily points are progress as a whole percentage, for example progress 0.456 gives
			// 46.
			const int percentagePrecision = 100;
			var points = Mathf.RoundToInt(playStats.progress * percentagePrecision);
			SaveManager.Instance.BallKilledOnDaily(GameController.Instance.dailyChallengeData.difficulty, GameController.Instance.ballController.ball.GetPosition(), points);
			SaveManager.Instance.DailyChallengeEnded(playStats, success);
			SendDailyLeaderboardData();
			SendDailyAnalytics(success);
		}else if(GameController.Instance.IsTutorial) {
			SaveManager.Instance.TutorialEnded(GameController.Instance.tutorialData.sectionNumber, playStats, success);
			SendTutorialAnalytics(success);
		}

		// Runs for every mode, but only normal stages and daily challenges have records to update.
		UpdateRecords();

		onPlayStatsChanged();
	}

	/// <summary>
	/// Picks the leaderboard by offsetting the Stage01 enum value by the zero-based stage; pack 1,
	/// level 2 with 10 stages per pack gives Stage01 + 12.
	/// </summary>
	private void SendLeaderboardData() {
		var stage = GameController.Instance.stageData.levelPackNumber * ConfigDatabase.Instance.stagesInPack + GameController.Instance.stageData.levelNumber;
		var score = playStats.NumberOfPointsCollected;

		Logger.Log("Sending leaderboard data for stage " + stage);

		var leaderboard = Leaderboards.Stage01;


		// Any exception while building the name or submitting is logged as a missing leaderboard
		// instead of propagating.
		try {
			leaderboard += stage;
			PluginManager.Instance.GamePlatform.SubmitScore(leaderboard.ToString(), score, 
				result => {
					Logger.Log("Leaderboard score submitted result: " + result.success + " error: " + result.error);
				});
		}catch(Exception) {
			Logger.LogError("No leaderboard for stage " + stage);
		}
	}

	/// <summary>
	/// Maps the daily difficulty to its leaderboard, staying on DailyEasy if no case matches.
	/// </summary>
	private void SendDailyLeaderboardData() {
		var leaderboard = Leaderboards.DailyEasy;
		switch(GameController.Instance.dailyChallengeData.difficulty) {
		case DailyChallengeDifficulty.Easy:
			leaderboard = Leaderboards.DailyEasy;
			break;
		case DailyChallengeDifficulty.Medium:
			leaderboard = Leaderboards.DailyMedium;
			break;
		case DailyChallengeDifficulty.Hard:
			leaderboard = Leaderboards.DailyHard;
			break;
		}

		// Submits the saved daily record for this difficulty, not this run's own score.
		var record = SaveManager.Instance.GetDailyChallengeRecordForDifficutly(GameController.Instance.dailyChallengeData.difficulty);
		Logger.Log("Sending daily leaderboard data with score: " + record);
		try {
			PluginManager.Instance.GamePlatform.SubmitScore(leaderboard.ToString(), record, 
				result => {
					Logger.Log("Leaderboard score submitted result: " + result.success + " error: " + result.error);
				});
		}catch(Exception) {
			Logger.LogError("No daily leaderboard");
		}
	}

	/// <summary>
	/// Replaces the saved record for the ball's current difficulty lane when the ball got further
	/// than it.
	/// </summary>
	private void UpdateRecords() {
		var position = GameController.Instance.ballController.ball.GetPosition();
		// The difficulty enum, cast to int, is the key used in recordsPerLane.
		var heightIndex = (int)LaneCalculator.GetDifficultyForHeight(position.height, ConfigDatabase.Instance.levelConfig);
		Dictionary<int, Position> records = null;
		if(GameController.Instance.IsNormalStage) {
			records = GameController.Instance.saveManager.GetLevelProgress(GameController.Instance.stageData.levelPackNumber, GameController.Instance.stageData.levelNumber).recordsPerLane;
		}else if(GameController.Instance.IsDailyChallenge) {
			records = GameController.Instance.saveManager.GetDailyChallengeProgress().recordsPerLane;
		}

		// Lanes missing from the dictionary are skipped, not added; tutorials leave records null.
		if(records != null && records.ContainsKey(heightIndex)) {
			if(records[heightIndex].index < position.index) {
				records[heightIndex] = position;
			}
		}
	}

	/// <summary>
	/// Sums stars over every level of every pack twice: previousStars from saved points only, and
	/// currentStars with this stage's saved points replaced by this run's.
	/// </summary>
	private void CheckForLevelPackUnlock() {
		var packIndex = GameController.Instance.stageData.levelPackNumber;
		var levelIndex = GameController.Instance.stageData.levelNumber;

		// StageData's default pack and level numbers are -1, so such stages end the check here.
		if(packIndex < 0 || levelIndex < 0) {
			return;
		}

		int previousStars = 0;
		int currentStars = 0;
		for(var i = 0; i < Database.Instance.levelPacks.Length; i++) {
			for(var j = 0; j < Database.Instance.levelPacks[i].levelResources.Length; j++) {
				previousStars += PointsToStars(SaveManager.Instance.GetLevelProgress(i, j).pointsCollected);
				if(j == levelIndex && i == packIndex) {
					currentStars += PointsToStars(playStats.NumberOfPointsCollected);
				}else{
					currentStars += PointsToStars(SaveManager.Instance.GetLevelProgress(i, j).pointsCollected);
				}
			}
		}
		Logger.Log(string.Format("previousStars: {0}, currentStars: {1}", previousStars, currentStars));
		// Pack 0 is never reported. Pack i is reported when its requirement is above
		// previousStars, within currentStars, and the pack isn't purchased; requirement 30 with 28
		// before and 31 now qualifies.
		for(var i = 0; i < ConfigDatabase.Instance.progressConfig.levelpackRequirements.Length; i++) {
			if(i != 0 && previousStars < ConfigDatabase.Instance.progressConfig.levelpackRequirements[i] && 
				ConfigDatabase.Instance.progressConfig.levelpackRequirements[i] <= currentStars && !SaveManager.Instance.IsLevelPackPurchased(i)) {
				onLevelPackUnlocked(i);
			}
		}
		// If this run scored fewer points than the saved result, the current sum is smaller and no
		// stars were earned.
		PluginManager.Instance.Analytics.IncrementEvent(GooglePlayEvents.StarsEarned.ToString(), Mathf.Max(0, currentStars - previousStars));
	}

	/// <summary>
	/// One star for each threshold reached (easy, medium, hard); with thresholds 10, 20 and 30, 25
	/// points gives 2 stars.
	/// </summary>
	private int PointsToStars(int points) {
		var stars = 0;
		if(points >= ConfigDatabase.Instance.pointsConfig.easyPoints) {
			stars++;
		}
		if(points >= ConfigDatabase.Instance.pointsConfig.mediumPoints) {
			stars++;
		}
		if(points >= ConfigDatabase.Instance.pointsConfig.hardPoints) {
			stars++;
		}
		return stars;
	}

	/// <summary>
	/// Scales tile index and height by the configured tile size; index 5 and height 2 with 1.5 by
	/// 0.5 tiles gives (7.5, 1).
	/// </summary>
	private Vector2 TilePosToWordCoordinate(TileData tileData) {
		var config = ConfigDatabase.Instance.levelConfig;
		return new Vector2(tileData.position.index * config.tileWidth, tileData.position.height * config.tileHeight);
	}

	/// <summary>
	/// Tiles without pickup data are ignored. Points go into the run stats only, while coins are
	/// also passed to the save manager right away for normal stages and daily challenges.
	/// </summary>
	private void OnPickup (TileData tileData) {
		if(tileData.pickupData == null) {
			return;
		}
		if(tileData.pickupData.type == PickupType.Point) {
			playStats.pointsCollected.AddLast(tileData.position);
			FlyUp.Instance.UseFlyUpObject(FlyUp.Instance.pointSprite, GameController.Instance.ballController.ball.transform.position, FlyUpTypes.point);
		}
		if(tileData.pickupData.type == PickupType.Coin) {
			playStats.coinsCollected.AddLast(tileData.position);
			FlyUp.Instance.UseFlyUpObject(FlyUp.Instance.coinSprite, GameController.Instance.ballController.ball.transform.position, FlyUpTypes.coin);

			if(GameController.Instance.IsNormalStage) {
				SaveManager.Instance.CoinCollected(GameController.Instance.stageData.levelPackNumber, GameController.Instance.stageData.levelNumber, tileData.position);
			}else if(GameController.Instance.IsDailyChallenge) {
				SaveManager.Instance.DailyCoinCollected(tileData.position);
			}
		}
		onPlayStatsChanged();
	}

	/// <summary>
	/// Sends tries, plus the progress percent on failure, through AnalyticsManager.RoundDown with a
	/// step of 10.
	/// </summary>
	private void SendTutorialAnalytics(bool success) {
		var parameters = new Dictionary<string, string>();
		var tries = SaveManager.Instance.GetTutorialProgress(GameController.Instance.tutorialData.sectionNumber).tries;
		parameters.Add("tries", AnalyticsManager.RoundDown(tries, 10).ToString());
		if(!success) {
			var percent = Mathf.RoundToInt(playStats.progress * 100);
			parameters.Add("percent", AnalyticsManager.RoundDown(percent, 10).ToString());
		}
		AnalyticsManager.LogEvent((success ? "TutorialSucceeded_" : "TutoriaFailed_") + GameController.Instance.tutorialData.sectionNumber, parameters);

		// Sections outside 1 to 4 keep Tutorial1Succeeded; this Google Play event is logged only
		// on success.
		GooglePlayEvents playEvent = GooglePlayEvents.Tutorial1Succeeded;
		switch(GameController.Instance.tutorialData.sectionNumber) {
		case 1:
			playEvent = GooglePlayEvents.Tutorial1Succeeded;
			break;
		case 2:
			playEvent = GooglePlayEvents.Tutorial2Succeeded;
			break;
		case 3:
			playEvent = GooglePlayEvents.Tutorial3Succeeded;
			break;
		case 4:
			playEvent = GooglePlayEvents.Tutorial4Succeeded;
			break;
		}
		if(success) {
			PluginManager.Instance.Analytics.LogEvent(playEvent.ToString(), null, false);
		}
	}

	/// <summary>
	/// Coins from this run are sent both as a parameter and as the increment of the
	/// DailyChallengeReward counter.
	/// </summary>
	private void SendDailyAnalytics(bool success) {
		const int percentagePrecision = 100;
		var percent = Mathf.RoundToInt(playStats.progress * percentagePrecision);

		var parameters = new Dictionary<string, string>();
		parameters.Add("tries", AnalyticsManager.RoundDown(SaveManager.Instance.GetDailyChallengeProgress().tries, 10).ToString());
		if(!success) {
			parameters.Add("percent", AnalyticsManager.RoundDown(percent, 10).ToString());
		}
		parameters.Add("collectedCoins", AnalyticsManager.RoundDown(playStats.NumberOfCoinsCollected, 10).ToString());

		AnalyticsManager.LogEvent(success ? "DailyChallengeSucceeded" : "DailyChallengeFailed", parameters);
		// The increment uses the raw coin count, not the rounded parameter value.
		PluginManager.Instance.Analytics.IncrementEvent(GooglePlayEvents.DailyChallengeReward.ToString(), playStats.NumberOfCoinsCollected);

		if(success) {
			PluginManager.Instance.Analytics.LogEvent(GooglePlayEvents.DailyChallengeSucceeded.ToString(), null, false);
		}else{
			PluginManager.Instance.Analytics.LogEvent(GooglePlayEvents.DailyChallengeFailed.ToString(), null, false);
		}
	}

	/// <summary>
	/// Here stage is one-based as in OnGameStarted, unlike the zero-based offset in
	/// SendLeaderboardData.
	/// </summary>
	private void SendNormalAnalytics(bool success) {
		var parameters = new Dictionary<string, string>();

		var levelPackNumber = GameController.Instance.stageData.levelPackNumber;
		var stage = levelPackNumber * ConfigDatabase.Instance.stagesInPack + GameController.Instance.stageData.levelNumber + 1;

		var tries = SaveManager.Instance.GetLevelProgress(levelPackNumber, GameController.Instance.stageData.levelNumber).tries;
		parameters.Add("tries", AnalyticsManager.RoundDown(tries, 10).ToString());
		if(!success) {
			var percent = Mathf.RoundToInt(playStats.progress * 100);
			parameters.Add("percent", AnalyticsManager.RoundDown(percent, 10).ToString());
			parameters.Add("points", AnalyticsManager.RoundDown(playStats.NumberOfPointsCollected, 10).ToString());
		}
		parameters.Add("difficulty", LaneCalculator.GetDifficultyForHeight(GameController.Instance.ballController.ball.GetPosition().height, 
			ConfigDatabase.Instance.levelConfig).ToString());
		parameters.Add("totalStars", AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedStars(), 10).ToString());
		AnalyticsManager.LogEvent((success ? "StageSucceeded_" : "StageFailed_") + stage, parameters);

		//shieldusage log
		var shieldUsed = "shieldUsed";
		var shieldparameters = new Dictionary<string, string>();

		// Amount is shieldsBought minus shields, for example 3 and 1 gives 2.
		shieldparameters.Add("amount", (playStats.shieldsBought - playStats.shields).ToString());
		shieldparameters.Add("stage", stage.ToString());
		AnalyticsManager.LogEvent(shieldUsed, shieldparameters);


		//google play LogEvent
		if(success) {
			PluginManager.Instance.Analytics.LogEvent(GooglePlayEvents.StageSucceeded.ToString(), null, false);
		}else{
			PluginManager.Instance.Analytics.LogEvent(GooglePlayEvents.StageFailed.ToString(), null, false);
		}

		//successful stage with stars
		if(success) {
			// Keeps the highest threshold reached; for ascending thresholds this matches
			// PointsToStars.
			var stars = 0;
			if(ConfigDatabase.Instance.pointsConfig.easyPoints <= playStats.NumberOfPointsCollected) {
				stars = 1;
			}
			if(ConfigDatabase.Instance.pointsConfig.mediumPoints <= playStats.NumberOfPointsCollected) {
				stars = 2;
			}
			if(ConfigDatabase.Instance.pointsConfig.hardPoints <= playStats.NumberOfPointsCollected) {
				stars = 3;
			}

			// Reuses the parameters of the StageSucceeded event above.
			AnalyticsManager.LogEvent("StageSucceeded_" + stage + "_Stars_" + stars, parameters);

		}

		AnalyticsManager.CheckedLogEvent("Got_" + AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedStars(), 10) + "_Stars", null);
	}
}

/// <summary>
/// Identifies a stage by resource name plus pack and level number; constructors that omit the
/// numbers set both to -1.
/// </summary>
public class StageData	{
	public string levelResource;
	public int levelPackNumber;
	public int levelNumber;

	public StageData() : this(string.Empty, -1, -1) {}

	public StageData(string levelResource) : this(levelResource, -1, -1) {
	}

	public StageData(string levelResource, int levelPackNumber, int levelNumber) {
		this.levelResource = levelResource;
		this.levelPackNumber = levelPackNumber;
		this.levelNumber = levelNumber;
	}
}
