schtasks /Change /TN "ASF950 check EXT01" /ENABLE
