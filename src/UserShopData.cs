/// <summary>
/// Holds a shop master entry together with the owned count and a new flag.
/// </summary>
public class UserShopData
{
	public ShopMaster master;
	public int haveNum;
	public bool isNew;
}
