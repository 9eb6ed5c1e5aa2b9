-- Run before the restore of a face match (OMM) backup: the restore's batch loads this file with
-- `psql -U postgres OMM`, then the backup's plain dump (pg_dump -U postgres, UCSettingData's Save).
-- The dump creates, fills and keys every table of OMM except the two that the backup leaves out
-- (-T tmp_receive_info -T tmp_receive_info_process_history, the options used where no DbBackUpOption.txt is read):
-- drop the tables that it creates, with their sequences, so that it loads into an empty schema.
DROP TABLE IF EXISTS
    parameter_info,
    license_info,
    rt_alarm_history,
    rt_alarm_matching_info,
    camera_info,
    terminal_info,
    age_and_sex_statistical_info,
    age_and_sex_statistical_info_detail,
    rt_alarm_reservation
    CASCADE;
-- The two tables left out stay, emptied: the dump still holds their sequences (psql says that they already
-- exist) and sets them back to the saved values, which the rows written since the backup would collide with.
TRUNCATE tmp_receive_info, tmp_receive_info_process_history;
