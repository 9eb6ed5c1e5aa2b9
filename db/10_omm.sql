-- OMM: parameters read at start.
\connect "OMM"
SET ROLE "OMM_USER";
CREATE TABLE parameter_info (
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
INSERT INTO parameter_info (use_class, key1, key2, value, create_user, create_datetime, update_user, update_datetime) VALUES
    (1, 'img_save_path', 'camera', '/var/lib/asf900/img/thumbnail', 'system', now(), 'system', now()),
    (1, 'img_save_path', 'alarm_history', '/var/lib/asf900/img/alarmHistory', 'system', now(), 'system', now()),
    (1, 'msm_search', 'mddb_enable', '1', 'system', now(), 'system', now());
