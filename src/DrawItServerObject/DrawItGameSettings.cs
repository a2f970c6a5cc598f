namespace DrawItServerObject
{
	/// <summary>
	/// The game's settings; the initializers are the settings data. Times are in milliseconds
	/// except continueButtonDelay, in seconds.
	/// </summary>
	public class DrawItGameSettings
	{
		public Gameplay gameplay = new Gameplay();
		public AISettings aiSettings = new AISettings();
		public LevelCompleteSettings levelCompleteSettings = new LevelCompleteSettings();
		public XPSystemSettings xpSystemSettings = new XPSystemSettings();

		public class Gameplay
		{
			public int gameDuration = 90000;
			public int skipFlashTimer = 5000;
			public bool allowVideoRewardForSkip = true;
			public bool useRounds = false;
			public bool singleWordOption = false;
			public bool showAIScores = true;
		}

		public class AISettings
		{
			public int scoreQueueLength = 5;
			public int[] defaultScoreQueue = { 2, 3, 4 };
			public int minSpreadForAI = 2;
			public int maxSpreadForAI = 2;
			public int minScoreForQueue = 0;
			public int maxScoreForQueue = 9;
			public AIRandomChance aiRandomChance = new AIRandomChance();

			/// <summary>
			/// Indexed by a round's points: control i scores about i points in a round.
			/// </summary>
			public AIControl[] aIControls =
			{
				new AIControl( 60000, 120000 ), new AIControl( 40000, 60000 ), new AIControl( 30000, 40000 ),
				new AIControl( 22000, 30000 ), new AIControl( 18000, 22000 ), new AIControl( 15000, 18000 ),
				new AIControl( 12000, 15000 ), new AIControl( 10000, 13000 ), new AIControl( 9000, 11000 ),
				new AIControl( 8000, 10000 )
			};

			public class AIRandomChance
			{
				public int minNumberOfGames = 3;
				public int chanceOfWorseAI = 20;
				public int chanceOfBetterAI = 20;
			}

			/// <summary>
			/// An opponent scores a point after a random wait between these two times.
			/// </summary>
			public class AIControl
			{
				public int minTimeBetweenPoints;
				public int maxTimeBetweenPoints;

				public AIControl( int minTime, int maxTime )
				{
					minTimeBetweenPoints = minTime;
					maxTimeBetweenPoints = maxTime;
				}
			}
		}

		public class LevelCompleteSettings
		{
			public int initialScore = 10;
			public float scoreModifier = 5f;
			public float scoreScalar = 1f;
			public int[] positionScore = { 30, 20, 10, 0 };
			public float xpScalar = 1f;
			public int showSkipsOfferThreshold = 1;
			public int skipOfferIncreaseCount = 3;
			public int skipsReward = 1;
			public int skipRewardAfterYNotPressed = 3;
			public float continueButtonDelay = 2f;
		}

		public class XPSystemSettings
		{
			public float xpModifier = 10f;
		}
	}
}
