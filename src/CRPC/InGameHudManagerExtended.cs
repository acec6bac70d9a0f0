using UnityEngine;
using UnityEngine.UI;

namespace CRPC
{
	/// <summary>
	/// The in-game HUD: a line of information shown for a while, and a flash when the player is hit.
	/// </summary>
	public class InGameHudManagerExtended : MonoBehaviour
	{
		public static InGameHudManagerExtended INGAME_HUD_MANAGER_EXTENDED = null;
		public Text raceInformationText;
		public Image hitImage;
		private float raceInformationCounter;
		private float hitCounter;

		void Awake()
		{
			INGAME_HUD_MANAGER_EXTENDED = this;
		}

		public void ShowNewRaceInformation(string text, float seconds)
		{
			raceInformationText.text = text;
			raceInformationCounter = seconds;
		}

		public void NewHit()
		{
			hitCounter = 0.2f;
		}

		void Update()
		{
			raceInformationCounter -= Time.deltaTime;
			if (raceInformationCounter <= 0)
			{
				raceInformationText.text = string.Empty;
			}
			hitImage.enabled = hitCounter > 0;
			hitCounter -= Time.deltaTime;
		}
	}
}
