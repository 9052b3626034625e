/*
 * Implemented by objects that AchievementsFacade tells about achievements; each call gets the
 * achievement as "Category.Key". Complete comes once when an achievement is earned, Update when
 * only its progress changed; the FromSave forms come when the change was restored from saved data.
 */
public interface IAchievementNotificationTarget
{
	void OnAchievementComplete(string achievementName);
	void OnAchievementCompleteFromSave(string achievementName);
	void OnAchievementUpdate(string achievementName);
	void OnAchievementUpdateFromSave(string achievementName);
}
