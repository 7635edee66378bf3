-- Tables of the ERP database (PostgreSQL, loaded by stubs/SqlServer/db.sh after stubs/SqlServer/tsql.sql); names spelled as the pages spell them, unquoted.

-- Sign-in (Login.aspx) and page access (DBEngine.Call_CheckPageaccessebility)
CREATE TABLE tbl_master_user (
  user_id int PRIMARY KEY,
  user_name varchar(100),
  user_loginId varchar(50),
  user_password varchar(50),
  user_group int,
  User_EntryProfile varchar(10),
  user_lastCompany varchar(10),
  user_lastFinYear varchar(9),
  user_segId varchar(10),
  user_lastSegment varchar(10),
  user_exchangeSegmentId varchar(10),
  user_lastSettNo varchar(8),
  user_branchHierarchy varchar(200)
);
CREATE TABLE tbl_master_menu (
  mnu_id int PRIMARY KEY,
  mnu_menuName varchar(100),
  mnu_menuLink varchar(300)
);
CREATE TABLE tbl_trans_access (
  acc_userGroupId int,
  acc_menuId int
);

-- IFS trading entities (management_IFS_TradingEntities.aspx)
CREATE TABLE Master_IFSTradingEntity (
  IFSENTITY_ID int PRIMARY KEY,
  IFSENTITY_NAME varchar(100)
);
