// Shared lookups of the data access layer: the filter that the product list is searched with.
using System;

namespace DataAccessLayer
{
    public class GenericMethod
    {
        // The commodity segments: their series are in master_commodity, and one of their exchanges may be chosen.
        static readonly int[] CommoditySegments = { 18, 22, 23, 25, 26, 27, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40, 41, 42, 43, 44, 45, 46, 47, 48, 49, 52, 53, 54, 55, 56, 57, 58 };

        // Assets ("A") are the products; derivatives are the segment's series, for that exchange (0: all) and instrument type
        // (FUT, OPTSTK, EQ, ...; "NA" or empty: all). Quotes come escaped as \' for a JavaScript string.
        public string GetAssetsOrDerivative(string brokerageFor, int exchangeSegmentId, int specificExchange, string instrumentType)
        {
            if (brokerageFor == "A")
                return "Products_ID in (select Products_ID from Master_Products)";
            bool commodity = Array.IndexOf(CommoditySegments, exchangeSegmentId) >= 0;
            string filter = commodity
                ? "Commodity_ProductSeriesID in (select Commodity_ProductSeriesID from master_commodity where Commodity_ExchangeSegmentID=" + exchangeSegmentId
                : "Equity_SeriesID in (select Equity_SeriesID from Master_Equity where Equity_ExchSegmentID=" + exchangeSegmentId;
            if (commodity && specificExchange != 0)
                filter += " and Commodity_ExchangeID=" + specificExchange;
            if (!string.IsNullOrEmpty(instrumentType) && instrumentType != "NA")
                filter += (commodity ? " and Commodity_Identifier" : instrumentType == "EQ" ? " and Equity_Series" : " and Equity_FOIdentifier")
                    + " like \\'" + instrumentType + "%\\'";
            return filter + ")";
        }
    }
}
