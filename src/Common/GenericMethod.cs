// Shared lookups of the data access layer: the filter that the product list is searched with.
namespace DataAccessLayer
{
    public class GenericMethod
    {
        // Assets ("A") are the products; derivatives are the segment's series, for that exchange and instrument type.
        public string GetAssetsOrDerivative(string brokerageFor, int exchangeSegmentId, int specificExchange, string instrumentType)
        {
            if (brokerageFor == "A")
                return "Products_ID in (select Products_ID from Master_Products)";
            string filter = "Products_ID in (select Equity_ProductID from Master_Equity where Equity_ExchSegmentID=" + exchangeSegmentId;
            if (specificExchange != 0)
                filter += " and Equity_ExchangeID=" + specificExchange;
            if (!string.IsNullOrEmpty(instrumentType) && instrumentType != "NA")
                filter += " and Equity_FOIdentifier like \\'" + instrumentType + "%\\'";
            return filter + ")";
        }
    }
}
