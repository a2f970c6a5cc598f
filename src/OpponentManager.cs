/*
 * Picks difficulty levels and characters for the three computer opponents from a rolling record of
 * the player's recent scores, and adds each finished game's score to that record. Awake loads the
 * record from the "SCORE_QUEUE" save string. Start averages it, turns the average into a range of
 * indices into the settings' aIControls array and gives one control to each entry of m_players. On
 * GameOver the opponents stop and PlayerScoreGiven is raised with the player's score. That event
 * returns through HandlePlayerScoreGiven into LevelComplete, which pushes the score onto the
 * record and saves it. Tuning values are read from the game settings on every call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.Utils;
using Kanga.Market;
using UnityEngine;
using DrawItGameSettings = DrawItServerObject.DrawItGameSettings;

public class OpponentManager : BaseBehaviour
{
    /// <summary>
    /// Number of controls GetAIForLevel builds; GameStarted reads one entry from that list, by
    /// position, for each element of m_players.
    /// </summary>
    private const int NUMBER_OF_OPPONENTS = 3;

    /// <summary>
    /// Opponents set in the scene; GameStarted and SetAIRandomCharacters pair them with controls
    /// and characters by index, and GameOver stops each one.
    /// </summary>
    public List<AutoDrawingPlayer> m_players;

    /// <summary>
    /// Holds the rolling score list, serialised whole with JsonUtility under "SCORE_QUEUE".
    /// </summary>
    private SaveData m_saveData;

    protected override void Awake()
    {
        // The list is created before loading so that with nothing saved the queue is empty rather
        // than null; a saved JSON string then overwrites the field.
        m_saveData = new SaveData();
        m_saveData.m_scoreQueue = new List<int>();
        LoadScoreQueue();

        // Both subscriptions are removed in OnDestroy so a destroyed manager receives no further
        // events.
        GameEvents.PlayerScoreGiven += HandlePlayerScoreGiven;
        GameEvents.GameOver += GameEvents_GameOver;
    }

    /// <summary>
    /// The score arrives from GameEvents_GameOver, which raises PlayerScoreGiven once the round has
    /// ended.
    /// </summary>
    private void HandlePlayerScoreGiven(int score)
    {
        LevelComplete(score);
    }

    protected override void OnDestroy()
    {
        GameEvents.PlayerScoreGiven -= HandlePlayerScoreGiven;
        GameEvents.GameOver -= GameEvents_GameOver;
    }

    protected override void Start()
    {
        GameStarted();
    }

    private void LoadScoreQueue()
    {
        // A missing or empty entry leaves the empty list created in Awake in place.
        string json = SaveDataManager.GetString("SCORE_QUEUE", string.Empty);
        if(string.IsNullOrEmpty(json))
        {
            return;
        }
        JsonUtility.FromJsonOverwrite(json, m_saveData);
    }

    private void SaveScoreQueue()
    {
        string json = JsonUtility.ToJson(m_saveData);
        SaveDataManager.SetString("SCORE_QUEUE", json);
    }

    // Called when player completes level
    public void LevelComplete(int score)
    {
        //add score to score queue
        int scoreToAdd = Mathf.Clamp(score, GetMinScoreToAddToQueue(), GetMaxScoreToAddToQueue());

        //remove first score from queue if over the limit
        if(m_saveData.m_scoreQueue.Count >= GetQueueSize())
        {
            // Drops the oldest score, so with a queue length of 3 and [4, 5, 6] stored, adding 7
            // gives [5, 6, 7]; at most one entry is removed per call.
            m_saveData.m_scoreQueue.RemoveAt(0);
        }

        // The clamped score goes on the end and the whole record is written back to the save
        // straight away.
        m_saveData.m_scoreQueue.Add(scoreToAdd);
        SaveScoreQueue();
    }

    /// <summary>
    /// Reads the saved record directly rather than an instance's copy, so it works without a
    /// manager in the scene; the result is the plain mean of the stored scores.
    /// </summary>
    public static float GetAverageScoreForDebug()
    {
        SaveData saveData = new SaveData();
        saveData.m_scoreQueue = new List<int>();
        string json = SaveDataManager.GetString("SCORE_QUEUE", string.Empty);
        if(!string.IsNullOrEmpty(json))
        {
            JsonUtility.FromJsonOverwrite(json, saveData);
        }
        float total = saveData.m_scoreQueue.Sum();
        float size = saveData.m_scoreQueue.Count;
        float average = total / size;
        return average;
    }

    //Queue may be less than settings queue size, so say it's queue of 3 and the player has only played 1 then the queue will only have 1 element in it, so take this into account
    private float GetAveragedScore()
    {
        // With no games recorded the settings' default queue is averaged instead, e.g. a default
        // of [2, 3, 4] gives 3.
        if(m_saveData.m_scoreQueue.Count <= 0)
        {
            int[] defaultScoreQueue = GetDefaultScoreQueue();
            float defaultAverage = defaultScoreQueue.Sum();
            defaultAverage /= defaultScoreQueue.Length;
            return defaultAverage;
        }
        // Mean of however many scores are stored, which may be fewer than the configured queue
        // length.
        float total = m_saveData.m_scoreQueue.Sum();
        float size = m_saveData.m_scoreQueue.Count;
        float average = total / size;
        return average;
    }

    private int GetQueueSize()
    {
        DrawItGameSettings gameSettings = GetSettings();
        return gameSettings.aiSettings.scoreQueueLength;
    }

    private List<DrawItGameSettings.AISettings.AIControl> GetAIForLevel()
    {
        var aIForLevel = new List<DrawItGameSettings.AISettings.AIControl>();

        // The rounded average serves directly as a position in the aIControls array.
        int averageScore = Mathf.RoundToInt(GetAveragedScore());

        //determine skill of other players
        int AISettingsLength = GetAISettingLength();
        // The normal band runs from average minus minSpread to average plus maxSpread, clamped to
        // valid indices; e.g. 10 controls, average 5, spreads 2 and 1 give indices 3 to 6.
        int minScore = Mathf.Clamp(averageScore - GetMinSpreadForAI(), 0, AISettingsLength - 1);
        int maxScore = Mathf.Clamp(averageScore + GetMaxSpreadForAI(), 0, AISettingsLength - 1);

        int randomChanceOfWorseAI = GetRandomChanceOfWorseAI();
        int randomChanceOfBetterAI = GetRandomChanceOfBetterAI();

        int rand;

        // Both random outliers stay off until the saved GAMES_PLAYED count reaches the configured
        // minimum.
        bool playerHasPlayedEnoughGames = SaveDataManager.GetInt("GAMES_PLAYED", 0) >= NumberOfGamesNeededForRandomChance();
        for (int i = 0; i < NUMBER_OF_OPPONENTS; i++)
        {
            // Range(0, 101) gives 0 to 100 inclusive, so a chance of 10 passes for 10 of the 101
            // possible rolls.
            rand = UnityEngine.Random.Range(0, 101);
            if (rand < randomChanceOfWorseAI && playerHasPlayedEnoughGames)
            {
                // Worse opponent: any control from index 0 up to the bottom of the band.
                aIForLevel.Add(GetRandomControl(0, minScore));
            }
            else
            {
                // A second, independent roll is made only when the worse-opponent roll did not
                // pass.
                rand = UnityEngine.Random.Range(0, 101);
                if (rand < randomChanceOfBetterAI && playerHasPlayedEnoughGames)
                {
                    // Better opponent: from the top of the band to the last control;
                    // GetRandomControl clamps the array length down to the last index.
                    aIForLevel.Add(GetRandomControl(maxScore, AISettingsLength));
                }
                else
                {
                    // Otherwise a control inside the band, both ends included.
                    aIForLevel.Add(GetRandomControl(minScore, maxScore));
                }
            }
        }

        return aIForLevel;
    }

    private void GameStarted()
    {
        // Each opponent gets the control at its own position in the generated list; characters are
        // assigned separately afterwards.
        List<DrawItGameSettings.AISettings.AIControl> AIForLevel = GetAIForLevel();
        int count = 0;
        foreach (var opponent in m_players)
        {
            opponent.StartDrawing(AIForLevel[count]);
            count++;
        }

        SetAIRandomCharacters();
    }
    /// <summary>
    /// Pairs a character item with a randomised weight used only for ordering in
    /// SetAIRandomCharacters.
    /// </summary>
    private class AIRandomCharacterSelection
    {
        public float weight;
        public KangaObjects.InventoryItem inventoryItem;

        public AIRandomCharacterSelection(float _weight, KangaObjects.InventoryItem _item)
        {
            weight = _weight;
            inventoryItem = _item;
        }
    }

    /// <summary>
    /// Ascending by weight, so the smallest randomised weights come first.
    /// </summary>
    private static int SortAIRandomCharacters(AIRandomCharacterSelection p1, AIRandomCharacterSelection p2)
    {
        return p1.weight.CompareTo(p2.weight);
    }

    private void SetAIRandomCharacters()
    {
        var weightSelection = new List<AIRandomCharacterSelection>();

        var allCharacters = InventoryItemManager.Instance.GetInventoryItemsByCategory("characters");
        foreach (var inventoryItem in allCharacters)
        {
            var rarity = InventoryItemManager.Instance.GetInventoryItemRarietyWithID(inventoryItem.itemRarityID);
            // The rarity weight is multiplied by a random value from 0 to 1, so the order changes
            // every game while the rarity weight scales how high each item can land.
            weightSelection.Add(new AIRandomCharacterSelection(rarity.weight * UnityEngine.Random.value, inventoryItem));
        }

        weightSelection.Sort(SortAIRandomCharacters);

        // Opponent i takes the i-th lowest weight, so no two opponents get the same list entry;
        // this needs at least as many characters as opponents.
        for (int i = 0; i < m_players.Count; i++)
        {
            var select = weightSelection[i];
            AutoDrawingPlayer opponent = m_players[i];
            // Because of the as cast, an item whose theme information is not a
            // CharacterThemeAccessor passes null to SetCharacter.
            CharacterThemeAccessor chars = InventoryItemThemeManager.Instance.GetItemInformation(select.inventoryItem.clientID) as CharacterThemeAccessor;
            opponent.SetCharacter(chars);
        }
    }

    private void GameEvents_GameOver()
    {
        foreach (var ai in m_players)
        {
            ai.StopDrawing();
        }

        int playerCoins = GameScores.playerScore;

        List<ResultsScreen.ScoreCont> scoreConts = new List<ResultsScreen.ScoreCont>();
        // Same four entries and comparator as the results screen, so the place found here matches
        // what that screen shows.
        scoreConts.Add(new ResultsScreen.ScoreCont(GameScores.playerScore, SaveDataManager.GetString("PLAYER_NAME", string.Empty), true));
        scoreConts.Add(new ResultsScreen.ScoreCont(GameScores.ai1Score, GameScores.ai1Name, false));
        scoreConts.Add(new ResultsScreen.ScoreCont(GameScores.ai2Score, GameScores.ai2Name, false));
        scoreConts.Add(new ResultsScreen.ScoreCont(GameScores.ai3Score, GameScores.ai3Name, false));
        scoreConts.Sort(ResultsScreen.SortByScore);
        int pos = 0;
        for (int i = 0; i < scoreConts.Count; i++)
        {
            if (scoreConts[i].isPlayer)
            {
                pos = i;
                break;
            }
        }
        // Converts the index to a 1-based place as GetScore expects; a player sorted second has
        // index 1 and place 2.
        pos++;

        playerCoins = ResultsScreen.GetScore(pos, playerCoins);
        // The raw round score, not the coin result, is what feeds back into LevelComplete and the
        // score queue.
        GameEvents.SendPlayerScoreGiven(GameScores.playerScore);
    }

    //Setting retrieval
    private int[] GetDefaultScoreQueue()
    {
        DrawItGameSettings gameSettings = GetSettings();
        return gameSettings.aiSettings.defaultScoreQueue;
    }

    private int GetMinSpreadForAI()
    {
        DrawItGameSettings gameSettings = GetSettings();
        return gameSettings.aiSettings.minSpreadForAI;
    }

    private int GetMaxSpreadForAI()
    {
        DrawItGameSettings gameSettings = GetSettings();
        return gameSettings.aiSettings.maxSpreadForAI;
    }

    private int GetMinScoreToAddToQueue()
    {
        DrawItGameSettings gameSettings = GetSettings();
        return gameSettings.aiSettings.minScoreForQueue;
    }
    private int GetMaxScoreToAddToQueue()
    {
        DrawItGameSettings gameSettings = GetSettings();
        return gameSettings.aiSettings.maxScoreForQueue;
    }

    private int GetScoreQueueLength()
    {
        DrawItGameSettings gameSettings = GetSettings();
        return gameSettings.aiSettings.scoreQueueLength;
    }

    //random chance
    private int NumberOfGamesNeededForRandomChance()
    {
        DrawItGameSettings gameSettings = GetSettings();
        return gameSettings.aiSettings.aiRandomChance.minNumberOfGames;
    }
    private int GetRandomChanceOfWorseAI()
    {
        DrawItGameSettings gameSettings = GetSettings();
        return gameSettings.aiSettings.aiRandomChance.chanceOfWorseAI;
    }

    private int GetRandomChanceOfBetterAI()
    {
        DrawItGameSettings gameSettings = GetSettings();
        return gameSettings.aiSettings.aiRandomChance.chanceOfBetterAI;
    }

    private int GetAISettingLength()
    {
        DrawItGameSettings gameSettings = GetSettings();
        return gameSettings.aiSettings.aIControls.Length;
    }

    /// <summary>
    /// Returns every control from min to max, both ends inclusive.
    /// </summary>
    private List<DrawItGameSettings.AISettings.AIControl> GetAIControls(int min, int max)
    {
        DrawItGameSettings gameSettings = GetSettings();
        List<DrawItGameSettings.AISettings.AIControl> controls = new List<DrawItGameSettings.AISettings.AIControl>();
        for (int i = min; i <= max; i++)
        {
            controls.Add(gameSettings.aiSettings.aIControls[i]);
        }
        return controls;
    }

    private DrawItGameSettings.AISettings.AIControl GetRandomControl(int min, int max)
    {
        // Only max is clamped; min is used as given, and adding 1 offsets Range's exclusive upper
        // bound so max itself can be drawn.
        max = Mathf.Clamp(max, 0, GetAISettingLength()-1);
        DrawItGameSettings gameSettings = GetSettings();
        int random = UnityEngine.Random.Range(min, max + 1);
        return gameSettings.aiSettings.aIControls[random];
    }

    private DrawItGameSettings GetSettings()
    {
        return DrawItGameSettingsManager.Instance.GetGameSettings();
    }

    /// <summary>
    /// Holder for the score list written to and read from JSON.
    /// </summary>
    private class SaveData
    {
        public List<int> m_scoreQueue;
    }
}
