// SKELETON: to be written for real by the data owner.
public interface IAchievementNotificationTarget
{
	void OnAchievementComplete(string achievementName);
	void OnAchievementCompleteFromSave(string achievementName);
	void OnAchievementUpdate(string achievementName);
	void OnAchievementUpdateFromSave(string achievementName);
}
