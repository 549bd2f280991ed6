/// <summary>
/// Fragment row: how many fragments combine into an ID.
/// </summary>
public class FragmentData
{
    public int ID;					    //碎片ID
    public byte FragmentKind;	        //類型:碎片
    public int CombinationID;		    //可匯成的ID
    public ushort CombinationNum;	    //可匯成的數量
}
