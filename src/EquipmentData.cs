// 裝備表原表 作為查表資料
public class EquipmentData
{
    /// <summary>
    /// Static lookup row. BaseRank also selects the constant slot for the rank cap in
    /// EquipmentInfo.
    /// </summary>
    public int ID;                  //一般ItemData_Old表的ID
    public byte Kind;               //一般ItemData_Old表的群組分類  0:武器群 1:護甲群 2:飾品群 
    public byte BaseRank;           //群組之下基礎稀有度  1:普通 2:優 3:稀有 4:W稀有 5:LW稀有 6:E稀有 7:熱血 8:合體 9:奧義
    public byte LimitRank;          //群組之下，稀有度上限  1:普通 2:優 3:稀有 4:W稀有 5:LW稀有 6:E稀有 7:熱血 8:合體 9:奧義
    public ushort LimitLv;          //等級上限
    public float AddGrow;          //對應各BaseRank之成長加成度 (Baselv + add * 主角等級) , 付一個float是怕機率值
    public byte EffectKind;         //影響屬性的分類 0:武器御守 1:護符 (改為可實際以ProficiencyKind數值做增減)
    public int EffectValue;         //使特性用的效果值或錄用特殊效果 最低與基礎能力值 wArmor/wAbility 相關
    public ItemGroup[] RankUpProp;  //強化所需的素材
    public int RankUpNextID;        //強化完後要變身的下一個ID
    public string FriendText;      //使用狛犬時的好感度提升屬性增加字串  - 用來指到特殊文字檔
    public int RankUpBaseID;       //此ID所在的強化鍊的基準ID
	public string FriendshipName;	//好感度顯示名字
	public int SellIdx;				//售價代碼
};
