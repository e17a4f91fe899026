/*
 * Holds game-wide state in a lazily created singleton that is not a Unity component. It keeps a
 * fixed table of car settings, the current car selection and a kept car object, plus the best
 * racing score, which is stored in PlayerPrefs under one key.
 */
using System;
using UnityEngine;

public class GameManager
{
		static GameManager m_Instance;

		public const string EVENT_UNLOCK_CONTENT = "event_unlock_content";
		public const string EVENT_POPUP = "event_popup";

		public static GameManager Instance {
				get {
						// Created on first access and then reused for the rest of the run.
						if (m_Instance == null)
								m_Instance = new GameManager ();
						return m_Instance;
				}
		}

		/// <summary>
		/// Nine presets, indexed 0 to 8.
		/// </summary>
		public CarParams[] carParams = new CarParams[] {
				new CarParams (
			new Vector2 (-1.54f, -1.34f),
			new Vector2 (1.87f, -1.34f),
			0.65f, new Color32 (0x3c, 0xa4, 0xe7, 0xff), 1),
				new CarParams (
			new Vector2 (-2.41f, -1.13f),
			new Vector2 (2.23f, -1.13f),
			0.9f, new Color32 (0xff, 0xee, 0x56, 0xff), 0.8f),
				new CarParams (
			new Vector2 (-2.41f, -1.2f),
			new Vector2 (3.14f, -1.3f),
			0.9f, new Color32 (0x91, 0x75, 0xde, 0xff), 0.72f),
				new CarParams (
			new Vector2 (-1.79f, -1.2f),
			new Vector2 (2.15f, -1.2f),
			0.65f, new Color32 (0xaa, 0xd6, 0xe0, 0xff), 0.9f),
				new CarParams (
			new Vector2 (-2.34f, -1.08f),
			new Vector2 (2.63f, -1.11f),
			1.0f, new Color32 (0x35, 0xc2, 0x99, 0xff), 0.75f),
				new CarParams (
			new Vector2 (-2.36f, -1.26f),
			new Vector2 (3.19f, -1.26f),
			1.0f, new Color32 (0xe1, 0xab, 0xff, 0xff), 0.72f),
				new CarParams (
			new Vector2 (-1.7f, -1.34f),
			new Vector2 (1.67f, -1.34f),
			0.8f, new Color32 (0xec, 0xae, 0x4b, 0xff), 0.95f),
				new CarParams (
			new Vector2 (-2.43f, -1.15f),
			new Vector2 (2.68f, -1.15f),
			1.0f, new Color32 (0xdf, 0x3c, 0x46, 0xff), 0.75f),
				new CarParams (
			new Vector2 (-2.43f, -1.24f),
			new Vector2 (3.09f, -1.24f),
			1.0f, new Color32 (0xff, 0x74, 0x3f, 0xff), 0.72f)
		};

		public GameObject savedCar;
		public int selectCar = 1;

		/// <summary>
		/// Restores the default selection, destroys the kept car if there is one, and erases the
		/// stored best score.
		/// </summary>
		public void ResetAll ()
		{
				selectCar = 1;
				if (savedCar != null)
						UnityEngine.Object.Destroy (savedCar);
				PlayerPrefs.DeleteKey ("Racing_score");
				PlayerPrefs.Save ();
		}

		public bool SaveRacingScore (int score)
		{
				// A missing key reads as 0, so the first positive score is saved. With 120 stored,
				// a score of 150 is written and returns true, while 120 returns false because only
				// a strictly higher score replaces the stored one.
				int s = PlayerPrefs.GetInt ("Racing_score", 0);
				if (score > s) {
						PlayerPrefs.SetInt ("Racing_score", score);
						PlayerPrefs.Save ();
						return true;
				}
				return false;
		}
}
