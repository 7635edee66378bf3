-- T-SQL built-ins for the SQL Server stand-in: the functions, operators and types the pages' T-SQL uses, created in PostgreSQL before db/ is loaded.

-- Dates the host writes into SQL text (MM/dd/yyyy HH:mm:ss, with or without AM/PM) read back as month/day/year;
-- public comes before pg_catalog so that the T-SQL money type below wins over PostgreSQL's own.
DO $$ BEGIN
  EXECUTE format('ALTER DATABASE %I SET datestyle = %L', current_database(), 'ISO, MDY');
  EXECUTE format('ALTER DATABASE %I SET search_path = public, pg_catalog', current_database());
END $$;
SET datestyle = 'ISO, MDY';
SET search_path = public, pg_catalog;

-- Types
CREATE DOMAIN public.datetime AS timestamp(3);
CREATE DOMAIN public.smalldatetime AS timestamp(0);
CREATE DOMAIN public.money AS numeric(19,4);

-- ISNULL(a, b): the first when not NULL; both sides take their common type (varchar/'' , numeric/0, int/0.0, timestamp/...)
CREATE FUNCTION public.isnull(anycompatible, anycompatible) RETURNS anycompatible
  LANGUAGE sql IMMUTABLE AS 'SELECT coalesce($1, $2)';

-- GETDATE(): local date and time
CREATE FUNCTION public.getdate() RETURNS timestamp
  LANGUAGE sql STABLE AS 'SELECT localtimestamp(3)';

-- a + b between strings (NULL when either is NULL, as in SQL Server); numbers keep PostgreSQL's own +
CREATE OPERATOR public.+ (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);

-- MONTH, YEAR, DAY of a date
CREATE FUNCTION public.month(timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS 'SELECT extract(month FROM $1)::int';
CREATE FUNCTION public.year(timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS 'SELECT extract(year FROM $1)::int';
CREATE FUNCTION public.day(timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS 'SELECT extract(day FROM $1)::int';

-- text = int compares as numbers, as SQL Server converts the text (e.g. RTRIM(trn_Branch) IN (1,2))
CREATE FUNCTION public.tsql_text_eq_int(text, int) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1::int = $2';
CREATE OPERATOR public.= (LEFTARG = text, RIGHTARG = int, FUNCTION = public.tsql_text_eq_int);

-- LEN: length without trailing spaces
CREATE FUNCTION public.len(text) RETURNS int LANGUAGE sql IMMUTABLE AS 'SELECT length(rtrim($1))';

-- LTRIM/RTRIM of a number (SQL Server converts it to text first); text keeps PostgreSQL's own
CREATE FUNCTION public.ltrim(numeric) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT $1::text';
CREATE FUNCTION public.rtrim(numeric) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT $1::text';

-- CONVERT(type, expr, style) is rewritten by the stand-in to CAST(tsql_convert(expr, style) AS type)
-- money: style 1 = thousands separators and two decimals (1,234,567.50), else two decimals
CREATE FUNCTION public.tsql_convert(public.money, int) RETURNS text LANGUAGE sql IMMUTABLE AS $$
  SELECT to_char($1, CASE $2 WHEN 1 THEN 'FM999,999,999,999,999,990.00' ELSE 'FM999999999999999990.00' END) $$;
CREATE FUNCTION public.tsql_convert(numeric, int) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT $1::text';
CREATE FUNCTION public.tsql_convert(text, int) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT $1';
-- dates: 106 = dd mon yyyy (10 Dec 2026), 113 = dd mon yyyy hh:mi:ss:mmm, else mon dd yyyy hh:miAM
CREATE FUNCTION public.tsql_convert(timestamp, int) RETURNS text LANGUAGE sql IMMUTABLE AS $$
  SELECT to_char($1, CASE $2 WHEN 106 THEN 'DD Mon YYYY' WHEN 113 THEN 'DD Mon YYYY HH24:MI:SS:MS'
    ELSE 'Mon FMDD YYYY FMHH12:MIAM' END) $$;
