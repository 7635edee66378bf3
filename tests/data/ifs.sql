-- Test data of the IFS trading entities page (IfsTradingEntitiesTests): entities 100-199 and a user without access (group 100).
DELETE FROM Master_IFSTradingEntity WHERE IFSENTITY_ID BETWEEN 100 AND 199;
DELETE FROM tbl_master_user WHERE user_id BETWEEN 100 AND 199;
INSERT INTO Master_IFSTradingEntity VALUES (101, 'IFS Listed Entity'), (102, 'IFS Entity To Edit'), (103, 'IFS Entity To Delete');
INSERT INTO tbl_master_user VALUES
  (100, 'No Access', 'ifsnoaccess', '+2uh+QhCR0Dw124P8tK9ag==:IBIF/bhLPTHejROpzPKJ1P4HLE9bdY/h88aHe/LXchA=', 100, 'V', 'COR0000001', '2026-2027', '1', '1', '1', '2026234N', '1');
