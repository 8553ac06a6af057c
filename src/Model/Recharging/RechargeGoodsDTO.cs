/*
 * Read-mostly view of a recharge item. Names, IDs and quantities are get-only, while R_Days,
 * labelDescription and quantityLbl also have setters.
 */
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.Model.Recharging
{
    public interface IRechargeGoodsVO
    {
		string CurrencyName { get; }
		string CurrencyQuantity { get; }
        string Description { get; }
		string ID { get; }
		string IconName { get; }
		bool IsFirst { get; }
		bool IsMonth { get; }
        string Name { get; }
		int Payback { get; }
		int Quantity { get; }
		int R_Days { get; set; }
		string labelDescription { get; set; }
		int quantityLbl { get; set; }
    }
}
