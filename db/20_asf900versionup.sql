-- 004 (update wizard): the tables that its fixed update statements touch
-- (ALTER/VACUUM in the SQL step, TRUNCATE in the table cleanup step) and the version rows.
-- Created only where missing, so that loading this again keeps what other parts created.
\connect "OMM"
SET ROLE "OMM_USER";
CREATE TABLE IF NOT EXISTS age_and_sex_statistical_info (id bigserial PRIMARY KEY);
CREATE TABLE IF NOT EXISTS age_and_sex_statistical_info_detail (id bigserial PRIMARY KEY);
CREATE TABLE IF NOT EXISTS rt_alarm_reservation (id bigserial PRIMARY KEY);
CREATE TABLE IF NOT EXISTS tmp_receive_info (id bigserial PRIMARY KEY);
-- the installed version, read at start and set by the SQL step (the other rows read at start,
-- request/unregist_status and img_save_path/URI, come with the parts that own them)
INSERT INTO parameter_info (use_class, key1, key2, value, create_user, create_datetime, update_user, update_datetime)
    VALUES (1, 'server', 'version', 'v3.0', 'system', now(), 'system', now())
    ON CONFLICT (key1, key2) DO NOTHING;
\connect "MM"
SET ROLE "MM_USER";
CREATE TABLE IF NOT EXISTS regist_work (id bigserial PRIMARY KEY);
\connect "BRK"
SET ROLE "BRK_USER";
CREATE TABLE IF NOT EXISTS parameter_info (
    use_class integer,
    key1 varchar(64) NOT NULL,
    key2 varchar(64) NOT NULL,
    value varchar(1024),
    synchronism_flg integer DEFAULT 0,
    delete_flg integer DEFAULT 0,
    create_user varchar(64),
    create_datetime timestamp,
    update_user varchar(64),
    update_datetime timestamp,
    PRIMARY KEY (key1, key2)
);
INSERT INTO parameter_info (use_class, key1, key2, value, create_user, create_datetime, update_user, update_datetime)
    VALUES (1, 'server', 'version', 'v3.0', 'system', now(), 'system', now())
    ON CONFLICT (key1, key2) DO NOTHING;
