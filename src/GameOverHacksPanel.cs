/*
 * Open only activates the panel, without checking or setting the opened flag.
 */
using UnityEngine;

public class GameOverHacksPanel : GameOverPanel {

		public override void Open(bool _forceRefresh = false)
		{
				gameObject.SetActive(true);
		}
}
