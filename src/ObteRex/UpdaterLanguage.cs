namespace ObteRex
{
	/// <summary>
	/// Each member has a fixed number, so keep the values unchanged when adding languages.
	/// </summary>
	public enum UpdaterLanguage
	{
		//中文繁体
		TW = 0,
		//中文简体
		CN = 1,
		//韩语
		KR = 2,
		//意大利语
		IT = 3,
		//阿拉伯语
		AR = 4,
		//巴西葡萄牙语
		BR = 5,
		//俄罗斯语
		RU = 6,
		//日语
		JP = 7,
		//法语
		FR = 8,
		//西班牙语
		ES = 9,
		//德语
		DE = 10,
		//荷兰语
		NL = 11,
		//印地语
		HI = 12,
		//印尼语
		ID = 13,
		//泰国语
		TH = 14,
		//土耳其语
		TR = 15,
		//马来语
		MS = 16,
		//瑞典语
		SV = 17,
		//捷克语
		CS = 18,
		//英语
		EN = 19
	}
}
