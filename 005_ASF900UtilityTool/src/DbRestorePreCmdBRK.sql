-- Run before the restore of a broker (BRK) backup: the restore's batch loads this file with
-- `psql -U postgres BRK`, then the backup's plain dump (pg_dump -U postgres, UCSettingData's Save).
-- The broker backup takes every table, and the dump creates each one owned by BRK_USER: drop all that BRK_USER
-- owns in BRK (tables and their sequences), so that the dump loads into an empty schema.
DROP OWNED BY "BRK_USER";
