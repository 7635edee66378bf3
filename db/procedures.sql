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
