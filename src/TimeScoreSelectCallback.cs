// タイムスコアの項目を押した時: そのクエスト
public delegate void TimeScoreSelectCallback(QuestInfo quest_info);
