/*
 * Enums stored as ints through the entities' private E_ properties, so the explicit numbers are
 * what the database holds. Each Description attribute carries display text. The default 0 gives
 * SpeakFor, Stock and men.
 */
namespace shop.Enums
{
	/// <summary>
	/// BuyState 定购状态
	/// </summary>
	public enum BuyState : int
	{
		[System.ComponentModel.Description("定购")]
		SpeakFor	=	0,
		[System.ComponentModel.Description("发货")]
		Consignment	=	1,
		[System.ComponentModel.Description("付款")]
		Payment	=	2
	}

	/// <summary>
	/// SaleState 销售状态
	/// </summary>
	public enum SaleState : int
	{
		[System.ComponentModel.Description("库存")]
		Stock	=	0,
		[System.ComponentModel.Description("出售中")]
		OnOffer	=	1,
		[System.ComponentModel.Description("卖掉")]
		GoOff	=	2
	}

	/// <summary>
	/// Sex 
	/// </summary>
	public enum Sex : int
	{
		[System.ComponentModel.Description("男")]
		men	=	0,
		[System.ComponentModel.Description("女")]
		women	=	1
	}

}
