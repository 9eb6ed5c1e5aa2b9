-- 005 UtilityTool: the tables that its pages read, empty (initialize) or back up.
-- Each table is dropped first, so the file can be loaded again.
\connect "OMM"
SET ROLE "OMM_USER";
DROP TABLE IF EXISTS rt_alarm_history, rt_alarm_matching_info, camera_info, terminal_info;
-- Alarm history: read by position (1 detect id, 2 camera, 4 alarm face, 5 time (UTC), 6 score).
CREATE TABLE rt_alarm_history (
    rt_alarm_history_id bigserial PRIMARY KEY,
    detect_id bigint NOT NULL,
    camera_id bigint NOT NULL,
    matching_status smallint DEFAULT 0,
    thumbnail_file_path varchar(1024) NOT NULL,
    event_timestamp timestamp NOT NULL,
    score numeric(6,2) NOT NULL
);
-- Alarm matching requests: read by position (0 id, 2 registered face) and by name (export).
CREATE TABLE rt_alarm_matching_info (
    rt_alarm_matching_info_id bigint PRIMARY KEY,
    user_id smallint NOT NULL DEFAULT 0,
    thumbnail_file_path varchar(1024) NOT NULL,
    matching_status smallint NOT NULL DEFAULT 0,
    first_name varchar(256),
    age varchar(16),
    sex varchar(16),
    remarks varchar(1024),
    create_datetime timestamp NOT NULL,
    update_datetime timestamp NOT NULL,
    threshold smallint NOT NULL DEFAULT 0,
    matching_list_id varchar(64) NOT NULL DEFAULT '',
    right_eye_x_position integer,
    right_eye_y_position integer,
    left_eye_x_position integer,
    left_eye_y_position integer,
    img_id smallint NOT NULL DEFAULT 0,
    category smallint,
    display_status smallint NOT NULL DEFAULT 0,
    extension_10 varchar(256) NOT NULL DEFAULT '',
    center_upper_lip_x_position integer,
    center_upper_lip_y_position integer,
    face_frame_rect varchar(64),
    expire_date timestamp,
    delete_type_flg smallint,
    area varchar(256),
    unregist_threshold smallint,
    delete_flg integer NOT NULL DEFAULT 0
);
CREATE TABLE camera_info (
    camera_id bigint PRIMARY KEY,
    ip_address varchar(64),
    delete_flg integer NOT NULL DEFAULT 0
);
CREATE TABLE terminal_info (
    terminal_info_id bigint PRIMARY KEY,
    ip_address varchar(64)
);
-- Alarm image folder (its sub-folders are renamed by the alarm matching initialize).
DELETE FROM parameter_info WHERE key1 = 'img_save_path' AND key2 = 'alarm';
INSERT INTO parameter_info (use_class, key1, key2, value, create_user, create_datetime, update_user, update_datetime) VALUES
    (1, 'img_save_path', 'alarm', '/var/lib/asf900/img/alarm', 'system', now(), 'system', now());

\connect "MM"
SET ROLE "MM_USER";
DROP TABLE IF EXISTS regist_work, mddb_info;
CREATE TABLE regist_work (regist_work_id bigint PRIMARY KEY);
-- Face index (MDDB) of each kind: its config file, its folder and the first id held in memory.
CREATE TABLE mddb_info (
    mddb_kind varchar(16) NOT NULL,
    config_file_path varchar(1024) NOT NULL,
    mddb_path varchar(1024) NOT NULL,
    to_data_id_mem varchar(32) DEFAULT '0'
);
INSERT INTO mddb_info (mddb_kind, config_file_path, mddb_path) VALUES
    ('msm', 'msm.conf', 'C:/ASF900/mddb/msm/01_face');

\connect "BRK"
SET ROLE "BRK_USER";
DROP TABLE IF EXISTS monitoring_history, alive_monitoring_info, camera_info, server_linked_camera_info,
    rt_alarm_matching_info, terminal_info;
-- Nodes: node_type 0 broker, 1 face match.
CREATE TABLE alive_monitoring_info (
    alive_monitoring_info_id bigint PRIMARY KEY,
    ip_address varchar(64) NOT NULL,
    node_type smallint NOT NULL,
    node_no smallint NOT NULL,
    delete_flg integer NOT NULL DEFAULT 0
);
-- Service / node / error events: history_division 0 service, 1 node, 2 error.
CREATE TABLE monitoring_history (
    history_number bigint PRIMARY KEY,
    history_division smallint NOT NULL,
    alive_monitoring_info_id bigint NOT NULL,
    service_name varchar(64) NOT NULL,
    state_update_datetime timestamp NOT NULL,
    remarks varchar(1024) NOT NULL,
    notification_flag varchar(8),
    create_user varchar(64),
    create_datetime timestamp,
    update_user varchar(64),
    update_datetime timestamp
);
CREATE TABLE camera_info (
    camera_id bigint PRIMARY KEY,
    ip_address varchar(64),
    delete_flg integer NOT NULL DEFAULT 0
);
CREATE TABLE server_linked_camera_info (
    camera_info_id bigint,
    alive_monitoring_info_id bigint,
    delete_flg integer NOT NULL DEFAULT 0
);
CREATE TABLE rt_alarm_matching_info (rt_alarm_matching_info_id bigint PRIMARY KEY);
CREATE TABLE terminal_info (terminal_info_id bigint PRIMARY KEY);
