using UnityEngine;

public class ShopBuyData
{
	public int idx;
	public byte purchaseAmount;	
}

/// <summary>
/// MoneyKind: 0 gold, 1 cash, 2 guild contribution, as given in the field comments.
/// </summary>
public class ShopInfoData
{
  	public int		Idx;
	public string	Name;
    public byte     MoneyKind;   			//商店使用的貨幣種類 0:金幣 1:現金 2:幫派貢獻度
    public int		Price;				//購買金額
	public int		DiscountPrice;		//折扣價格
	public string	Text;
    public string   IconSet;				//設置ICON
    public string   Icon;				//ICON名稱	
	public byte		PurchaseAmount;		//限購數量
	public byte		Shelf;				//上架 時間
	public int		ItemIdx;	   			
	public int 		Amount;				
	public byte 	VIPLevel;			//vip等級
}
