-- Stored procedures of the ERP database, as PostgreSQL functions of the same names and parameter names (see stubs/SqlServer/ for the calling convention).

-- IFS trading entities (management_IFS_TradingEntities.aspx): the grid's fetch, insert and update, and its delete callback
CREATE FUNCTION PRC_IFSTEINSERTUPDATEFETCHDELETE(ACTION varchar, IFSENTITY_ID int DEFAULT NULL,
                                                 IFSENTITY_NAME varchar DEFAULT NULL, UserId int DEFAULT NULL)
RETURNS SETOF Master_IFSTradingEntity
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  IF ACTION = 'IFSTEFetch' THEN
    RETURN QUERY SELECT * FROM Master_IFSTradingEntity ORDER BY IFSENTITY_ID;
  ELSIF ACTION = 'IFSTEInsert' THEN
    INSERT INTO Master_IFSTradingEntity VALUES (PRC_IFSTEINSERTUPDATEFETCHDELETE.IFSENTITY_ID, PRC_IFSTEINSERTUPDATEFETCHDELETE.IFSENTITY_NAME);
  ELSIF ACTION = 'IFSTEUpdate' THEN
    UPDATE Master_IFSTradingEntity SET IFSENTITY_NAME = PRC_IFSTEINSERTUPDATEFETCHDELETE.IFSENTITY_NAME
     WHERE IFSENTITY_ID = PRC_IFSTEINSERTUPDATEFETCHDELETE.IFSENTITY_ID;
  ELSIF ACTION = 'IFSTEDelete' THEN
    DELETE FROM Master_IFSTradingEntity WHERE IFSENTITY_ID = PRC_IFSTEINSERTUPDATEFETCHDELETE.IFSENTITY_ID;
  END IF;
END $$;

-- Exchange fees (ExchangeTax.aspx): Save of a new fee and of a loaded one
CREATE FUNCTION ExchangeFee_Insert(ExchangeFee_CompanyID varchar, ExchangeFee_SegmentID int, ExchangeFee_GroupCode varchar,
  ExchangeFee_BillNarration varchar, ExchangeFee_MainAccount varchar, ExchangeFee_SubAccount varchar, ExchangeFee_ProductType int,
  ExchangeFee_ProductID int, ExchangeFee_ExchangeID int, ExchangeFee_TradeType int, ExchangeFee_TranType int, ExchangeFee_Rate numeric,
  ExchangeFee_RateType int, ExchangeFee_CalculateOn int, ExchangeFee_Decimals int, ExchangeFee_RoundOff int, ExchangeFee_MinPerUnit numeric,
  ExchangeFee_MaxPerUnit numeric, ExchangeFee_MinPerTrade numeric, ExchangeFee_MaxPerTrade numeric, ExchangeFee_ChargeCurrency int,
  ExchangeFee_STApplicable int, ExchangeFee_DateFrom datetime, ExchangeFee_CreateUser int, ExchangeFee_CreateTime datetime, ExchangeFee_ModifyUser int)
RETURNS void LANGUAGE sql AS $$
  INSERT INTO Config_ExchangeFee (ExchangeFee_CompanyID, ExchangeFee_SegmentID, ExchangeFee_GroupCode, ExchangeFee_BillNarration,
    ExchangeFee_MainAccount, ExchangeFee_SubAccount, ExchangeFee_ProductType, ExchangeFee_ProductID, ExchangeFee_ExchangeID,
    ExchangeFee_TradeType, ExchangeFee_TranType, ExchangeFee_Rate, ExchangeFee_RateType, ExchangeFee_CalculateOn, ExchangeFee_Decimals,
    ExchangeFee_RoundOff, ExchangeFee_MinPerUnit, ExchangeFee_MaxPerUnit, ExchangeFee_MinPerTrade, ExchangeFee_MaxPerTrade,
    ExchangeFee_ChargeCurrency, ExchangeFee_STApplicable, ExchangeFee_DateFrom, ExchangeFee_CreateUser, ExchangeFee_CreateTime, ExchangeFee_ModifyUser)
  VALUES ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17, $18, $19, $20, $21, $22, $23, $24, $25, $26);
$$;
CREATE FUNCTION ExchangeFee_Update(ExchangeFee_CompanyID varchar, ExchangeFee_SegmentID int, ExchangeFee_GroupCode varchar,
  ExchangeFee_BillNarration varchar, ExchangeFee_MainAccount varchar, ExchangeFee_SubAccount varchar, ExchangeFee_ProductType int,
  ExchangeFee_ProductID int, ExchangeFee_ExchangeID int, ExchangeFee_TradeType int, ExchangeFee_TranType int, ExchangeFee_Rate numeric,
  ExchangeFee_RateType int, ExchangeFee_CalculateOn int, ExchangeFee_Decimals int, ExchangeFee_RoundOff int, ExchangeFee_MinPerUnit numeric,
  ExchangeFee_MaxPerUnit numeric, ExchangeFee_MinPerTrade numeric, ExchangeFee_MaxPerTrade numeric, ExchangeFee_ChargeCurrency int,
  ExchangeFee_STApplicable int, ExchangeFee_DateFrom datetime, ExchangeFee_ModifyUser int, ExchangeFee_ModifyDate datetime, ExchangeFee_ID int)
RETURNS void LANGUAGE sql AS $$
  UPDATE Config_ExchangeFee SET ExchangeFee_CompanyID = $1, ExchangeFee_SegmentID = $2, ExchangeFee_GroupCode = $3,
    ExchangeFee_BillNarration = $4, ExchangeFee_MainAccount = $5, ExchangeFee_SubAccount = $6, ExchangeFee_ProductType = $7,
    ExchangeFee_ProductID = $8, ExchangeFee_ExchangeID = $9, ExchangeFee_TradeType = $10, ExchangeFee_TranType = $11, ExchangeFee_Rate = $12,
    ExchangeFee_RateType = $13, ExchangeFee_CalculateOn = $14, ExchangeFee_Decimals = $15, ExchangeFee_RoundOff = $16, ExchangeFee_MinPerUnit = $17,
    ExchangeFee_MaxPerUnit = $18, ExchangeFee_MinPerTrade = $19, ExchangeFee_MaxPerTrade = $20, ExchangeFee_ChargeCurrency = $21,
    ExchangeFee_STApplicable = $22, ExchangeFee_DateFrom = $23, ExchangeFee_ModifyUser = $24, ExchangeFee_ModifyDate = $25
  WHERE ExchangeFee_ID = $26;
$$;

-- Brokerage detail (BrokerageDetail.aspx): Save of a new detail. RT 0: the same combination exists; 1: its instrument type
-- overlaps one of the same combination ("All" against a single type); 2: saved, dID is the new detail. No market segment is 0, as in SQL Server.
CREATE FUNCTION BrokerageDetailInsert(BrokerageDetail_MainID int, BrokerageDetail_MktSegment varchar, BrokerageDetail_BrkgFor varchar,
  BrokerageDetail_InstrType varchar, BrokerageDetail_BrkgType varchar, BrokerageDetail_TranType varchar, BrokerageDetail_CalculateOn varchar,
  BrokerageDetail_MinPer varchar, BrokerageDetail_MaxPer varchar, BrokerageDetail_FlatPer varchar, BrokerageDetail_Rate numeric,
  BrokerageDetail_MinAmount numeric, BrokerageDetail_MaxAmount numeric, BrokerageDetail_ActAmount numeric, BrokerageDetail_FlatRate numeric,
  BrokerageDetail_ProductID varchar, BrokerageDetail_SlabCode varchar, BrokerageDetail_CreateUser varchar,
  BrokerageDetail_CreateDateTime varchar, BrokerageDetail_ModifyUser varchar, BrokerageDetail_FinMinPerLot varchar,
  OUT RT int, OUT dID bigint)
LANGUAGE plpgsql AS $$
DECLARE
  mkt int := COALESCE(NULLIF(BrokerageDetail_MktSegment, ''), '0')::int; inst int := NULLIF(BrokerageDetail_InstrType, '')::int;
  same Config_BrokerageDetail;
BEGIN
  SELECT * INTO same FROM Config_BrokerageDetail d WHERE d.BrokerageDetail_MainID = $1 AND d.BrokerageDetail_MktSegment IS NOT DISTINCT FROM mkt
     AND d.BrokerageDetail_BrkgFor IS NOT DISTINCT FROM NULLIF($3, '')::int AND d.BrokerageDetail_ProductID = trim($16)
     AND d.BrokerageDetail_BrkgType IS NOT DISTINCT FROM NULLIF($5, '')::int AND d.BrokerageDetail_TranType IS NOT DISTINCT FROM NULLIF($6, '')::int
     AND (d.BrokerageDetail_InstrType IS NOT DISTINCT FROM inst OR d.BrokerageDetail_InstrType = 1 OR inst = 1)
   ORDER BY d.BrokerageDetail_InstrType IS NOT DISTINCT FROM inst DESC LIMIT 1;
  IF FOUND THEN
    RT := CASE WHEN same.BrokerageDetail_InstrType IS NOT DISTINCT FROM inst THEN 0 ELSE 1 END;
    RETURN;
  END IF;
  INSERT INTO Config_BrokerageDetail (BrokerageDetail_MainID, BrokerageDetail_MktSegment, BrokerageDetail_BrkgFor, BrokerageDetail_InstrType,
    BrokerageDetail_ProductID, BrokerageDetail_BrkgType, BrokerageDetail_TranType, BrokerageDetail_CalculateOn, BrokerageDetail_FlatRate,
    BrokerageDetail_FlatPer, BrokerageDetail_Rate, BrokerageDetail_MinAmount, BrokerageDetail_MinPer, BrokerageDetail_MaxAmount,
    BrokerageDetail_ActAmount, BrokerageDetail_MaxPer, BrokerageDetail_SlabCode, BrokerageDetail_CreateUser, BrokerageDetail_CreateDateTime,
    BrokerageDetail_ModifyUser, BrokerageDetail_FinMinPerLot)
  VALUES ($1, mkt, NULLIF($3, '')::int, inst, trim($16), NULLIF($5, '')::int, NULLIF($6, '')::int, NULLIF($7, '')::int, $15,
    NULLIF($10, '')::int, $11, $12, NULLIF($8, '')::int, $13, $14, NULLIF($9, '')::int, trim($17), NULLIF($18, '')::int,
    NULLIF($19, '')::datetime, NULLIF($20, '')::int, NULLIF($21, '')::numeric)
  RETURNING BrokerageDetail_ID INTO dID;
  RT := 2;
END $$;

-- F&O portfolio performance (PortfolioPerformanceFO.aspx): for each group (branch, or group of the type @grptype) and client,
-- one row per series: B/F qty (before @fromdate; 'NA' = none), buys and sells up to @todate, booked P/L on the quantity closed
-- at average prices, C/F qty and the average cost of the residual, MTM at the instrument's and the asset's close, total P/L and
-- exposure, with the asset (MASTERPRODUCTID_), client (CUSTOMERID_) and group (GROUP_) totals.
-- @clients and @Expiry are quoted lists, @Seriesid product ids or ALL, @instrutype the page's EQUITY_SERIES LIKE '..%' filter,
-- @rpttype '1' open positions only; @MasterSegment, @mtmcalbasis, @PRINTCHK and @CHKDISTRIBUTION do not change the rows.
CREATE FUNCTION Sp_PerformanceReportFO(companyid varchar, segment int, fromdate varchar, todate datetime, clients text DEFAULT NULL,
  MasterSegment varchar DEFAULT NULL, Seriesid text DEFAULT 'ALL', Expiry text DEFAULT 'ALL', grptype varchar DEFAULT 'BRANCH',
  mtmcalbasis varchar DEFAULT NULL, rpttype varchar DEFAULT '0', instrutype text DEFAULT NULL, PRINTCHK varchar DEFAULT NULL,
  CHKDISTRIBUTION varchar DEFAULT NULL)
RETURNS TABLE (GRPID varchar, GRPNAME varchar, CUSTOMERID varchar, CLIENTNAME text, UCC varchar, MASTERPRODUCTID int,
  TICKERSYMBOL varchar, SERIES varchar, EXPIRY text, STRIKEPRICE numeric, BFQTY bigint, BUYQTY bigint, SELLQTY bigint,
  BOOKEDPL numeric, CFQTY bigint, AVGCOSTRESEDUAL numeric, CLOSEPRICEINSTRU numeric, CLOSEPRICEASSET numeric,
  MTMINSTRUCLOSE numeric, MTMASSETCLOSE numeric, TOTALPLINSTRUCLOSE numeric, TOTALPLASSETCLOSE numeric, EXPOSURE numeric,
  MASTERPRODUCTID_BOOKEDPL numeric, MASTERPRODUCTID_MTMINSTRUCLOSE numeric, MASTERPRODUCTID_MTMASSETCLOSE numeric,
  MASTERPRODUCTID_TOTALPLINSTRUCLOSE numeric, MASTERPRODUCTID_TOTALPLASSETCLOSE numeric, MASTERPRODUCTID_EXPOSURE numeric,
  CUSTOMERID_BOOKEDPL numeric, CUSTOMERID_MTMINSTRUCLOSE numeric, CUSTOMERID_MTMASSETCLOSE numeric,
  CUSTOMERID_TOTALPLINSTRUCLOSE numeric, CUSTOMERID_TOTALPLASSETCLOSE numeric, CUSTOMERID_EXPOSURE numeric,
  GROUP_BOOKEDPL numeric, GROUP_MTMINSTRUCLOSE numeric, GROUP_MTMASSETCLOSE numeric,
  GROUP_TOTALPLINSTRUCLOSE numeric, GROUP_TOTALPLASSETCLOSE numeric, GROUP_EXPOSURE numeric)
LANGUAGE sql AS $$
WITH t AS (
  SELECT t.FOTrade_CustomerID cid, t.FOTrade_SeriesID sid, t.FOTrade_Quantity q, t.FOTrade_Price p,
         coalesce(t.FOTrade_Date < nullif(fromdate, 'NA')::timestamp, false) bf
  FROM Trans_FOTrades t JOIN master_equity e ON e.Equity_SeriesID = t.FOTrade_SeriesID
  WHERE t.FOTrade_CompanyID = companyid AND t.FOTrade_SegmentID = segment AND t.FOTrade_Date::date <= todate::date
    AND t.FOTrade_CustomerID = ANY (string_to_array(replace(clients, '''', ''), ','))
    AND (Seriesid = 'ALL' OR e.Equity_ProductID::text = ANY (string_to_array(replace(Seriesid, ' ', ''), ',')))
    AND (Expiry = 'ALL' OR to_char(e.Equity_EffectUntil, 'DD Mon YYYY') = ANY (string_to_array(replace(Expiry, '''', ''), ',')))
    AND EXISTS (SELECT 1 FROM regexp_matches(instrutype, '''([^'']*)''', 'g') m WHERE e.Equity_Series LIKE m[1])),
a AS (  -- the B/F position at the average price of its side; the period's buys and sells
  SELECT cid, sid, sum(CASE WHEN bf THEN q ELSE 0 END) bfq,
    coalesce(sum(CASE WHEN bf AND q > 0 THEN q * p END) / sum(CASE WHEN bf AND q > 0 THEN q END), 0) bfbuy,
    coalesce(sum(CASE WHEN bf AND q < 0 THEN q * p END) / sum(CASE WHEN bf AND q < 0 THEN q END), 0) bfsell,
    sum(CASE WHEN NOT bf AND q > 0 THEN q ELSE 0 END) buy, sum(CASE WHEN NOT bf AND q > 0 THEN q * p ELSE 0 END) buyv,
    sum(CASE WHEN NOT bf AND q < 0 THEN -q ELSE 0 END) sell, sum(CASE WHEN NOT bf AND q < 0 THEN -q * p ELSE 0 END) sellv
  FROM t GROUP BY cid, sid),
b AS (  -- all bought (lq, lv) and all sold (sq, sv), the B/F position included
  SELECT cid, sid, bfq, buy, sell, buy + greatest(bfq, 0) lq, buyv + greatest(bfq, 0) * bfbuy lv,
         sell + greatest(-bfq, 0) sq, sellv + greatest(-bfq, 0) * bfsell sv FROM a),
c AS (
  SELECT cid, sid, bfq, buy, sell, lq - sq cf,
    CASE WHEN lq > 0 AND sq > 0 THEN round(least(lq, sq) * (sv / sq - lv / lq), 2) ELSE 0 END booked,
    CASE WHEN lq > sq THEN round(lv / lq, 2) WHEN lq < sq THEN round(sv / sq, 2) END avgcost FROM b),
g AS (  -- the client's groups
  SELECT b.branch_id::varchar gid, b.branch_description gname, ct.cnt_internalId gcid
  FROM tbl_master_contact ct JOIN tbl_master_branch b ON b.branch_id = ct.cnt_branchid WHERE grptype = 'BRANCH'
  UNION ALL
  SELECT m.gpm_id::varchar, m.gpm_Description, tg.grp_contactId
  FROM tbl_trans_group tg JOIN tbl_master_groupmaster m ON m.gpm_id = tg.grp_groupMaster WHERE m.gpm_Type = grptype),
r AS (
  SELECT g.gid, g.gname, c.cid, ltrim(concat_ws(' ', ct.cnt_firstName, nullif(ct.cnt_middleName, ''), ct.cnt_lastName)) cname,
    ct.cnt_UCC ucc, e.Equity_ProductID pid, e.Equity_TickerSymbol sym, e.Equity_Series ser, e.Equity_EffectUntil ex,
    round(nullif(e.Equity_StrikePrice, 0), 2) strike, c.bfq, c.buy, c.sell, c.booked, c.cf, c.avgcost,
    round(cl.FOClose_Price, 2) ci, round(cl.FOClose_AssetPrice, 2) ca,
    coalesce(round((cl.FOClose_Price - c.avgcost) * c.cf, 2), 0) mi, coalesce(round((cl.FOClose_AssetPrice - c.avgcost) * c.cf, 2), 0) ma,
    coalesce(round(c.cf * cl.FOClose_Price, 2), 0) expo
  FROM c JOIN g ON g.gcid = c.cid JOIN tbl_master_contact ct ON ct.cnt_internalId = c.cid
  JOIN master_equity e ON e.Equity_SeriesID = c.sid
  LEFT JOIN LATERAL (SELECT FOClose_Price, FOClose_AssetPrice FROM Trans_FOClosingRates
    WHERE FOClose_SeriesID = c.sid AND FOClose_Date::date <= todate::date ORDER BY FOClose_Date DESC LIMIT 1) cl ON true
  WHERE rpttype <> '1' OR c.cf <> 0)
SELECT gid, gname, cid, cname, ucc, pid, sym, ser, to_char(ex, 'DD Mon YYYY'), strike, bfq, buy, sell, booked, cf, avgcost, ci, ca,
  mi, ma, booked + mi, booked + ma, expo,
  sum(booked) OVER p, sum(mi) OVER p, sum(ma) OVER p, sum(booked + mi) OVER p, sum(booked + ma) OVER p, sum(expo) OVER p,
  sum(booked) OVER k, sum(mi) OVER k, sum(ma) OVER k, sum(booked + mi) OVER k, sum(booked + ma) OVER k, sum(expo) OVER k,
  sum(booked) OVER w, sum(mi) OVER w, sum(ma) OVER w, sum(booked + mi) OVER w, sum(booked + ma) OVER w, sum(expo) OVER w
FROM r WINDOW p AS (PARTITION BY gid, cid, pid), k AS (PARTITION BY gid, cid), w AS (PARTITION BY gid)
ORDER BY gname, gid, cname, cid, sym, pid, ex, ser, strike
$$;
