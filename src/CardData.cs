/// <summary>
/// Row of the card definition table; fields are filled from table data, and only the fields set
/// below have defaults here.
/// </summary>
public class CardData
{
	public int ID;						//人物ID
	public string Name;					//角色名称
	public byte Job;					//职业(是枚举换成int)
	public byte Rank;					//人物初始的品级
	public byte RankLimit;				//品级上限

	public ushort LevelLimit;			//等级上限
	public int RankUpIdx;				//升品数据IDX
	public int AIPattern;				//AI模式
	public int BaseValue;				//基础属性索引
	public int ValueGrowIdx;			//属性成长索引
	public int BaseMoney;				//基础钱
	public int BaseExp;					//基础经验
	public byte ExpModel;				//养成经验模式
	public int CompoundExp;				//合成经验
	public int SkillGroupIdx;			//技能索引
	public int FriendStage;				//羁绊关卡
	public int Condition1Value;			//达成条件1实际值,专门给羁绊关卡ID用
	public int FriendshipIdx;			//角色羁绊索引
	public byte LoveGiftKind;			//喜欢的礼物种类(未用)
	public byte HateGiftKind;			//讨厌的礼物种类(未用)
	public int ChatIdx;					//聊天模板索引
	public int LeaderSkill;				//领导技能索引
	public int Talent;					//角色天赋技能
	public string Story;				//角色故事
	public int RankUpItem;				//将我变成此道具的材料时物品的ID
	public int RankDownIdx;				//角色分解数据IDX
	public byte GachaSetID;				//所属抽卡池绑定ID(和场景中的一个数字对应)
	public uint DictionaryPoint;		//发现此人物时收集到的点数

	public string FriendshipName;		//角色羁绊条描述的UID
	public string RoleInstanceName;		//角色实例化模型的名字
	public string RoleTextureName;		//角色头像图集和头像名字
	public string IconSet;				//角色icon集

	public int Restraint;				//软克硬
	public int RestraintIntensity;		//克制乘系数
	public int SellIdx;					//出售价格IDX
	public int RankUpStoryIdx;			//升品读表索引
	public ushort InfinityEnemyGroup;	//无限之塔用怪物组
	public int HomeNPCTalkIdx;			//家园NPC对话模板IDX
	public float EmotionX;				//和伙伴互动开关
	public float EmotionY;
	public int GetTalk;					//获得对话
	public int DictionaryIdx;			//图鉴介绍的Id
	public int Resource;				//战斗表演资造ID
	public int[] FragmentStageNo;		//任务入手关卡
	public string ResourceText;
	

	public CardData()
	{
		Restraint = 0;
		RestraintIntensity = 0;
		ResourceText = string.Empty;
	}

	/// <summary>
	/// Shared sentinel returned by CardData.Null; compare against it by reference.
	/// </summary>
	private static readonly CardData nullCardData = new NullCardData();
	
	public static CardData Null
	{
		get
		{
			return nullCardData;
		}
	}

	/// <summary>
	/// Returns false for ordinary cards; only the sentinel returns true, so it tells a real card
	/// from the sentinel.
	/// </summary>
	public virtual bool IsNull
	{
		get { return false; }
	}
}

internal class NullCardData : CardData
{
	public NullCardData()
	{}

	public override bool IsNull
	{
		get { return true; }
	}
}
