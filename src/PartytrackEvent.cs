/// <summary>
/// These ids are fixed numbers reported to the tracking service and have to stay exactly as they
/// are.
/// </summary>
public enum PartytrackEvent
{
	Register = 27891, 		// register 註冊

	Day1Pay = 27892, 		// 註冊後第1天消費台幣
	Day2Pay = 27893, 		// 註冊後第2天消費台幣
	Day3Pay = 27894, 		// 註冊後第3天消費台幣
	Day4Pay = 27895, 		// 註冊後第4天消費台幣

	Lv5 = 27896, 	// 升到5等
	Lv10 = 27897, 	// 升到10等

	Vip6 = 27898,	// vip6
	Vip10 = 27899,	// vip10
};
