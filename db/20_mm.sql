-- MM: the face database tables that the parts read, update or empty.
\connect "MM"
SET ROLE "MM_USER";
-- Face index (MDDB) of each kind: its config file, its folder and the first id held in memory (005).
CREATE TABLE mddb_info (
    mddb_kind varchar(16) NOT NULL,
    config_file_path varchar(1024) NOT NULL,
    mddb_path varchar(1024) NOT NULL,
    to_data_id_mem varchar(32) DEFAULT '0'
);
-- Face data of the index, whose _<date> tables 003 and 007 read and drop (004: the lowest mddb_id and its object_id).
CREATE TABLE face_md_data_related_info (
    object_id varchar(32) NOT NULL,
    mddb_id varchar(32) NOT NULL
);
-- Registration work (004: VACUUM of the SQL step; 005: emptied by the initialize).
CREATE TABLE regist_work (regist_work_id bigint PRIMARY KEY);

INSERT INTO mddb_info (mddb_kind, config_file_path, mddb_path) VALUES
    ('msm', 'msm.conf', 'C:/ASF900/mddb/msm/01_face');
