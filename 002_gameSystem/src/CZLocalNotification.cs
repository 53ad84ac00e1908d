using System;
using UnityEngine;

// On the "Notification" object: when the game is suspended it schedules the "stamina full"
// notice for the time the stamina will be full again, and drops it when the game comes back.
public class CZLocalNotification : MonoBehaviour
{
	public bool m_bScheduled;
	public DateTime m_FireDate;

	public void SendMessage()
	{
		gameSystem g = Renvitor.Wk.game_system;
		int lack = gameSystem.CGameSetting.StaminaMax - g._workUser.stamina;
		if (lack <= 0) {
			return;
		}
		TimeSpan heal = new TimeSpan(gameSystem.CGameSetting.StaminaHealHours, gameSystem.CGameSetting.StaminaHealMinutes, gameSystem.CGameSetting.StaminaHealSeconds);
		m_FireDate = DateTime.Now.AddSeconds(GSYS.recover_stamina_sec).Add(TimeSpan.FromTicks(heal.Ticks * (lack - 1)));
		m_bScheduled = true;
	}

	public void StopMessage()
	{
		m_bScheduled = false;
	}
}
