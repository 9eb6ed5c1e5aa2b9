-- 001_CydeRio: the broker's tables that the configuration tool reads and writes (BRK), the licence
-- list (OMM), and the parameter rows it reads from BRK and OMM. Run after 00_roles.sql and
-- 10_omm.sql. Another part may have created a table already: the columns 001 uses are added where
-- they are missing. Run again, it changes nothing.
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
CREATE TABLE IF NOT EXISTS alive_monitoring_info (alive_monitoring_info_id bigserial);
ALTER TABLE alive_monitoring_info
    ADD COLUMN IF NOT EXISTS alive_monitoring_info_id bigserial,
    ADD COLUMN IF NOT EXISTS ip_address varchar(64),
    ADD COLUMN IF NOT EXISTS port varchar(16),
    ADD COLUMN IF NOT EXISTS node_type smallint,
    ADD COLUMN IF NOT EXISTS node_no smallint,
    ADD COLUMN IF NOT EXISTS node_br_no smallint,
    ADD COLUMN IF NOT EXISTS server_state smallint,
    ADD COLUMN IF NOT EXISTS unavailable_flg smallint DEFAULT 0,
    ADD COLUMN IF NOT EXISTS last_communication_datetime timestamp,
    ADD COLUMN IF NOT EXISTS delete_flg smallint DEFAULT 0,
    ADD COLUMN IF NOT EXISTS create_user varchar(64),
    ADD COLUMN IF NOT EXISTS create_datetime timestamp,
    ADD COLUMN IF NOT EXISTS update_user varchar(64),
    ADD COLUMN IF NOT EXISTS update_datetime timestamp;
CREATE TABLE IF NOT EXISTS camera_info (camera_info_id bigserial);
ALTER TABLE camera_info
    ADD COLUMN IF NOT EXISTS camera_info_id bigserial,
    ADD COLUMN IF NOT EXISTS camera_id bigint,
    ADD COLUMN IF NOT EXISTS guid varchar(64),
    ADD COLUMN IF NOT EXISTS mac_address varchar(32),
    ADD COLUMN IF NOT EXISTS ip_address varchar(64),
    ADD COLUMN IF NOT EXISTS port varchar(16),
    ADD COLUMN IF NOT EXISTS camera_user varchar(64),
    ADD COLUMN IF NOT EXISTS camera_password varchar(64),
    ADD COLUMN IF NOT EXISTS alarm_notification_terminal varchar(1024),
    ADD COLUMN IF NOT EXISTS mail_enable smallint,
    ADD COLUMN IF NOT EXISTS dest_mail_address varchar(1024),
    ADD COLUMN IF NOT EXISTS mail_image_sending smallint,
    ADD COLUMN IF NOT EXISTS alarm_mail_tmplate_path varchar(1024),
    ADD COLUMN IF NOT EXISTS camera_type smallint,
    ADD COLUMN IF NOT EXISTS stream_resolution integer,
    ADD COLUMN IF NOT EXISTS stream_aspect_ratio integer,
    ADD COLUMN IF NOT EXISTS vi_camera_id bigint,
    ADD COLUMN IF NOT EXISTS delete_flg smallint DEFAULT 0,
    ADD COLUMN IF NOT EXISTS create_user varchar(64),
    ADD COLUMN IF NOT EXISTS create_datetime timestamp,
    ADD COLUMN IF NOT EXISTS update_user varchar(64),
    ADD COLUMN IF NOT EXISTS update_datetime timestamp;
CREATE TABLE IF NOT EXISTS server_linked_camera_info (server_linked_camera_info_id bigserial);
ALTER TABLE server_linked_camera_info
    ADD COLUMN IF NOT EXISTS server_linked_camera_info_id bigserial,
    ADD COLUMN IF NOT EXISTS alive_monitoring_info_id bigint,
    ADD COLUMN IF NOT EXISTS camera_info_id bigint,
    ADD COLUMN IF NOT EXISTS delete_flg smallint DEFAULT 0,
    ADD COLUMN IF NOT EXISTS create_user varchar(64),
    ADD COLUMN IF NOT EXISTS create_datetime timestamp,
    ADD COLUMN IF NOT EXISTS update_user varchar(64),
    ADD COLUMN IF NOT EXISTS update_datetime timestamp;
CREATE TABLE IF NOT EXISTS area_linked_camera_info (guid varchar(64));
ALTER TABLE area_linked_camera_info
    ADD COLUMN IF NOT EXISTS guid varchar(64),
    ADD COLUMN IF NOT EXISTS area_id integer,
    ADD COLUMN IF NOT EXISTS camera_order_no integer,
    ADD COLUMN IF NOT EXISTS delete_flg smallint DEFAULT 0,
    ADD COLUMN IF NOT EXISTS create_user varchar(64),
    ADD COLUMN IF NOT EXISTS create_datetime timestamp,
    ADD COLUMN IF NOT EXISTS update_user varchar(64),
    ADD COLUMN IF NOT EXISTS update_datetime timestamp;
CREATE TABLE IF NOT EXISTS terminal_info (seq serial);
ALTER TABLE terminal_info
    ADD COLUMN IF NOT EXISTS seq serial,
    ADD COLUMN IF NOT EXISTS type integer,
    ADD COLUMN IF NOT EXISTS mac_address varchar(32),
    ADD COLUMN IF NOT EXISTS remarks varchar(256),
    ADD COLUMN IF NOT EXISTS host varchar(64),
    ADD COLUMN IF NOT EXISTS port varchar(16),
    ADD COLUMN IF NOT EXISTS path varchar(256),
    ADD COLUMN IF NOT EXISTS query varchar(256),
    ADD COLUMN IF NOT EXISTS rt_alarm_notification_division varchar(8),
    ADD COLUMN IF NOT EXISTS notification_flag varchar(8),
    ADD COLUMN IF NOT EXISTS vms_user varchar(64),
    ADD COLUMN IF NOT EXISTS vms_pw varchar(64),
    ADD COLUMN IF NOT EXISTS vms_keyno varchar(8),
    ADD COLUMN IF NOT EXISTS vms_user_crypt varchar(256),
    ADD COLUMN IF NOT EXISTS vms_pw_crypt varchar(256),
    ADD COLUMN IF NOT EXISTS vms_port varchar(16),
    ADD COLUMN IF NOT EXISTS vi_enhanced_alarm smallint DEFAULT 0,
    ADD COLUMN IF NOT EXISTS vms_ssl smallint DEFAULT 0,
    ADD COLUMN IF NOT EXISTS delete_flg smallint DEFAULT 0,
    ADD COLUMN IF NOT EXISTS create_user varchar(64),
    ADD COLUMN IF NOT EXISTS create_datetime timestamp,
    ADD COLUMN IF NOT EXISTS update_user varchar(64),
    ADD COLUMN IF NOT EXISTS update_datetime timestamp;
-- 001 inserts nodes and terminals without their id: where another part made the id column
-- without a default, it gets a sequence that starts after the rows there.
DO $$
DECLARE t text; c text;
BEGIN
    FOR t, c IN SELECT table_name, column_name FROM information_schema.columns
        WHERE table_schema = 'public' AND column_default IS NULL
          AND (table_name, column_name) IN (('alive_monitoring_info', 'alive_monitoring_info_id'), ('terminal_info', 'terminal_info_id'))
    LOOP
        EXECUTE format('CREATE SEQUENCE %I OWNED BY %I.%I', c || '_seq', t, c);
        EXECUTE format('SELECT setval(%L, (SELECT COALESCE(max(%I), 0) + 1 FROM %I), false)', c || '_seq', c, t);
        EXECUTE format('ALTER TABLE %I ALTER COLUMN %I SET DEFAULT nextval(%L)', t, c, c || '_seq');
    END LOOP;
END $$;
CREATE TABLE IF NOT EXISTS iounit_info (iounit_info_id bigserial);
ALTER TABLE iounit_info
    ADD COLUMN IF NOT EXISTS iounit_info_id bigserial,
    ADD COLUMN IF NOT EXISTS remarks varchar(256),
    ADD COLUMN IF NOT EXISTS ip_address varchar(64),
    ADD COLUMN IF NOT EXISTS port varchar(16),
    ADD COLUMN IF NOT EXISTS model_name varchar(64),
    ADD COLUMN IF NOT EXISTS poll_timesec numeric,
    ADD COLUMN IF NOT EXISTS delete_flg smallint DEFAULT 0,
    ADD COLUMN IF NOT EXISTS create_user varchar(64),
    ADD COLUMN IF NOT EXISTS create_datetime timestamp,
    ADD COLUMN IF NOT EXISTS update_user varchar(64),
    ADD COLUMN IF NOT EXISTS update_datetime timestamp;
CREATE TABLE IF NOT EXISTS iounit_action (iounit_action_id bigserial);
ALTER TABLE iounit_action
    ADD COLUMN IF NOT EXISTS iounit_action_id bigserial,
    ADD COLUMN IF NOT EXISTS camera_info_id bigint,
    ADD COLUMN IF NOT EXISTS iounit_info_id bigint,
    ADD COLUMN IF NOT EXISTS bitpos smallint,
    ADD COLUMN IF NOT EXISTS dwell_time integer,
    ADD COLUMN IF NOT EXISTS delete_flg smallint DEFAULT 0,
    ADD COLUMN IF NOT EXISTS create_user varchar(64),
    ADD COLUMN IF NOT EXISTS create_datetime timestamp,
    ADD COLUMN IF NOT EXISTS update_user varchar(64),
    ADD COLUMN IF NOT EXISTS update_datetime timestamp;
CREATE TABLE IF NOT EXISTS mail_server_info (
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
-- A broker that is also its own face-match server (node 1), on this machine.
INSERT INTO parameter_info (use_class, key1, key2, value, create_user, create_datetime, update_user, update_datetime) VALUES
    (1, 'broker_1', 'ip_address', '127.0.0.1', 'system', now(), 'system', now()),
    (1, 'broker_1', 'brokermanager_ip_address', '127.0.0.1', 'system', now(), 'system', now()),
    (1, 'broker_1', 'port', '80', 'system', now(), 'system', now()),
    (1, 'broker_1', 'mac_address', '', 'system', now(), 'system', now()),
    (1, 'server', 'ip_address', '127.0.0.1', 'system', now(), 'system', now()),
    (1, 'server', 'mac_address', '', 'system', now(), 'system', now()),
    (1, 'server', 'id', '1', 'system', now(), 'system', now()),
    (1, 'node', 'no', '1', 'system', now(), 'system', now()),
    (1, 'srh01_save_flag', 'srh01_save_flag', '0', 'system', now(), 'system', now()),
    (1, 'request', 'encrypt_key', '', 'system', now(), 'system', now())
ON CONFLICT (key1, key2) DO NOTHING;
\connect "OMM"
SET ROLE "OMM_USER";
-- The licence page reads the columns by position: 1 key, 2 state, 3 product, 4 name, 5 channels.
CREATE TABLE IF NOT EXISTS license_info (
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
INSERT INTO parameter_info (use_class, key1, key2, value, create_user, create_datetime, update_user, update_datetime) VALUES
    (1, 'broker_1', 'ip_address', '127.0.0.1', 'system', now(), 'system', now()),
    (1, 'broker_1', 'brokermanager_ip_address', '127.0.0.1', 'system', now(), 'system', now()),
    (1, 'broker_1', 'port', '80', 'system', now(), 'system', now()),
    (1, 'broker_1', 'mac_address', '', 'system', now(), 'system', now()),
    (1, 'broker_1', 'img_save_path_uri', 'http://127.0.0.1/img', 'system', now(), 'system', now()),
    (1, 'broker_1', 'img_save_path_alarm', '/var/lib/asf900/img/alarm', 'system', now(), 'system', now()),
    (1, 'server', 'ip_address', '127.0.0.1', 'system', now(), 'system', now()),
    (1, 'server', 'mac_address', '', 'system', now(), 'system', now()),
    (1, 'server', 'id', '1', 'system', now(), 'system', now()),
    (1, 'server', 'system', '0', 'system', now(), 'system', now()),
    (1, 'basic_Message', 'ip_address', '127.0.0.1', 'system', now(), 'system', now()),
    (1, 'rt_alarm', 'ip_address', '127.0.0.1', 'system', now(), 'system', now()),
    (1, 'node', 'no', '1', 'system', now(), 'system', now()),
    (1, 'gpu', 'product_name', '', 'system', now(), 'system', now()),
    (1, 'cgi', 'alarm', 'http://127.0.0.1', 'system', now(), 'system', now()),
    (1, 'img_save_path', 'URI', 'http://127.0.0.1/img', 'system', now(), 'system', now()),
    (1, 'img_save_path', 'alarm', '/var/lib/asf900/img/alarm', 'system', now(), 'system', now()),
    (1, 'img_save_path', 'temp', '/var/lib/asf900/img/temp', 'system', now(), 'system', now()),
    (1, 'img_save_path', 'unregist_person', '/var/lib/asf900/img/alarm/FMNode/unregist/person.jpg', 'system', now(), 'system', now()),
    (1, 'srh01_save_flag', 'srh01_save_flag', '0', 'system', now(), 'system', now()),
    (1, 'request', 'encrypt_key', '', 'system', now(), 'system', now()),
    (1, 'request', 'unregist_func', '0', 'system', now(), 'system', now()),
    (1, 'request', 'unregist_status', '0', 'system', now(), 'system', now())
ON CONFLICT (key1, key2) DO NOTHING;
