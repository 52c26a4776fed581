CREATE TABLE device_ol_log (
    device_sn NVARCHAR(100) NOT NULL PRIMARY KEY,
    bom NVARCHAR(100),
    odf NVARCHAR(100),
    test_date NVARCHAR(50),
    device_type NVARCHAR(100),
    device_name NVARCHAR(100),
    device_fw NVARCHAR(100),
    location NVARCHAR(200),
    pc_name NVARCHAR(100),
    pc_ip NVARCHAR(50),
    pc_mac NVARCHAR(50),
    user_name NVARCHAR(100),
    assets_no NVARCHAR(100),
    device_status NVARCHAR(100),
    remark NVARCHAR(4000)
);
