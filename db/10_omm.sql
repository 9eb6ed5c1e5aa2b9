-- OMM: the tables of the face match server that the parts read, write or empty, and the parameter rows
-- read at start. Loaded into the database that 00_roles.sql has just created.
\connect "OMM"
SET ROLE "OMM_USER";
-- Parameters (001, 002, 003, 004, 005).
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
-- Licence list (001, 004, 005). Read by position: 1 key, 2 state, 3 product, 4 name, 5 channels.
CREATE TABLE license_info (
    license_info_id serial PRIMARY KEY,
    license_key varchar(32),
    license_key_state smallint,
    product varchar(64),
    license_name varchar(128),
    ch_numbar smallint,
    expiration_date timestamp,
    create_user varchar(64),
    create_datetime timestamp,
    update_user varchar(64),
    update_datetime timestamp
);
-- Alarm history (005). Read by position: 1 detect id, 2 camera, 4 alarm face, 5 time (UTC), 6 score.
CREATE TABLE rt_alarm_history (
    rt_alarm_history_id bigserial PRIMARY KEY,
    detect_id bigint NOT NULL,
    camera_id bigint NOT NULL,
    matching_status smallint DEFAULT 0,
    thumbnail_file_path varchar(1024) NOT NULL,
    event_timestamp timestamp NOT NULL,
    score numeric(6,2) NOT NULL
);
-- Alarm matching requests (005). Read by position (0 id, 2 registered face) and by name (export).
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
-- The face match server's cameras (005: read by the best-shot page, emptied by the initialize).
CREATE TABLE camera_info (
    camera_id bigint PRIMARY KEY,
    ip_address varchar(64),
    delete_flg integer NOT NULL DEFAULT 0
);
-- Terminals (005: emptied by the initialize).
CREATE TABLE terminal_info (
    terminal_info_id bigint PRIMARY KEY,
    ip_address varchar(64)
);
-- Statistics and alarm reservations (004: autovacuum settings and VACUUM of the SQL step).
CREATE TABLE age_and_sex_statistical_info (id bigserial PRIMARY KEY);
CREATE TABLE age_and_sex_statistical_info_detail (id bigserial PRIMARY KEY);
CREATE TABLE rt_alarm_reservation (id bigserial PRIMARY KEY);
-- Authentication results (004: TRUNCATE of the table cleanup step; 005: emptied by the initialize).
CREATE TABLE tmp_receive_info (id bigserial PRIMARY KEY);
-- Its processing history (005: emptied by the initialize).
CREATE TABLE tmp_receive_info_process_history (id bigserial PRIMARY KEY);

-- server/system is the product tier (1: the minimal product), the same as BRK's on one machine.
INSERT INTO parameter_info (use_class, key1, key2, value, create_user, create_datetime, update_user, update_datetime) VALUES
    (1, 'img_save_path', 'camera', '/var/lib/asf900/img/thumbnail', 'system', now(), 'system', now()),
    (1, 'img_save_path', 'alarm_history', '/var/lib/asf900/img/alarmHistory', 'system', now(), 'system', now()),
    (1, 'img_save_path', 'alarm', '/var/lib/asf900/img/alarm', 'system', now(), 'system', now()),
    (1, 'img_save_path', 'URI', 'http://127.0.0.1/img', 'system', now(), 'system', now()),
    (1, 'img_save_path', 'temp', '/var/lib/asf900/img/temp', 'system', now(), 'system', now()),
    (1, 'img_save_path', 'unregist_person', '/var/lib/asf900/img/alarm/FMNode/unregist/person.jpg', 'system', now(), 'system', now()),
    (1, 'msm_search', 'mddb_enable', '1', 'system', now(), 'system', now()),
    (1, 'server', 'version', 'v2.0', 'system', now(), 'system', now()),
    (1, 'server', 'ip_address', '127.0.0.1', 'system', now(), 'system', now()),
    (1, 'server', 'mac_address', '', 'system', now(), 'system', now()),
    (1, 'server', 'id', '1', 'system', now(), 'system', now()),
    (1, 'server', 'system', '1', 'system', now(), 'system', now()),
    (1, 'broker_1', 'ip_address', '127.0.0.1', 'system', now(), 'system', now()),
    (1, 'broker_1', 'brokermanager_ip_address', '127.0.0.1', 'system', now(), 'system', now()),
    (1, 'broker_1', 'brokermanager_port', '20001', 'system', now(), 'system', now()),
    (1, 'broker_1', 'port', '80', 'system', now(), 'system', now()),
    (1, 'broker_1', 'mac_address', '', 'system', now(), 'system', now()),
    (1, 'broker_1', 'img_save_path_uri', 'http://127.0.0.1/img', 'system', now(), 'system', now()),
    (1, 'broker_1', 'img_save_path_alarm', '/var/lib/asf900/img/alarm', 'system', now(), 'system', now()),
    (1, 'basic_Message', 'ip_address', '127.0.0.1', 'system', now(), 'system', now()),
    (1, 'rt_alarm', 'ip_address', '127.0.0.1', 'system', now(), 'system', now()),
    (1, 'node', 'no', '1', 'system', now(), 'system', now()),
    (1, 'gpu', 'product_name', '', 'system', now(), 'system', now()),
    (1, 'cgi', 'alarm', 'http://127.0.0.1', 'system', now(), 'system', now()),
    (1, 'srh01_save_flag', 'srh01_save_flag', '0', 'system', now(), 'system', now()),
    (1, 'request', 'encrypt_key', '', 'system', now(), 'system', now()),
    (1, 'request', 'unregist_func', '0', 'system', now(), 'system', now()),
    (1, 'request', 'unregist_status', '0', 'system', now(), 'system', now());
