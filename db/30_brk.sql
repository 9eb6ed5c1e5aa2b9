-- BRK: the broker's tables that the parts read, write or empty, the parameter rows read at start, and
-- what an installed broker holds. Here the broker is also its own face match server (node 1), on this
-- machine: its MAC address is written by .ci/setup, as the installer stores it.
\connect "BRK"
SET ROLE "BRK_USER";
-- Parameters (001, 004, 005).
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
-- Nodes (001, 004, 005): node_type 0 broker, 1 face match. Inserted without their id.
CREATE TABLE alive_monitoring_info (
    alive_monitoring_info_id bigserial PRIMARY KEY,
    ip_address varchar(64) NOT NULL,
    port varchar(16),
    node_type smallint NOT NULL,
    node_no smallint NOT NULL,
    node_br_no smallint,
    server_state smallint,
    unavailable_flg smallint DEFAULT 0,
    last_communication_datetime timestamp,
    delete_flg smallint NOT NULL DEFAULT 0,
    create_user varchar(64),
    create_datetime timestamp,
    update_user varchar(64),
    update_datetime timestamp
);
-- Service / node / error events (005): history_division 0 service, 1 node, 2 error.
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
-- Cameras (001, 005). 001 inserts without camera_info_id, then sets camera_id to it; the page's
-- loader reads the mail flags and the camera type as numbers.
CREATE TABLE camera_info (
    camera_info_id bigserial PRIMARY KEY,
    camera_id bigint NOT NULL,
    guid varchar(64),
    mac_address varchar(32),
    ip_address varchar(64),
    port varchar(16),
    camera_user varchar(64),
    camera_password varchar(64),
    alarm_notification_terminal varchar(1024),
    mail_enable smallint,
    dest_mail_address varchar(1024),
    mail_image_sending smallint,
    alarm_mail_tmplate_path varchar(1024),
    camera_type smallint,
    stream_resolution integer,
    stream_aspect_ratio integer,
    vi_camera_id bigint,
    delete_flg smallint NOT NULL DEFAULT 0,
    create_user varchar(64),
    create_datetime timestamp,
    update_user varchar(64),
    update_datetime timestamp
);
-- Camera to face match server links (001, 005).
CREATE TABLE server_linked_camera_info (
    server_linked_camera_info_id bigserial PRIMARY KEY,
    alive_monitoring_info_id bigint,
    camera_info_id bigint,
    delete_flg smallint NOT NULL DEFAULT 0,
    create_user varchar(64),
    create_datetime timestamp,
    update_user varchar(64),
    update_datetime timestamp
);
-- Camera places in the areas (001).
CREATE TABLE area_linked_camera_info (
    guid varchar(64),
    area_id integer,
    camera_order_no integer,
    delete_flg smallint DEFAULT 0,
    create_user varchar(64),
    create_datetime timestamp,
    update_user varchar(64),
    update_datetime timestamp
);
-- Terminals (001, 004; 005 empties it). Inserted without seq, which 004 reads as an integer.
CREATE TABLE terminal_info (
    seq serial PRIMARY KEY,
    type integer,
    mac_address varchar(32),
    remarks varchar(256),
    host varchar(64),
    port varchar(16),
    path varchar(256),
    query varchar(256),
    rt_alarm_notification_division varchar(8),
    notification_flag varchar(8),
    vms_user varchar(64),
    vms_pw varchar(64),
    vms_keyno varchar(8),
    vms_user_crypt varchar(256),
    vms_pw_crypt varchar(256),
    vms_port varchar(16),
    vi_enhanced_alarm smallint DEFAULT 0,
    vms_ssl smallint DEFAULT 0,
    delete_flg smallint DEFAULT 0,
    create_user varchar(64),
    create_datetime timestamp,
    update_user varchar(64),
    update_datetime timestamp
);
-- IO units and their camera rules (001).
CREATE TABLE iounit_info (
    iounit_info_id bigserial PRIMARY KEY,
    remarks varchar(256),
    ip_address varchar(64),
    port varchar(16),
    model_name varchar(64),
    poll_timesec numeric,
    delete_flg smallint DEFAULT 0,
    create_user varchar(64),
    create_datetime timestamp,
    update_user varchar(64),
    update_datetime timestamp
);
CREATE TABLE iounit_action (
    iounit_action_id bigserial PRIMARY KEY,
    camera_info_id bigint,
    iounit_info_id bigint,
    bitpos smallint,
    dwell_time integer,
    delete_flg smallint DEFAULT 0,
    create_user varchar(64),
    create_datetime timestamp,
    update_user varchar(64),
    update_datetime timestamp
);
-- Alarm mail server (001).
CREATE TABLE mail_server_info (
    mail_server_info_id serial PRIMARY KEY,
    sender_name varchar(256),
    src_mail_address varchar(256),
    mail_user_name varchar(256),
    mail_password varchar(256),
    ssl smallint DEFAULT 0,
    smtp_server_address varchar(64),
    pop_server_address varchar(64),
    port_number varchar(16),
    authentication_type smallint DEFAULT 0,
    alarm_mail_template_path varchar(1024),
    delete_flg smallint DEFAULT 0,
    create_user varchar(64),
    create_datetime timestamp,
    update_user varchar(64),
    update_datetime timestamp
);
-- Alarm matching requests (005: emptied by the initialize).
CREATE TABLE rt_alarm_matching_info (rt_alarm_matching_info_id bigint PRIMARY KEY);

-- The nodes: face match node 1 first, so that its id (1) is the server/id that OMM holds; then the
-- broker (node_type 0), whose id (2) is BRK's server/id. Ports and numbers as the windows write them.
INSERT INTO alive_monitoring_info (ip_address, port, node_type, node_no, node_br_no, server_state, unavailable_flg,
    last_communication_datetime, create_user, create_datetime, update_user, update_datetime) VALUES
    ('127.0.0.1', '80', 1, 1, 0, 0, 0, now(), 'system', now(), 'system', now()),
    ('127.0.0.1', '80', 0, 1, 0, 0, 0, now(), 'system', now(), 'system', now());

-- server/system is the product tier (1: the minimal product), the same as OMM's on one machine.
INSERT INTO parameter_info (use_class, key1, key2, value, create_user, create_datetime, update_user, update_datetime) VALUES
    (1, 'server', 'version', 'v2.0', 'system', now(), 'system', now()),
    (1, 'server', 'ip_address', '127.0.0.1', 'system', now(), 'system', now()),
    (1, 'server', 'mac_address', '', 'system', now(), 'system', now()),
    (1, 'server', 'id', '2', 'system', now(), 'system', now()),
    (1, 'server', 'system', '1', 'system', now(), 'system', now()),
    (1, 'broker_1', 'ip_address', '127.0.0.1', 'system', now(), 'system', now()),
    (1, 'broker_1', 'brokermanager_ip_address', '127.0.0.1', 'system', now(), 'system', now()),
    (1, 'broker_1', 'brokermanager_port', '20001', 'system', now(), 'system', now()),
    (1, 'broker_1', 'port', '80', 'system', now(), 'system', now()),
    (1, 'broker_1', 'mac_address', '', 'system', now(), 'system', now()),
    (1, 'broker_1', 'img_save_path_uri', 'http://127.0.0.1/img', 'system', now(), 'system', now()),
    (1, 'broker_1', 'img_save_path_alarm', '/var/lib/asf900/img/alarm', 'system', now(), 'system', now()),
    (1, 'img_save_path', 'URI', 'http://127.0.0.1/img', 'system', now(), 'system', now()),
    (1, 'img_save_path', 'alarm', '/var/lib/asf900/img/alarm', 'system', now(), 'system', now()),
    (1, 'img_save_path', 'alarm_history', '/var/lib/asf900/img/alarmHistory', 'system', now(), 'system', now()),
    (1, 'img_save_path', 'camera', '/var/lib/asf900/img/thumbnail', 'system', now(), 'system', now()),
    (1, 'img_save_path', 'temp', '/var/lib/asf900/img/temp', 'system', now(), 'system', now()),
    (1, 'basic_Message', 'ip_address', '127.0.0.1', 'system', now(), 'system', now()),
    (1, 'rt_alarm', 'ip_address', '127.0.0.1', 'system', now(), 'system', now()),
    (1, 'node', 'no', '1', 'system', now(), 'system', now()),
    (1, 'srh01_save_flag', 'srh01_save_flag', '0', 'system', now(), 'system', now()),
    (1, 'request', 'encrypt_key', '', 'system', now(), 'system', now());
