using UnityEngine;
using UnityEngine.SceneManagement;

namespace MISANOR.OneClickCarCreator
{
	/// <summary>
	/// Loads a level after a delay. Its object is kept across loads by DontDestroyOnLoad.
	/// </summary>
	public class SceneConnector : MonoBehaviour
	{
		public static SceneConnector SCENE_CONNECTOR = null;
		private int levelToLoad = -1;
		private float counterToLoad;

		void Awake()
		{
			SCENE_CONNECTOR = this;
		}

		public void GoToLevel(int level, float seconds)
		{
			levelToLoad = level;
			counterToLoad = seconds;
		}

		void Update()
		{
			if (levelToLoad >= 0)
			{
				counterToLoad -= Time.deltaTime;
				if (counterToLoad <= 0)
				{
					SceneManager.LoadScene(levelToLoad);
					levelToLoad = -1;
				}
			}
		}
	}
}
