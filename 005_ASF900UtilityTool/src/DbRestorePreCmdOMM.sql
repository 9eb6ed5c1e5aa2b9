-- Run before the restore of a face match (OMM) backup: the restore's batch loads this file with
-- `psql -U postgres OMM`, then the backup's plain dump (pg_dump -U postgres, UCSettingData's Save).
-- The dump creates, fills and keys every table of OMM except the two that the backup leaves out
-- (-T tmp_receive_info -T tmp_receive_info_process_history, the options used where no DbBackUpOption.txt is read):
-- drop the tables that it creates, with their sequences, so that it loads into an empty schema.
DO $$
DECLARE
    t record;
BEGIN
    FOR t IN SELECT tablename FROM pg_tables WHERE schemaname = 'public'
             AND tablename NOT IN ('tmp_receive_info', 'tmp_receive_info_process_history') LOOP
        EXECUTE format('DROP TABLE IF EXISTS %I CASCADE', t.tablename);
    END LOOP;
END $$;
-- The two tables left out stay, emptied: the dump still holds their sequences (psql says that they already
-- exist) and sets them back to the saved values, which the rows written since the backup would collide with.
TRUNCATE tmp_receive_info, tmp_receive_info_process_history;
